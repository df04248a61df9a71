/*
 * Runs one player character as a state machine in which each PlayState value names a coroutine of
 * the same name. FSM_Main starts that coroutine and waits for it to end, then starts the one for
 * whatever state is current. Each state coroutine yields once per frame and leaves when the state
 * setter raises state_changed or when it sets a new state itself. Update turns touches on the jump
 * area into the pushed_* flags that the coroutines consume. FixedUpdate and LateUpdate push the
 * character rightward at a speed banded by its distance from the camera's left edge, through
 * rigidbody velocity when physics is on and by translation when kinematic. Ground contact is a
 * list of touching Block colliders kept by the collision callbacks, and the shadow and landing
 * effects build on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayCharacterFSM : MonoBehaviour
{
	public enum MoveDirX {
		dirStop = 0,
		dirFoward,		//走る方向
		dirBackward,	//走る方向の反対
	}
	/// <summary>
	/// Vertical motion as FixedUpdate last measured it. dirStop is only the starting value, because
	/// FixedUpdate writes only dirUp or dirDown and leaves the value untouched while the character
	/// is landed.
	/// </summary>
	public enum MoveDirY{
		dirStop = 0,
		dirUp,
		dirDown,
	}
	private const int	MAX_AIR_JMP_CNT	= 1;
	private const int	MAX_AIR_ROLL_CNT = 1;

	/// <summary>
	/// Each member must match, letter for letter, the name of a parameterless IEnumerator method in
	/// this class. FSM_Main starts the current state by passing state.ToString() to StartCoroutine,
	/// so renaming either side alone breaks the machine at runtime.
	/// </summary>
	public enum PlayState : int {
		Idle = 0,		//待機
		Run,			//走る
		InAir,			//移動上下
		Action,			//個人技
		ActionMaskRun,	//アクションマスク
		Damaged,		//ダメージ ふっとぶ
		FeverRun,		//フィーバー
		Warp,			//ワープ
		WarpToSpace,	//スペース
		FadeIN,			//フェードイン
		BuriburiRun,		//buriburi_run
	}

	GameMainFSM gameMain;
	ChrAnimation chrAni;
	Vector3 lastPos  = Vector3.zero;
	public Vector3 init_pos;
	public ChrInfo chrInfo;
	public BoxCollider chrCore;
	public Gravity centerG;
	/// <summary>
	/// Local y at or above which CheckSpaceTopBounds knocks the character back down while in space
	/// mode.
	/// </summary>
	private int limit_max_y = 850;

	//移動中の方向
	private MoveDirY moveDirY;

	private Gravity action_g;

	// For character State Machine : only mine
	public PlayState state {
		get { return this.current_state;}
		// Writes are dropped until the game main reports ready. state_changed is overwritten on
		// every accepted write, so writing the current state again clears a pending flag: from
		// Run, setting InAir raises it, and setting InAir a second time before FSM_Main reads it
		// lowers it again.
		set {	// プロパティは絶対FSM使うようにすべき！！
			if ( ! GlobalObjects.GameMain.ready )
				return;
			bool stateChanged = (this.current_state != value);
			this.current_state = value;
			this.state_changed = stateChanged;
        }
    }
	/// <summary>
	/// Public backing field; assigning it directly skips the ready check and never raises
	/// state_changed, so the running state coroutine does not see the change through its flag
	/// check.
	/// </summary>
	public PlayState current_state = PlayState.Idle;
	bool state_changed = false;

	/// <summary>
	/// With contain_stop, landing is ignored and dirStop counts as falling. Without it, a landed
	/// character never reports falling even if moveDirY still reads dirDown from before the
	/// landing.
	/// </summary>
	public bool isFall(bool contain_stop = false){
		if( contain_stop ){
			return moveDirY == MoveDirY.dirDown || moveDirY == MoveDirY.dirStop;
		}else{
			return moveDirY == MoveDirY.dirDown && !isLanding;
		}
	}

	public bool isUp(bool contain_stop = false){
		if( contain_stop ){
			return moveDirY == MoveDirY.dirUp || moveDirY == MoveDirY.dirStop;
		}else{
			return moveDirY == MoveDirY.dirUp;
		}
	}

	/// <summary>
	/// Set by PushJumpButton and consumed by the state coroutines. ExecuteJump and OnLanding clear
	/// it, and OnCollisionExit skips its ground re-scan while it is set.
	/// </summary>
	private bool _pushed_jump = false;
	public bool pushed_jump{
		get{ return _pushed_jump; }
		set{ _pushed_jump = value; }
	}

	/// <summary>
	/// Raised by PersonalAction and PushActionButton; Run hands it to CheckPersonalAction to enter
	/// the Action state.
	/// </summary>
	[HideInInspector]
	public bool	pushed_action = false;
	bool		pushed_change = false;
	/// <summary>
	/// Long-press flag: true once the jump area has been held for more than 10 frames, reset on
	/// each new touch and on release. It drives the high-speed roll and the Masao landing action.
	/// </summary>
	[HideInInspector]
	public bool	pushed_jumping = false;
	/// <summary>
	/// Raised when the jump area is released while CHR_Masao is the player and no ChrAction is
	/// playing.
	/// </summary>
	[HideInInspector]
	public bool	pushed_actionend = false;

	private bool isDamaged = false;
	/// <summary>
	/// Air jumps used since the last reset. InAir and FeverRun allow one, InAir allows any number
	/// in space mode, and Attack and AttackUpHit reset it so a stomp gives the air jump back.
	/// </summary>
	private int  air_jump_cnt = 0;
	/// <summary>
	/// Second rolls used in the current InAir run; OnRollingJump increments it and InAir allows a
	/// roll only while it is below 1.
	/// </summary>
	private int  air_roll_cnt = 0;
	private bool intialized = false;

	public bool attack_mode = false;
	public bool super_attack_mode = false;

	/// <summary>
	/// Ended by CheckDeactiveSuperMode once more than super_time_limit seconds have passed since
	/// super_start_time.
	/// </summary>
	public bool super_mode = false; //any super mode
	public float super_time_limit = 0f;
	public float super_start_time = 0f;

	//dir and MP
	public bool in_personal_action {get{ return state == PlayState.Action; }}
	/// <summary>
	/// True from the moment an action is requested until the Action or FadeIN state is left, so it
	/// also covers the frames before Run turns the request into the Action state.
	/// </summary>
	public bool in_personal_fadein {
		get{
			return pushed_action || state == PlayState.Action || state == PlayState.FadeIN;
		}
	}

	public bool getPushedJump() { return this.pushed_jump; }
	public void SetDamaged(bool damage = true) { this.isDamaged = damage; }

	//cache objects
	Transform _cachedTransform = null;
	/// <summary>
	/// Looks the transform up once and reuses it afterward.
	/// </summary>
	public new Transform cachedTransform
	{
		get {
			if (_cachedTransform == null) {
				_cachedTransform = base.transform;
			}
			return _cachedTransform;
		}
	}
	Rigidbody _cachedRigibody = null;
	public new Rigidbody cachedRigibody
	{
		get {
			if (_cachedRigibody == null) {
				_cachedRigibody = base.rigidbody;
			}
			return _cachedRigibody;
		}
	}

	/// <summary>
	/// Component lookups run only on the first call; every call resets the attack and super flags.
	/// The Idle write goes through the setter, so it takes effect only once the game main is ready,
	/// and state_changed is cleared right after so the FSM does not treat it as a transition.
	/// action_g needs a scene object named ActionG that carries a Gravity component.
	/// </summary>
	public void Init() {
		if ( ! this.intialized ) {
			this.state = PlayState.Idle;
			this.state_changed = false;
			gameMain = GlobalObjects.GameMain;
			chrAni = GetComponent<ChrAnimation>();
			chrInfo = GetComponent<ChrInfo>();
			chrCore = GetComponentInChildren<BoxCollider>();
			action_g = GameObject.Find("ActionG").GetComponent<Gravity>();

			BuffEffectManager buff = GetComponent<BuffEffectManager>();
			buff.enabled = true;
		}
		this.attack_mode = false;
		this.super_attack_mode = false;
		this.super_mode = false;	// デフォルトでは絶対false
		this.intialized = true;
	}

	void Start () {
		this.Init();
	}

	void OnEnable () {
		// Unity calls OnEnable before Start, so this loop begins before Init. The first coroutine
		// started is Idle, the field's default, which only waits for a state change.
		StartCoroutine(FSM_Main());
	}

	/// <summary>
	/// Order per frame: super-mode timeout, touch input into the jump flags, space ceiling, shadow
	/// placement, then the half-second effect tick.
	/// </summary>
	void Update () {
		CheckDeactiveSuperMode();
		UpdateJumpTouched();
		CheckSpaceTopBounds();
		UpdateShadows();
		UpdateEffect();
	}
	
	/// <summary>
	/// Moves a kinematic character while scrolling, since FixedUpdate only drives non-kinematic
	/// bodies. The closer the character is to the camera's left edge, the larger the added factor.
	/// Example: run_speed 8, speed_axi 0, 40 units from the edge gives 8 * 32 / 8 = 32 units per
	/// second; past 260 units it falls to 8 * 6 / 8 = 6.
	/// </summary>
	void LateUpdate () {
		//in space mode, set const speed
		if(GamePlay.isEnableScroll() && cachedRigibody.isKinematic && !GameApp.isPaused()){
			if (GamePlay.run_speed != 0f) {
				// Horizontal distance between the character and the camera's left edge; it picks
				// the speed band below.
				scroll_dis = cachedTransform.position.x - GameCamera.S.left;
				if (scroll_dis < 50f) {
					scroll_speed = GamePlay.run_speed * (GamePlay.speed_axi+32) / 8;
				} else if (scroll_dis < 180f) {
					scroll_speed = GamePlay.run_speed * (GamePlay.speed_axi+26) / 8;
				} else if (scroll_dis < 200f) {
					scroll_speed = GamePlay.run_speed * (GamePlay.speed_axi+22) / 8;
				} else if (scroll_dis < 220f) {
					scroll_speed = GamePlay.run_speed * (GamePlay.speed_axi+18) / 8;
				} else if (scroll_dis < 260f) {
					scroll_speed = GamePlay.run_speed * (GamePlay.speed_axi+14) / 8;
				} else {
					scroll_speed = GamePlay.run_speed * (GamePlay.speed_axi+6) / 8;
				}
					// Space mode scales whichever band was chosen by the same multiplier
					// FixedUpdate uses.
					if (GamePlay.space_mode) {
					scroll_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
				}
				// In BuriburiRun the character is parented to the BuriBuriSan object, so the
				// parent is moved and the character is carried along with it.
				if (state == PlayState.BuriburiRun) {
					cachedTransform.parent.Translate(scroll_speed * Time.deltaTime , 0f, 0f);
				} else {
					cachedTransform.Translate(scroll_speed * Time.deltaTime , 0f, 0f);
				}
			}
		}
	}
	private float scroll_speed = 0f;
	private float scroll_dis = 0f;

	Vector3 pos;
	/// <summary>
	/// Runs three steps in order: a screen-bounds check that can end the frame in Damaged,
	/// horizontal velocity for a non-kinematic body, then the up/down direction used by isFall,
	/// isUp and the in-air animations.
	/// </summary>
	void FixedUpdate () {
		pos = cachedTransform.position;
		// The states exempt here move the character by script or parenting and may leave the
		// normal bounds. For all other states the core collider's position is tested, and pos
		// keeps that value for the direction check at the end.
		if (state != PlayState.Damaged && state != PlayState.BuriburiRun &&
			state != PlayState.WarpToSpace && state != PlayState.ActionMaskRun) {
			//Check Screen Bounds
			pos = chrCore.transform.position;
			// Passing the camera's left edge or dropping below the stage floor kills the
			// character: the damage flag is set, scrolling stops and the Damaged coroutine takes
			// over on the next FSM turn.
			if (pos.x <= GameCamera.S.left || pos.y <= Stage.limit_min_y) {
				SetDamaged();
				state = PlayState.Damaged;
				GamePlay.StopScroll();
				return;
			}
		}

		// Paused, BuriburiRun and WarpToSpace hold a physics-driven body still; a kinematic body
		// keeps its velocity because physics does not move it.
		if (GameApp.isPaused() || state == PlayState.BuriburiRun || state == PlayState.WarpToSpace) {
			if ( ! cachedRigibody.isKinematic ) {
				cachedRigibody.velocity = Vector3.zero;
			}

		}
		else {
			//speeds
			if(GamePlay.isEnableScroll() && !cachedRigibody.isKinematic){
				// This block runs only for non-kinematic bodies; LateUpdate handles kinematic
				// ones.
				if (GamePlay.run_speed != 0f) {
					ChrAction cAction = GetComponent<ChrAction>();
					{
						if (GamePlay.isEnableScroll()) {
							Vector3 new_spd = new Vector3(40f, cachedRigibody.velocity.y, 0);
							// Three bands: right of the camera's initial x, more than 100 units
							// right of the left edge, and otherwise. Example: run_speed 8,
							// speed_axi 20 gives 8 * 10 / 8 = 10, 8 * 70 / 8 = 70 and 8 * 110 / 8
							// = 110. A character that falls behind is pushed hardest, which pulls
							// it back toward the start x.
							if (cachedTransform.position.x > GameCamera.S.initX) {
								new_spd.x = GamePlay.run_speed * (GamePlay.speed_axi-10) / 8;
							}
							else if(cachedTransform.position.x > GameCamera.S.left+100f){
								new_spd.x = GamePlay.run_speed * (GamePlay.speed_axi+50) /8;
							}
							else {
								new_spd.x = GamePlay.run_speed * (GamePlay.speed_axi+90) / 8;
							}
							if (GamePlay.space_mode) {
								new_spd.x *= GamePlay.MULTIPLY_SPD_IN_SPACE;
							}
							// The velocity is written only when it differs, so the y component
							// from gravity carries over unchanged.
							if (cachedRigibody.velocity != new_spd) {
								cachedRigibody.velocity = new_spd;
							}
						}
					}
				}
			}
			// At level end physics is forced on and the character runs off to the right at a fixed
			// 310, whatever the scroll state.
			if ( GamePlay.isLevelEnd ) {
				SetUseGravity(true);
				cachedRigibody.velocity = new Vector3(310f , cachedRigibody.velocity.y, 0f);
			}
			else if ( !GamePlay.isEnableScroll() &&! cachedRigibody.isKinematic) {
				cachedRigibody.velocity = Vector3.zero;
			}
		}

		//direction state - update up down state
		if ( this.isLanding ) {
			/* nop */
		}
		else if ( pos.y < lastPos.y ) {
			// While landed moveDirY keeps its previous value. Otherwise any frame that did not
			// lower y, including a frame with no movement at all, counts as up.
			moveDirY = MoveDirY.dirDown;
		}
		else{
			moveDirY = MoveDirY.dirUp;
		}
		lastPos = pos;
	}

	/// <summary>
	/// Number of Update frames the jump area has been held since the last touch-down.
	/// </summary>
	int presstime = 0;

	/// <summary>
	/// Called every Update. A touch-down requests a jump, holding counts frames toward the
	/// long-press flag, and release clears it. In space mode, for the astronaut or with
	/// buff_barrier3, holding repeats SpaceJump every frame and releasing switches to a slow fall.
	/// </summary>
	void UpdateJumpTouched() {
		//Check Jump Button:touched
		if( GameTools.isTouchedDown_JumpArea() ) {
			// A new touch starts a new press, so the long-press counter restarts before the jump
			// is requested.
			this.pushed_jumping = false;
			presstime = 0;
			PushJumpButton();
		}
		if( GameTools.isTouchedPress_JumpArea() ) {
			if (GamePlay.space_mode) {
				if (gameMain.playerChar == PlayerCharacter.CHR_Shin_Astronaut
				    || GamePlay.stage_buff.buff_barrier3) {
					if (state != PlayState.ActionMaskRun) {
						SpaceJump(true);
					}
				}
			}
			// Example: the 11th held frame makes presstime 11, which is above 10 and sets
			// pushed_jumping.
			presstime++;
			if (presstime > 10) {
				this.pushed_jumping = true;
			}
		}
		if( GameTools.isTouchedUp_JumpArea() ) {
			this.pushed_jumping = false;
			// Releasing in that space case replaces the whole velocity with a steady
			// 80-unit-per-second fall and drops any horizontal speed.
			if (GamePlay.space_mode) {
				if (gameMain.playerChar == PlayerCharacter.CHR_Shin_Astronaut
				    || GamePlay.stage_buff.buff_barrier3) {
					//飛んだらフワっとするぜ
					cachedRigibody.velocity = new Vector3(0 , -80f, 0);
				}
			}
			bool act = GetComponent<ChrAction>().play_action;
			// Only CHR_Masao, and only when no action is playing, signals the end of the press for
			// an action change.
			if( gameMain.playerChar == PlayerCharacter.CHR_Masao && !GetComponent<ChrAction>().play_action) {
				//for action change
				this.pushed_actionend = true;
			}
		}
	}

	/// <summary>
	/// The space-mode jump, a fixed 250 upward with no horizontal speed, that UpdateJumpTouched
	/// fires every frame while the button is held. An air jump plays JumpSpace when the clip exists
	/// and no action or ActionMaskRun is running, and JumpRoll otherwise.
	/// </summary>
	public void SpaceJump(bool air_jump = false)
	{
		if (air_jump) {
			JumpSndManager.S.PlaySpaceSnd();

			// Without an animation component the method returns before ExecuteJump, so no velocity
			// is applied either.
			if (chrAni == null || chrAni.ani == null) {
				return;
			}

			if (chrAni.ani.GetClipIdByName("JumpSpace") != -1) {
				if (!GetComponent<ChrInfo>().play_action && state != PlayState.ActionMaskRun) {
					chrAni.ChangeAni("JumpSpace");
				}
			}
			else {
				chrAni.ChangeAni("JumpRoll");
			}
		}
		else {
			chrAni.ChangeAni("JumpUp");
		}
		ExecuteJump(new Vector2(0f, 250f));
	}
	
	/// <summary>
	/// Adds groundUpSpeed to both axes. Example: speed 300 with groundUpSpeed (5, 20) launches at
	/// (5, 320).
	/// </summary>
	public void Jump(float speed, bool air_jump = false)
	{
		Jump(new Vector2(0f + groundUpSpeed.x, speed + groundUpSpeed.y), air_jump);
	}

	/// <summary>
	/// Chooses the take-off animation and then applies the velocity. In the Action state the
	/// animation is left alone, but the jump still happens.
	/// </summary>
	public void Jump(Vector2 speed, bool air_jump = false)
	{
		if (state != PlayState.Action) {
			if (air_jump) {
				if (!GamePlay.space_mode) {
					chrAni.ChangeAni("JumpRoll");
				}
				else {
					chrAni.ChangeAni("JumpSpace");
				}
			}
			else {
				chrAni.ChangeAni("JumpUp");
			}
		}
		ExecuteJump(speed);
	}

	/// <summary>
	/// The second roll used by OnRollingJump, with its own animation.
	/// </summary>
	void RollJump(Vector2 speed) {
		chrAni.ChangeAni("JumpRoll2");
		ExecuteJump(speed);
	}

	/// <summary>
	/// Sets the velocity outright rather than adding to it, so any earlier motion is discarded. A
	/// kinematic body is switched back to physics first, or the velocity would have no effect.
	/// </summary>
	void ExecuteJump(Vector2 speed) {
		if (cachedRigibody.isKinematic) {
			SetUseGravity(true);
		}

		Vector3 currentPosition = cachedTransform.localPosition;
		cachedRigibody.velocity = new Vector3(speed.x, speed.y, 0f);
		this.pushed_jump = false;
		// Emptying the contact list makes isLanding false at once (except in FadeIN), so a block
		// still touching at take-off is not read as ground.
		landingList.Clear();
	}

	/// <summary>
	/// Extra launch speed added by Jump(float); nothing in this class assigns it, so it stays zero
	/// unless set from outside.
	/// </summary>
	[HideInInspector]
	public Vector2 groundUpSpeed = Vector2.zero;
	

	public void PersonalAction() {
		this.pushed_action = true;
	}
	public void ChangeCharacter() {
		this.pushed_change = true;
	}

	bool is_back_moved = false;
	bool isRolling = false;

	/// <summary>
	/// Keeps JumpRoll2 once it is playing and keeps JumpRoll until it ends. Otherwise it picks
	/// JumpUp or JumpDown from moveDirY. isRolling is true while JumpRoll plays or the character is
	/// falling; InAir reads it to allow second rolls and the high-speed roll.
	/// </summary>
	void UpdateInAirAni() {
		if (chrAni == null || chrAni.ani == null || chrAni.ani.IsPlaying("JumpRoll2")) {
			return;
		}
		if (chrAni.ani.IsPlaying("JumpRoll")) {
			isRolling = true;
			// The long-press upgrade to JumpRoll2 applies only to CHR_Kazama outside space mode.
			if (this.pushed_jumping && isChrSlider && !GamePlay.space_mode) {
				chrAni.ChangeAni("JumpRoll2");
			}
			return;
		}
		// With moveDirY at dirStop neither branch below runs, so the current animation stays and
		// isRolling ends false.
		isRolling = false;
		if ( moveDirY == MoveDirY.dirUp ) {
			chrAni.ChangeAni("JumpUp");
		}
		if ( moveDirY == MoveDirY.dirDown ) {
			isRolling = true;
			//check can change to High speec roll
			if (this.pushed_jumping && isChrSlider && !GamePlay.space_mode) {
				chrAni.ChangeAni("JumpRoll2");
			}
			else {
				chrAni.ChangeAni("JumpDown");
			}
		}
	}

	/// <summary>
	/// Characters that may roll a second time in the air after their air jump is used.
	/// </summary>
	bool isChrRollAgain {
		get{
			return ( gameMain.playerChar == PlayerCharacter.CHR_Nene
			        || gameMain.playerChar == PlayerCharacter.CHR_Himawari
			        || gameMain.playerChar == PlayerCharacter.CHR_Bochan
			        );
		}
	}
	/// <summary>
	/// The only character with the long-press high-speed roll.
	/// </summary>
	bool isChrSlider {
		get{
			return ( gameMain.playerChar == PlayerCharacter.CHR_Kazama );
		}
	}

	/// <summary>
	/// Example: started at time 10 with a limit of 5, the mode ends on the first Update after time
	/// passes 15.
	/// </summary>
	void CheckDeactiveSuperMode()
	{
		if (super_mode &&
			Time.time - super_start_time > super_time_limit) {
			DeactiveSuperMode();
		}
	}

	/// <summary>
	/// At the space ceiling gravity is switched on and the character is sent right at 400 and down
	/// at 10.
	/// </summary>
	void CheckSpaceTopBounds() {
		if (GamePlay.space_mode && state != PlayState.ActionMaskRun) {
			if ( transform.localPosition.y >= limit_max_y ) {
				UseGravity();
				rigidbody.velocity = new Vector3(400f , -10f, 0f);
			}
		}
	}

	public void DeactiveSuperMode() {
		SetCharactersBlink( false );
		super_mode = false;
	}

	/// <summary>
	/// Same effect as SetUseGravity, with the two assignments in the opposite order.
	/// </summary>
	void UseGravity(bool flag = true) {
		cachedRigibody.useGravity		= flag;
		cachedRigibody.isKinematic	= !flag;
	}

	/// <summary>
	/// Enters Damaged when SetDamaged was called; callers break out of their loop on true.
	/// </summary>
	bool CheckDamage() {
		if ( this.isDamaged ) {
			state = PlayState.Damaged;
			return true;
		}
		this.isDamaged = false;
		return false;
	}

	/// <summary>
	/// Only x is copied from trans; y and z stay where they are.
	/// </summary>
	public void ResetPos(Transform trans) {
		Vector3 pos = cachedTransform.position;
		pos.x = trans.position.x;
		cachedTransform.position = pos;
	}

	/// <summary>
	/// Disables the component, clears the switch gauge and removes physics and collision before the
	/// object is destroyed.
	/// </summary>
	public void Retire() {
		this.enabled = false;
		this.name = "dead";
		GlobalObjects.GamePlayer.switch_gauge = 0f;
		SetUseGravity(false);
		this.collider.enabled = false;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Outside space mode a pending action request sets the action gauge to 20 and enters Action.
	/// Otherwise any pending request is dropped.
	/// </summary>
	bool CheckPersonalAction() {
		if (pushed_action && !GamePlay.space_mode) {
			GlobalObjects.GamePlayer.action_gauge = 20;
			state = PlayState.Action;
			return true;
		}
		pushed_action = false;
		return false;
	}
	/// <summary>
	/// Used by FadeIN: the astronaut in space goes straight into Action without a button press.
	/// </summary>
	bool CheckAstronautAction() {
		if (GamePlay.space_mode && gameMain.playerChar == PlayerCharacter.CHR_Shin_Astronaut) {
			state = PlayState.Action;
			return true;
		}
		pushed_action = false;
		return false;
	}

	/// <summary>
	/// Returns true after asking gameMain to switch when ChangeCharacter has raised pushed_change.
	/// </summary>
	bool CheckCharacterChange(){
		if( pushed_change ) {
			gameMain.SwitchNextCharacter();
			return true;
		}
		return false;
	}

	//==== inple

	public void MakeGravity() {
		// Adds a new Gravity component on every call. centerG is the object whose height
		// ActionMaskRun waits for before starting its hover tween, so this must run before that
		// state.
		centerG = gameObject.AddComponent<Gravity>();
		centerG.enable_gX = true;
		centerG.enable_gY = true;
		centerG.g_distance = 650f;
		centerG.g_accl = 2f;
	}

	/// <summary>
	/// Physics on means gravity on and not kinematic; off means kinematic, which hands horizontal
	/// motion to LateUpdate.
	/// </summary>
	public void SetUseGravity(bool flag = true) {
		cachedRigibody.isKinematic = ! flag;
		cachedRigibody.useGravity = flag;
	}

	/// <summary>
	/// Example: time_sec 3 at time 20 keeps super_mode until the first Update after time 23.
	/// fever_mode also switches the state to FeverRun; otherwise the normal speed mode is restored.
	/// </summary>
	public void ActiveSuperMode(bool blink = true, bool fever_mode = false, float time_sec = 1f) {
		this.super_time_limit = time_sec;
		SetCharactersBlink( blink );
		super_mode = true;
		super_start_time = Time.time;
		if ( fever_mode ) {
			SetFever();
			gameMain.ActiveFeverMode();
		} else {
			GamePlay.SetNormalSpeedMode();
		}
	}


	//メーター満タンで実行
	public void SetFever() {
		// The effect starts 15 units above the character and one step further along z, and is
		// parented so it follows. It is kept in chr_effect so UpdateEffect can swap it for the
		// ending effect.
		this.chr_effect = Effect.MakeAni();
		Vector3 pos = transform.position;
		pos.y += 15f;
		pos.z ++;
		chr_effect.PlayEffect(pos, "FeverStart", false);
		chr_effect.gameObject.transform.parent = transform;
		state = PlayState.FeverRun;
		//endless fever task
		if( TaskMgr.S.taskModel.type == TaskType.ENDLESS_FEVER
		   && GameApp.gameMode == GameMode.EndlessMode
		   ){
			// Counts toward the endless-mode fever task only when that task is active in endless
			// mode.
			UserData.Instance.exData.AddMemoryTaskCnt();
		}
	}

	/// <summary>
	/// Exceptions from SetEnable are logged and not passed on, so callers carry on with the rest of
	/// their work.
	/// </summary>
	void SetCharactersBlink(bool f, float duration = 0) {
		BlinkSprite bSprite = GetComponent<BlinkSprite>();
		bSprite.duration = 0;
		try {
			bSprite.SetEnable(f);
		} catch ( System.Exception e ) {
			Debug.LogError(e.ToString());
		}
	}


	public void ChangeToActionMask() //ActionMask directing (Run, used GamePlayerSelect etc. )
	{
		// Does nothing while gameMain already reports an action mask.
		if ( gameMain.isActionMask() ) { return; }
		state = PlayState.ActionMaskRun;
	}

	public void ChangeToStartAction() //GameStart directing (Start)
	{
		chrAni.ChangeAni("Start");
	}

	public void ActiveRobo() //robo perseer event
	{
		// The buff flag is set before loading, so it stays set even when the prefab is missing.
		GamePlay.stage_buff.buff_robo = true;
		UnityEngine.Object prefab = Resources.Load("Items/OTHERS/Robo");
		if ( prefab != null ) {
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
			prefab = null;
		} else {
			Debug.LogError("active robo null!");
		}
	}

	//==== personal action
	public void ExcutePersonalAction() //personal event
	{
		chrInfo.PlayAction();
	}

	//==== hide and show methods

	public void Hide() {
		// Stops the sprite animation, clears the recorded animation name, turns physics off and
		// parks the character far outside the play area at (2000, 2000).
		GetComponent<tk2dSpriteAnimator>().Stop();
		chrAni.current_ani = string.Empty;
		SetUseGravity(false);
		transform.position = new Vector3(2000f, 2000f, 0f);
	}
	public void Show() {
		// Reverses Hide: plays Fly and turns physics back on so the character falls into play.
		chrAni.ChangeAni("Fly");
		SetUseGravity(true);
	}

	//==== kill an monster! Jump!
	public void Attack() {
		// A stomp bounce: the air jump is restored and the attack jump speed is applied upward.
		if ( state == PlayState.ActionMaskRun ) { return; }
		this.air_jump_cnt = 0;
		//for monster task
		if( TaskMgr.S.taskModel.type == TaskType.ENDLESS_MONSTER
		   && GameApp.gameMode == GameMode.EndlessMode
		   ){
			UserData.Instance.exData.AddMemoryTaskCnt();
		}
		this.Jump(chrInfo.GetJumpSpeed_Attack());
	}
	public void AttackUpHit() {
		if ( state == PlayState.ActionMaskRun ) { return; }
		this.air_jump_cnt = 0;
		// The same speed negated, so the character is knocked downward after hitting something
		// above it.
		this.Jump(- chrInfo.GetJumpSpeed_Attack());
	}

	//==== gui buttons
	public void PushJumpButton() {
		//チュートリアルだったら
		if( gameMain.tutorial_mode ){
			// In tutorial mode a jump passes only while the tutorial waits for the jump button;
			// other prompts cancel it, and without a prompt the press is ignored.
			if( TutorialTexts.Instance.wait_enter
			   && TutorialTexts.Instance.next != null ){
				//ジャンプ指示がでているなら、続行
				if(TutorialTexts.Instance.next.button == TutorialButtonType.btnJump){
					TutorialTexts.Instance.Continue();
				}
				else{
					//キャラがジャンプしないように禁止
					this.pushed_jump = false;
					return;
				}
			}
			else{
				return;
			}
		}
		// These four characters cannot jump while their ChrAction is playing.
		if ( this.GetComponent<ChrAction>() != null ) {
			ChrAction chrAction = this.GetComponent<ChrAction>();
			if ( chrAction != null && chrAction.play_action ) {
				if ( this.chrInfo.chr_code == PlayerCharacter.CHR_Bochan ||
					this.chrInfo.chr_code == PlayerCharacter.CHR_Nene ||
					this.chrInfo.chr_code == PlayerCharacter.CHR_Kazama ||
					this.chrInfo.chr_code == PlayerCharacter.CHR_Himawari ) {
					return;
				}
			}
		}
		if ( GameApp.isPaused() ) { return; }
		// In level mode an interrupt flag cancels any pending jump.
		if( GamePlay.interupt_jump
		   && GameApp.gameMode == GameMode.LevelModel ){
			this.pushed_jump = false;
			return;
		}
		this.pushed_jump = true;
	}
	/// <summary>
	/// Unlike PersonalAction, this also sets the action gauge to 20.
	/// </summary>
	public void PushActionButton() {
		GlobalObjects.GamePlayer.action_gauge = 20;
		pushed_action = true;
	}

	// FSM -----------------------------------
	// Attach	coroutine(FSM	Main)
	IEnumerator FSM_Main(){
		// Runs for the component's lifetime. Each turn waits until the state's coroutine finishes,
		// so every state coroutine has to end after the state changes or the machine stalls in it.
		while (true) {
			GlobalFunctions.Log("[Play FSM] current state: " + state.ToString());
			if (state_changed) {
				state_changed = false;
			}
			// Resolves the coroutine by name, so only methods named after PlayState members can
			// run here.
			yield return StartCoroutine(state.ToString());
		}
	}

	//==== EVENT : boss exorder and addins

	public void OnGetSpaceBullet( GameObject go ) {
		// Stores the bullet so OnMoveEnd can destroy it, and aims it along the unnormalized vector
		// from the character to the boss.
		Vector3 boss_pos = BossAI.S.transform.position;
		spaceBullet = go;
		ShuttleBullet _bullet = go.GetComponent<ShuttleBullet>();
		_bullet.moveToBoss = true;
		Vector3 target = BossAI.S.transform.position;
		_bullet.dir = target - transform.position;
		return;
	}
	
	private void OnMoveEnd() {
		if ( this.spaceBullet != null ) {
			Destroy(this.spaceBullet);
		}
		return;
	}
	private GameObject spaceBullet = null;


	public void ChangeScene(){
		// Dispatches on the game's main state; JUNGLE_BOSS and states not listed do nothing.
		switch (GameState.S.mainState) {
			case MainState.NORMAL_BOSS:
				ChangeToNormalBoss();
				break;
			case MainState.SPACE:
				ChangeToSpace();
				break;
			case MainState.SPACE_BOSS:
				ChangeToSpaceBoss();
				break;
			case MainState.JUNGLE:
				ChangeToJungle();
				break;
			case MainState.JUNGLE_BOSS:
				break;
			case MainState.OCEAN:
				ChangeToOcaen();
				break;
		}
	}
	
	private void ChangeToNormalBoss(){
	}
	private void ChangeToSpace(){
		// ステージを変える （地面の高さとかね）
		GlobalObjects.GameStage.ChangeToSpaceStage();
		state = PlayState.InAir;
		Show();
	}
	/// <summary>
	/// Builds the space stage at once and starts boss setup 0.1 seconds later through
	/// YieldBossSpace.
	/// </summary>
	private void ChangeToSpaceBoss(){
		ChangeToSpace();
		StartCoroutine(YieldBossSpace());
	}
	IEnumerator YieldBossSpace() {
		yield return new WaitForSeconds(0.1f);
		GamePlay.boss_mode = true;
		BossManager.S.LoadSpaceBossAsset();	//Bossのロードヲはじめよう、プリロードでも間に合わん
		BossAI.S.Init();
		Shuttle.S.Init();
	}

	private void ChangeToJungle(){
	}
	private void ChangeToJungleBoss(){
	}
	private void ChangeToOcaen(){
	}


	void OnCollisionEnter(Collision collision)
	{

		// Each Block touched is added to the contact list that isLanding reads.
		if(collision.gameObject.tag == "Block"){
			Landing(collision.collider);
		}
	}
	void OnCollisionExit(Collision collision)
	{

		// When a block is left without a jump, nearby top-ground colliders are checked so that
		// moving from one block onto the next keeps the character landed. The block that was left
		// is then removed from the contacts.
		if(collision.gameObject.tag == "Block"){
			if ( ! pushed_jump ) {
				// Bounds.Expand grows the size by 5 on each axis, 2.5 on every side, so a
				// neighboring block just below or beside the collider still counts.
				Bounds b = this.collider.bounds;
				b.Expand(5);
				Collider col = null;
				List<GameObject> tmp_tops = GlobalObjects.GameStage.GetTopGrounds();
				// Null entries are removed from the stage's shared list in place, and i is stepped
				// back so the element shifted into that slot is still checked.
				for ( int i = 0; i < tmp_tops.Count; i ++ ) {
					GameObject go = tmp_tops[i];
					if ( go == null ) {
						tmp_tops.Remove(go);
						i --;
						continue;
					}
					// Any enabled top ground other than the one being left that overlaps the
					// expanded bounds is recorded as landed on.
					col = tmp_tops[i].collider;
					if ( col != null && col.enabled && col != collision.collider &&
						b.Intersects( col.bounds ) ) {
						//Intersectしてたら着陸したとする
						Landing( col );
					}
				}
			}
			//直前のブロックを消す
			this.landingList.Remove(collision.collider);
		}
	}


	/// <summary>
	/// Colliders the character is standing on; entries are unique and are removed on exit or
	/// cleared by a jump.
	/// </summary>
	private List<Collider> landingList = new List<Collider>();
	/// <summary>
	/// FadeIN counts as landed even with no contacts, which keeps the fall animation and ground
	/// logic out of that state.
	/// </summary>
	public bool isLanding { get { return landingList.Count > 0 || state == PlayCharacterFSM.PlayState.FadeIN; } }
	public void Landing( Collider land ) {
		if ( ! landingList.Contains( land ) ) {
			landingList.Add( land );
		}
	}

	//==== collider

	public void MakeCore() {
		// Creates the trigger core only once; later calls find the existing "Core" child and
		// return.
		if ( this.transform.FindChild( "Core" ) != null ) {
			return;
		}
		GameObject core_obj = new GameObject("Core");
		core_obj.tag = "Core";
		core_obj.transform.parent = this.transform;
		core_obj.transform.localPosition = new Vector3(0,0,0);
		BoxCollider core_col = core_obj.AddComponent<BoxCollider>();
		core_col.isTrigger = true;
		// A 30-unit cube (25 * 1.2). ActionMaskRun and BuriburiRun stretch it to 30 x 180 x 30,
		// and ActionMaskRun restores this size when it ends.
		core_col.size = new Vector3(25 * 1.2f, 25 * 1.2f, 25 * 1.2f);
		this.chrCore = core_col;
	}

	public BoxCollider GetCoreCollider() {
		return ( this.chrCore != null ) ? this.chrCore : null;
	}

	//==== original shadow

	public Shadow shadow;

	Effect self_shadow_effect;

	/// <summary>
	/// Looks the shadow's Effect up once and caches it; it stays null until a shadow is assigned.
	/// </summary>
	public Effect GetShadowEffect(){
		if( this.self_shadow_effect == null && this.shadow != null ){
			self_shadow_effect = this.shadow.GetComponentInChildren<Effect>();
		}
		return self_shadow_effect;
	}

	void PlayEffect_GroundJump()
	{
		// Ground jumps use sound variant 1 and air jumps variant 2; an air jump also hides the
		// shadow's effect.
		JumpSndManager.S.Play(this.chrInfo.chr_code, 1);

		Effect eft = GetShadowEffect();
		if(eft != null) {
			eft.Effect_Jump();
		}
	}
	void PlayEffect_AirJump()
	{
		JumpSndManager.S.Play(this.chrInfo.chr_code, 2);
		
		//=== hover effect.
		Effect eft = GetShadowEffect();
		if(eft != null) {
			eft.Hide();
		}
	}

	Effect chr_effect;

	/// <summary>
	/// Does its work at most every half second of accumulated frame time, so the run dust is
	/// spawned about twice a second.
	/// </summary>
	void UpdateEffect()
	{
		frame_delta += Time.deltaTime;
		if ( frame_delta < 0.5f ) {
			return;
		}
		frame_delta = 0.0f;

		// When fever mode has ended but its start effect is still attached, the effect is replaced
		// with FeverEnd. The reference is then dropped, so this runs once per fever.
		if(chr_effect != null && ! gameMain.isFeverMode()){
			GameObject.Destroy(chr_effect.gameObject);
			chr_effect = Effect.MakeAni();
			Vector3 pos = transform.position;
			pos.y += 15f;
			pos.z ++;
			chr_effect.PlayEffect(pos, "FeverEnd", false);
			chr_effect.gameObject.transform.parent = transform;
			chr_effect = null;
		}
		// Dust is spawned only while a run animation plays and the stage scrolls.
		if ( ChrAnimation.Ani_ID.isRunAni(this.chrAni.current_ani) &&
			GamePlay.isEnableScroll() && this.shadow != null ) {
			Effect.MakeAni().Effect_Run(this.shadow.gameObject, 0.5f);
		}
	}

	float frame_delta = 0.0f;

	/// <summary>
	/// The scene has one shared shadow object named CharacterShadow, and it is retargeted to
	/// chrObj. If chrInfo is missing the method logs and returns null, after the shadow has already
	/// been retargeted and stored.
	/// </summary>
	public Shadow MakeShadow(GameObject chrObj)
    {
		GameObject shadowObj = GameObject.Find("CharacterShadow");
		Shadow shadow = shadowObj.GetComponent<Shadow>();
		shadow.SetTarget(chrObj);
		shadow.enabled = true;
		this.shadow = shadow;
		if(chrInfo == null) { 
			Debug.LogError("chr info is null");
			return null;
		}
		chrInfo.SetShadow(this.shadow);
		// The shadow starts a third of the target's height below its center. Example: center y 100
		// and height 60 give 80.
		this.shadow.SetY(
			this.shadow.GetTarget().collider.bounds.center.y
			- (this.shadow.GetTarget().collider.bounds.size.y / 3)
		);
		return this.shadow;
	}

	/// <summary>
	/// Size above which the stage's top-ground list is cleared instead of being used for the
	/// shadow.
	/// </summary>
	int CNT =100;

	public void UpdateShadows()
    {
		float charEndPosX = collider.bounds.center.x + (collider.bounds.size.x / 2) ;

		List<GameObject> tops = GlobalObjects.GameStage.GetTopGrounds();
		// Once the shared list holds more than 100 entries it is emptied, and that frame the
		// shadow is not updated.
		if ( tops.Count > CNT ) {
			tops.Clear();
		}
		else if(shadow != null){
			UpdateShadow(shadow, tops);
		}
	}

	/// <summary>
	/// Sets the shadow's height to the top of the ground below the shadow's own x. With no ground
	/// there the shadow goes to -105 (the -100 default minus 5).
	/// </summary>
	private void UpdateShadow(Shadow shadow, List<GameObject> tops)
    {
		GameObject chr = shadow.GetTarget();
		float shadow_y = -100;
		if(chr != null){
			float charEndPosX = chr.collider.bounds.center.x + (chr.collider.bounds.size.x / 2) ;
			for(int i=0; i < tops.Count ; i++){
				if(tops[i] == null || tops[i].collider == null) {
					continue;
				}
				Collider groundAttr = tops[i].collider;

				float go_left = groundAttr.bounds.center.x - (groundAttr.bounds.size.x / 2);
				float go_right = groundAttr.bounds.center.x + (groundAttr.bounds.size.x / 2);

				// Entries after the first one that starts right of the character are not checked,
				// so the search relies on the list being ordered left to right.
				if(go_left > charEndPosX){
					//終了してまで、出す必要はない、どうせ、さき攻撃されるから。
					break;
				}

				float go_y = GameTools.GetTopOfGround(groundAttr);

				// When several grounds contain the shadow's x, the last one checked wins.
				if	 (shadow.transform.position.x >= go_left )
					{
					if( shadow.transform.position.x <= go_right ){
							shadow_y = go_y;
						}
					}
			}
		}
		this.shadow.SetY(shadow_y -5);
	}


	/// <summary>
	/// Action-mask dash: the character is made kinematic and pulled to the ActionG height, the
	/// stage is cleared of holes and traps, and super mode lasts one second longer than the
	/// character's actionKamenTime. The loop ends on any state change or when buff_actionmask is
	/// cleared from outside; then physics, speed, ground and traps are restored and ReturnFrom
	/// plays.
	/// </summary>
	IEnumerator ActionMaskRun() {
		Effect.PlaySound("SND_ACTION_MASK", 1f, 1f, true);
		rigidbody.isKinematic = true;
		//本体
		chrAni.ChangeAni("ChangeTo");
		GlobalObjects.GameStage.FillStageHoles();
		GlobalObjects.GameStage.DestroyAllTraps(false);
		GamePlay.SetFullSpeedMode(false);
		//カメンライド時間
		CharacterData cd = GlobalObjects.GameMain.play_deck.GetFrontChracterData();

		//スーパーモード
		ActiveSuperMode(false, false, cd.actionKamenTime+1);

		// The character is registered twice with action_g: once with Y pull activated, once more
		// as a plain target, and then Y pull is enabled on the component.
		action_g.AddTarget(gameObject, true, true).Activate_Y();
		GlobalObjects.GameStage.ActiveMagneticField(cd.actionKamenTime);
		GamePlay.stage_buff.buff_actionmask = true;
		GamePlay.stage_buff.buff_mag = true;
		action_g.AddTarget(gameObject, false, true);
		action_g.enable_gY = true;

		GameObject effectObj = null;
		bool tween_drive = false;
		Vector3 pos;

		//エフェクト
		pos = transform.position;
		// The dash effect sits 140 units behind the character, 10 below and 10 further along z,
		// and is parented so it travels along.
		pos.x -= 140f;
		pos.y -= 10f;
		pos.z += 10f;

		Effect eft = Effect.MakeAni();
		eft.PlayEffect(pos, "dash", false);
		effectObj = eft.gameObject;
		effectObj.transform.parent = transform;
		effectObj.transform.localScale = new Vector3(1f, 1f, 1f);

		GamePlay.stage_buff.buff_actionmask = true;

		// The tall core lets the dash collide with things across a wide vertical band.
		chrCore.size = new Vector3(30f, 180f, 30f);



		do{
			yield return null;

			if( state_changed ){
				Effect.StopSound("SND_ACTION_MASK");
				chrCore.size = new Vector3(25 * 1.2f, 25 * 1.2f, 25 * 1.2f);
				break;
			}
			if( !tween_drive ){
				// Exact float equality: the hover tween starts only on a frame where the pull
				// leaves the character exactly at centerG's height. It then replaces centerG's
				// pull for actionKamenTime seconds.
				if( transform.position.y == centerG.transform.position.y ){
					tween_drive = true;
					centerG.ClearAllTargets();
					MotionEffect.AddEffect_TweenUpDown(gameObject, transform.position, 40, cd.actionKamenTime);
				}
			}
			// When the buff is cleared elsewhere the dash ends on its own and the character falls
			// as InAir.
			if ( ! GamePlay.stage_buff.buff_actionmask ) {
				Effect.StopSound("SND_ACTION_MASK");
				chrCore.size = new Vector3(25 * 1.2f, 25 * 1.2f, 25 * 1.2f);
				state = PlayState.InAir;
				break;
			}
		} while ( state == PlayState.ActionMaskRun );

		if ( effectObj != null ) {
			MotionEffect.RemoveEffect_TweenUpDown(this.gameObject);
			Destroy( effectObj );
		}
		action_g.enable_gY = false;
		action_g.ClearAllTargets();
		GamePlay.SetNormalSpeedMode();
		// The speed saved in LAST_SPEED (set by Damaged) is restored as the run speed.
		GamePlay.run_speed = GamePlay.LAST_SPEED;
		SetUseGravity();
		chrAni.ChangeAni("ReturnFrom");
		GlobalObjects.GameStage.ResetGround();
		GlobalObjects.GameStage.FillStageHoles();
		GlobalObjects.GameStage.DestroyAllTraps(false);
		yield break;
	}
	
	/// <summary>
	/// Rides the BuriBuriSan object: it is aligned to the player's front x, the character is
	/// parented to it as a kinematic trigger, and it rises 4 units per frame with scrolling stopped
	/// until it reaches the ActionG height. From then on scrolling runs at full speed with the dash
	/// effect. A state change turns physics back on and switches to Run.
	/// </summary>
	IEnumerator BuriburiRun() {
		GameObject buriburi = null;
		// This local hides the action_g field and holds the ActionG object itself; only its height
		// is read.
		GameObject action_g = null;
		GameObject last_chr = null;
		GameObject effect_obj = null;
		
		buriburi = GameObject.Find("BuriBuriSan");
		// Without the object the ride cannot start, and the character goes straight to Damaged.
		if ( buriburi == null ) {
			state = PlayState.Damaged;
			yield break;
		}
		//座標リアライン
		Vector3 pos = buriburi.transform.position;
		buriburi.transform.position = new Vector3(gameMain.player_front_x, pos.y, pos.z);
		tk2dSpriteAnimator ani = buriburi.GetComponent<tk2dSpriteAnimator>();
		ani.Play();

		GamePlay.stage_buff.buff_actionmask = true;

		GamePlay.stage_buff.buff_mag = true;
		action_g = GameObject.Find("ActionG");
		last_chr = this.gameObject;
		last_chr.rigidbody.isKinematic = true;
		last_chr.collider.isTrigger=true;
		pos = buriburi.transform.position;
		last_chr.transform.parent = buriburi.transform;
		last_chr.transform.localPosition = new Vector3(20f, -60f, 0f);
		chrCore.size = new Vector3(30f, 180f, 30f);
		ani =  last_chr.GetComponent<tk2dSpriteAnimator>();
		ani.Play("Run");

		Effect eft = null;
		
		// Scrolling stays stopped during the climb; it is started again once the ride reaches
		// height.
		GamePlay.StopScroll();
		bool isPlaySnd = false;
		bool full = false;
		do {
			// Checked before the yield, so a change made during the previous frame's checks ends
			// the ride at the top of the next pass.
			if (state_changed) {
				SetUseGravity(true);
				state = PlayState.Run;
				break;
			}
			
			yield return null;
			if (buriburi.transform.position.y >= action_g.transform.position.y) {
				//正面補正
				Vector3 fPos = cachedTransform.localPosition;
				// Once up, the character is pinned 9 units to the right of the ride's origin, and
				// its parent is moved by LateUpdate.
				fPos.x = 9f;
				cachedTransform.localPosition = fPos;
				GamePlay.StartScroll();
				if ( ! full ) {
					GamePlay.SetFullSpeedMode(false);
					full = true;
				}
				if ( ! isPlaySnd ) {
					isPlaySnd = true;
					Effect.PlaySound("SND_ACTION_MASK", 1f, 1f, true);
				}
				//エフェクト
				Vector3 pos_effect = buriburi.transform.position;
				pos_effect.x -= 196f;
				pos_effect.y -= 10f;
				pos_effect.z += 10f;
				if ( eft == null ) {
					eft = Effect.MakeAni();
				}
				eft.PlayEffect(pos_effect, "dash", false);
				eft.gameObject.transform.parent = buriburi.transform;
				effect_obj = eft.gameObject;
			} else {
				// While climbing, the character's local offset is reset each frame so it stays
				// seated.
				buriburi.transform.Translate(0f, 4f, 0f);
				last_chr.transform.localPosition = new Vector3(20f, -60f, 0f);
			}
		} while ( state == PlayState.BuriburiRun );
		// Scrolling is stopped on every exit, including the one into Run.
		GamePlay.StopScroll();
		yield break;
	}
	/// <summary>
	/// Fever: launches with a 1200 jump, turns on attack mode and the fever stage, lowers the BGM
	/// and runs at full speed. Each frame allows one air jump, plays Run_Boost on the ground and
	/// draws down the fever gauge, until the state changes. On exit speed, BGM and stage are
	/// restored, and in level mode gameMain is told the fever ended.
	/// </summary>
	IEnumerator FeverRun() {
		Jump(1200f);
		//アタック中状態に
		attack_mode = true;

		//ステージ全天更新
		GlobalObjects.GameStage.ActiveFeverStage();
		GlobalObjects.GameStage.ChangeStage(false);

		if ( GameApp.gameMode == GameMode.LevelModel ) {
			PlayUIManager.S.prograss_slider.gameObject.SetActive(false);
		}

		Effect.PlaySound("SND_FEVER_START", 1f, 1f, false);
		// BGM is lowered to 0.2 for the fever and set to 0.5 afterward, not restored to any
		// earlier value.
		GlobalObjects.BGM.volume = 0.2f;
		GamePlay.SetFullSpeedMode(true);
		this.air_jump_cnt = 0;

		this.pushed_jump = false;	// pushJumpボタンを手動でエミュする
		do	{
			yield return null;

			//フィーバー終了
			if( state_changed ){
				break;
			}

			// A ground press resets the air-jump count, so the one air jump comes back on every
			// landing.
			if(this.pushed_jump){
				if(isLanding){
					this.air_jump_cnt = 0;
					PlayEffect_GroundJump();
					Jump(this.chrInfo.GetJumpSpeed_Ground());
				}
				else if(this.air_jump_cnt < 1) {
					this.air_jump_cnt ++;

					PlayEffect_AirJump();
					Jump(this.chrInfo.GetJumpSpeed_Air());
				}
			}

			//アニメーション
			if(isLanding){
				chrAni.ChangeAni("Run_Boost");
			}
			else{
				UpdateInAirAni();
			}
			
			// The gauge is drawn every frame, so the fever lasts as many frames as the gauge holds
			// FEVER_GAUGE_USE_PT units.
			GlobalObjects.GamePlayer.useFeverGauge(GamePlay.FEVER_GAUGE_USE_PT);
		}while ( state == PlayState.FeverRun );

		GamePlay.run_speed = GamePlay.LAST_SPEED;
		GamePlay.SetNormalSpeedMode();
		Effect.PlaySound("SND_FEVER_END", 1f, 1f, false);
		GlobalObjects.BGM.volume = 0.5f;

		this.attack_mode = false;

		//終わり
		GlobalObjects.GameStage.DeactiveFeverStage();
		
		//fios エフェクト
		GlobalObjects.FadeMiddle.FadeIn(0.4f, 0, 0.5f, 0.7f, true);
		if ( GameApp.gameMode == GameMode.LevelModel ) {
			// Level mode is told the fever ended so it can react.
			gameMain.level_fever_end = true;
		}
		yield break;
	}

	//landing

	void OnLanding() {
		// Called by InAir on touchdown; clears the jump request and runs the per-character hook.
		// Only the Masao hook does more than log.
		pushed_jump = false;
		switch( gameMain.playerChar )
		{
		case PlayerCharacter.CHR_DEFAULT :
			OnShinLading();
			break;
		case PlayerCharacter.CHR_Kazama:
			OnKazamaLanding();
			break;
		case PlayerCharacter.CHR_Nene :
			OnNeneLanding();
			break;
		case PlayerCharacter.CHR_Himawari:
			OnHimawariLanding();
			break;
		case PlayerCharacter.CHR_Bochan:
			OnBochanLanding();
			break;
		case PlayerCharacter.CHR_Masao:
			OnMasaoLanding();
			break;
		}
	}

	void OnShinLading() {
		GlobalFunctions.Log("CHR_DEFAULT landing");
	}
	void OnKazamaLanding() {
		GlobalFunctions.Log("CHR_Kazama landing");
		if( pushed_jumping) {
		}
	}
	void OnNeneLanding() {
		GlobalFunctions.Log("CHR_Nene landing");
	}
	void OnHimawariLanding() {
		GlobalFunctions.Log("CHR_Himawari landing");
	}
	void OnBochanLanding() {
		GlobalFunctions.Log("CHR_Bochan landing");
	}
	void OnMasaoLanding() {
		GlobalFunctions.Log("CHR_Masao landing");
		// A long press held through the landing triggers CHR_Masao's action of type 2 through the
		// action button.
		if( pushed_jumping) {
			if(gameMain.playerChar == PlayerCharacter.CHR_Masao)
				GetComponent<ChrAction>().action_type = 2;
			GlobalObjects.GameMain.playFSM.PushActionButton();
		}
	}

	void OnRollingJump() {
		// The roll count rises before the per-character hook, even for characters whose hook does
		// not roll, so InAir allows only one attempt per airborne stretch.
		this.air_roll_cnt ++;

		switch( gameMain.playerChar )
		{
		case PlayerCharacter.CHR_DEFAULT :
			OnShinRollJump();
			break;
		case PlayerCharacter.CHR_Kazama:
			OnKazamaRollJump();
			break;
		case PlayerCharacter.CHR_Nene :
			OnNeneRollJump();
			break;
		case PlayerCharacter.CHR_Himawari:
			OnHimaRollJump();
			break;
		case PlayerCharacter.CHR_Bochan:
			OnBochanRollJump();
			break;
		case PlayerCharacter.CHR_Masao:
			OnMasaoRollJump();
			break;
		}
	}

	void OnShinRollJump() {
		GlobalFunctions.Log("CHR_DEFAULT roll jump");
	}
	void OnKazamaRollJump() {
		GlobalFunctions.Log("CHR_Kazama roll jump");
	}
	void OnNeneRollJump() {
		Debug.LogWarning("CHR_Nene roll jump");
		// Only when still airborne does the second roll record itself and launch at the air jump
		// speed.
		if(! isLanding) {
			RunningRecorder.S.AddRoll(PlayerCharacter.CHR_Nene, 1);
			RollJump(new Vector2(0, chrInfo.GetJumpSpeed_Air()));
		}
	}
	void OnHimaRollJump() {
		Debug.LogWarning("CHR_Hima roll jump");
		if(! isLanding) {
			RunningRecorder.S.AddRoll(PlayerCharacter.CHR_Himawari, 1);
			RollJump(new Vector2(0, chrInfo.GetJumpSpeed_Air()));
		}
	}
	void OnBochanRollJump() {
		GlobalFunctions.Log("CHR_Bochan roll jump");
		if(! isLanding) {
			RunningRecorder.S.AddRoll(PlayerCharacter.CHR_Bochan, 1);
			RollJump(new Vector2(0, chrInfo.GetJumpSpeed_Air()));
		}
	}
	void OnMasaoRollJump() {
		GlobalFunctions.Log("CHR_Masao roll jump");
	}
	// ----
	IEnumerator Idle() {
		// Waits without acting until the state changes.
		do {
			yield return null;
			if( state_changed ){
				break;
			}
		} while ( state == PlayState.Idle );
		yield break;
	}

	//This Already Root to Run -> All Directing Finishied!
	IEnumerator Run(){
		// Ground running. Each frame it checks, in this order: a state change, a jump request,
		// loss of ground, then damage or a personal action. A jump sets InAir explicitly, because
		// ExecuteJump has just emptied the contacts.
		chrAni.ChangeAni("Run");
		
		do{
			yield return null;

			//state is changed -> to other state
			if( state_changed ){
				break;
			}
			// Jumps are held back while the GUI controller plays an animation; the request stays
			// pending until it finishes.
			if( pushed_jump && ! GlobalObjects.GameManager.GetComponent<GUI_Controller>().isPlayAni) {
				PlayEffect_GroundJump();
				Jump(this.chrInfo.GetJumpSpeed_Ground());
				state = PlayState.InAir;
				break;
			}
			// Running off a ledge switches to InAir without a jump.
			if(!isLanding){
				state = PlayState.InAir;
				break;
			}
			if(CheckDamage() || CheckPersonalAction()){
				break;
			}
			
		}while ( state == PlayState.Run );
		//end while
		yield break;
	}
	
	IEnumerator InAir() {
		// Clears the request so a press from the ground jump is not read as an air jump, and
		// resets both air counters.
		this.pushed_jump = false;
		this.air_jump_cnt = 0;
		this.air_roll_cnt = 0;

		UpdateInAirAni();
		do{
			yield return null;
			if( state_changed ){
				break;
			}
			// On touchdown physics is turned back on (space mode keeps its setting) and the
			// landing dust and hook run before Run.
			if(isLanding){
				if(!GamePlay.space_mode)
					SetUseGravity();
				chrAni.ChangeAni("Run2");	//勘でやってるので、なるべくはやくすること
				PlayEffect_Landing(); //landing
				OnLanding();

				state = PlayState.Run;
				break;
			}
			UpdateInAirAni();

			if(this.pushed_jump){
				// Outside space one air jump is allowed; in space every press jumps again. Once
				// the air jump is spent, a rolling character in isChrRollAgain gets one second
				// roll.
				if(this.air_jump_cnt < 1 || GamePlay.space_mode) {
					air_jump_cnt ++;

					PlayEffect_AirJump();
					Jump(this.chrInfo.GetJumpSpeed_Air(), true);
				}
				else if(isRolling && !GamePlay.space_mode &&
				       isChrRollAgain && this.air_roll_cnt < 1) {
					//2nd roll roll jump
					this.OnRollingJump();
				}
			}
			//high speed roll
			if( isRolling && !GamePlay.space_mode && isChrSlider && !GamePlay.space_mode) {
				// High-speed roll (CHR_Kazama only): while the long press holds, physics is off
				// and the character sinks 0.8 units per frame. Releasing turns gravity back on.
				if( this.pushed_jumping ){
					// Example: from y 500, 51 frames of sinking reach 459.2, below 460, which
					// switches back to Run with gravity on.
					if(this.transform.position.y < 460) {
						isRolling = false;
						SetUseGravity(true);
						state = PlayState.Run;
					}
					else{
						SetUseGravity(false);
						this.transform.Translate(0, -0.8f, 0);
							chrAni.ChangeAni("JumpRoll2");
					}
				}
				else{
					//End High Speed Slide
					SetUseGravity(true);
				}
			}

			// Damage is checked last, after any landing or jump this frame.
			if(CheckDamage()){
				break;
			}
		
		}while ( state == PlayState.InAir );
		
		this.air_jump_cnt = 0;
		yield break;
	}
	void PlayEffect_Landing()
	{
		// Dust appears 15 units right of and 6 below the shadow, so a shadow must have been
		// assigned.
		Effect eft = Effect.MakeAni();
		Vector3 pos = shadow.transform.position;
		pos.x += 15f;
		pos.y -= 6;
		eft.PlayEffect(pos, "land_dust", true);
	}

	IEnumerator Action() {
		// Starts the character's personal action, then allows ground-speed jumps only below y 680
		// until the state changes.
		ExcutePersonalAction();	//ex)Kazamaのソードトレイン

		do{
			yield return null;
			if( state_changed ){
				pushed_action = false;
				yield break;
			}
			if(this.pushed_jump){
				if(this.transform.position.y < 680f) {
					this.Jump(this.chrInfo.GetJumpSpeed_Ground());
				}
			}
		} while ( state == PlayState.Action );
		attack_mode = false;
		yield break;
	}

	IEnumerator Damaged() {
		// Saves the current speed so ActionMaskRun and FeverRun can restore it later.
		GamePlay.LAST_SPEED = GamePlay.run_speed;

		//みんなで気絶モード
		if ( ! gameMain.petSaveChr && GameTools.IsPetSave()) {
			// Pet rescue: taken only while gameMain.petSaveChr is false and IsPetSave is true. It
			// clears the stage hazards, keeps the character running while parented to the flying
			// pet, and sets the flag, so a later hit takes the normal path until the flag is
			// cleared.
			isDamaged	= false;
			GlobalObjects.GameStage.ResetGround();
			GlobalObjects.GameStage.DestroyAllTraps(false);
			GamePlay.stage_buff.ClearAllBuffs();
			GlobalObjects.GameStage.FillStageHoles();
			state = PlayState.Run;

			if ( chrAni != null ) {
				chrAni.ChangeAni("Run");
			}
			gameMain.petSaveChr = true;
			transform.parent = gameMain.playPetObj_Fly.transform;
			this.transform.localPosition = Vector3.zero;

			gameMain.playPetObj_Fly.GetComponent<PetFSM>().state = PetFSM.PlayState.SaveChr;
			yield break;
		}
		
		GamePlay.StopScroll();
		// When the end-of-game UI takes over, the coroutine stops here without destroying the
		// character.
		if( gameMain.OnGameEndUI() ){ yield break; }
		
		GlobalObjects.GameStage.DestroyAllTraps(false);
		
		GamePlay.stage_buff.ClearAllBuffs();
		ChrSoundManager.S.Play(chrInfo.chr_code, ChrSndType.SND_DAMAGE);

		//iPhoneでの実機チェックで加入
		if( GamePlay.ENABLE_VIBRATE ){
			Handheld.Vibrate();
		}

		chrAni.ChangeAni("damage");
		// With its collider off the character falls through the ground.
		this.collider.enabled = false;
		if( GamePlay.space_mode ){
			// In space mode a downward impulse is applied, and the loop below ends on its first
			// frame because space_mode alone satisfies the exit test.
			rigidbody.AddForce(0f, -400, 0f, ForceMode.Impulse);
		}
			
		//---damaged!
		do {
			yield return null;
			if( state_changed ){
				gameMain.SwitchNextCharacter(true);
				break;
			}
			// Leaving the bottom or left limit ends the fall; a state change instead hands over to
			// the next character. Either way the object is destroyed.
			if(transform.position.y <= Stage.limit_min_y || transform.position.x <= Stage.limit_min_x || GamePlay.space_mode) {
				state = PlayState.Idle;
				break;
			}
		} while ( true );

		Destroy(this.gameObject);
		yield break;
	}

	public bool fadein_end = false;

	IEnumerator FadeIN() {
		// Entry drop: the collider becomes a trigger so the character passes through blocks, and a
		// small jump starts it moving. Once it is falling and its core is within 10 units above
		// base_y, or fadein_end is set, the ground is rebuilt and the state becomes InAir.
		GamePlay.StartScroll();
		chrAni.ChangeAni("JumpDown");
		GlobalObjects.GameMain.playFSM.collider.isTrigger=true;
		Jump(10f);
		fadein_end = false;
		// Starts 220 below base_y so the first frame does not count as falling. Example: base_y
		// 100 gives -120; a character at 300 is not below it, and last then tracks the previous
		// frame's y.
		float last = gameMain.base_y - 220f;
		do {
			yield return null;
			if ( state_changed ) {
				break;
			}
			// The astronaut in space leaves straight into Action, skipping the action button press
			// and the switch to InAir below.
			if ( this.CheckAstronautAction() ) {
				GlobalObjects.GameMain.playFSM.collider.isTrigger=false;
				yield break;
			}
			//for shadow resetting
			Vector3 pos = this.transform.position;
			// Only a frame lower than the previous one can end the drop, so the upward start of
			// the small jump is ignored.
			if ( pos.y < last ) {
				if( chrCore.transform.position.y <= gameMain.base_y + 10f
				   || fadein_end ) {
					gameMain.enable_update_camera = true;
					GlobalObjects.GameStage.ResetGround();
					GlobalObjects.GameStage.FillStageHoles();
					break;
				}
			}
			last = pos.y;
		} while ( state == PlayState.FadeIN );
		if ( ! GamePlay.space_mode ) {
			GlobalObjects.GameMain.playFSM.PushActionButton();
		}
		GlobalObjects.GameMain.playFSM.collider.isTrigger=false;
		state = PlayState.InAir;
		yield break;
	}

	IEnumerator Warp() {
		// Warp: the screen fades out, physics and camera are frozen, and the character is placed
		// at the front x, 1000 high, then sinks 5 units per frame down to 650. After 2 seconds the
		// stage changes, out of space to the standard stage or otherwise to the jungle, and the
		// state becomes InAir. Every exit restores fade, physics, pet, scroll and camera.
		bool warp_enable	= false;
		float start_time	= 0;

		GamePlay.StopScroll();
		GlobalObjects.FadeStage.SetEventReceiver(null);
		GlobalObjects.FadeStage.FadeOut(0.7f, 1f, true);
		GlobalObjects.GameMain.ShowPet(false);
		warp_enable = true;
		start_time = Time.time;
		this.SetUseGravity(false);

		gameMain.enable_update_camera = false;
		transform.position = new Vector3(gameMain.player_front_x, 1000f, gameMain.base_z);
		chrAni.ChangeAni("Fly");
		GlobalObjects.GameStage.DestroyAllMissiles(false);
		Effect.HideBubbleEffect(this.transform);

		do {
			yield return null;
			if ( state_changed ) {	//if cancel
				break;
			} else if ( warp_enable && Time.time - start_time >= 2f ) {
				//ワープ！
				if(GamePlay.space_mode){
					// Space mode is cleared before the stage swap.
					GamePlay.space_mode = false;
					GlobalObjects.GameStage.ChangeToStandardStage();
				}
				else
				{
					GlobalObjects.GameStage.ChangeToJungleStage();
				}
				state = PlayState.InAir;
				break;
			} else if ( warp_enable ) {
				GamePlay.StopScroll();
				// The sink stops at 650, where the character hangs until the 2-second mark.
				if( transform.position.y > 650f ){
					transform.Translate(0, -5f, 0);
				}
			}
		} while ( state == PlayState.Warp );
		GlobalObjects.FadeStage.SetEventReceiver(null);
		GlobalObjects.FadeStage.FadeIn(0.5f, 0, 0, 1, true);
		SetUseGravity();
		GlobalObjects.GameMain.ShowPet(true);
		GamePlay.StartScroll();

		// Clears the portal's jump flag once the warp is over, whether it completed or was
		// cancelled.
		Portal.jumpping = false;
		gameMain.enable_update_camera = true;

		yield break;
	}

	IEnumerator WarpToSpace() {
		// Rocket launch in phases: rise 3 units per frame to y 600, hold 2 seconds, rise 5 per
		// frame to y 1000, then replace the rocket with a flat ship sprite on the space stage and
		// slide it right 10 per frame to the player's front x, where the character reappears as
		// InAir.
		GamePlay.StopScroll();
		GlobalObjects.FadeStage.SetEventReceiver(null);
		GlobalObjects.FadeStage.FadeOut(1f, 1f, true);
		GlobalObjects.GameMain.ShowPet(false);
		GameObject space_ship = GameObject.Find("SPACE_SHIP");

		space_ship.transform.position = new Vector3(
			space_ship.transform.position.x, space_ship.transform.position.y, -15);

		//ロゴを消す
		Destroy(space_ship.GetComponentInChildren<Effect>().gameObject);

		bool move_to_sky	= true;
		bool move_delay		= false;
		bool move_to_oversky= false;
		bool finished		= false;
		float start_delay	= 0f;
		space_ship.GetComponent<tk2dSpriteAnimator>().Play("rocket_close");
		Effect e = Effect.MakeAni();
		e.transform.parent = space_ship.transform;
		e.transform.localPosition = new Vector3(0,35,0);
		e.PlayEffect(e.transform.position, "rocket_fire", false);

		// Emptying the contacts keeps blocks overhead during the launch from counting as ground.
		landingList.Clear();	// 天井を認識させない
		do {
			yield return null;
			if ( state_changed ) {	// if cancel
				break;
			}
			// During the 2-second hold none of the branches matches, so the rocket stays where it
			// is.
			if ( move_to_sky ) {
				space_ship.transform.Translate(0, 3, 0);
				//原作の停止位置
				if ( space_ship.transform.position.y >= 600 ) {
					move_to_sky = false;
					move_delay = true;
					start_delay = Time.time;
				}
			} else if ( move_delay && Time.time - start_delay >= 2f ) {
				move_delay = false;
				move_to_oversky = true;
			} else if ( move_to_oversky ) {
				// The fire effect is a child of the old rocket and is destroyed with it. The new
				// ship keeps the rocket's x and starts at 686, plus this frame's 5-unit rise.
				if ( space_ship.transform.position.y >= 1000 ) {
					float backup_X = space_ship.transform.position.x;	//backupX of Rocket
					GlobalObjects.GameStage.ChangeToSpaceStage();
					Destroy( space_ship );
					space_ship = MakeSpaceShip(backup_X);
					GlobalObjects.FadeStage.SetEventReceiver(null);
					GlobalObjects.FadeStage.FadeIn(0.3f, 0, 0f, 1, true);
					move_to_oversky = false;
					finished = true;
				}
				space_ship.transform.Translate(0, 5, 0);
			} else if ( finished ) {
				//右方向に移動
				space_ship.transform.Translate(10f, 0f, 0f);
				// The character is placed at the ship's height and shown, and physics takes over
				// from there.
				if ( space_ship.transform.position.x >= gameMain.player_front_x ) {
					transform.position = new Vector3(gameMain.player_front_x,
						space_ship.transform.position.y, transform.position.z);
					Show();
					GlobalObjects.GameMain.ShowPet(true);
					state = PlayState.InAir;
					finished = false;
					break;
				}
			}
		} while ( state == PlayState.WarpToSpace );
		GamePlay.StartScroll();
		space_ship = null;
		gameMain.enable_update_camera = true;
		yield break;
	}
	
	/// <summary>
	/// Builds the replacement ship at (posX, 686, 0) from the sprite collection on the
	/// ORG_StageObject object, scaled 32 times.
	/// </summary>
	private GameObject MakeSpaceShip( float posX ) {
		GameObject go = new GameObject();
		tk2dSprite sp = go.AddComponent<tk2dSprite>();
		//ロケットは毎回は通らないから、宇宙ロケットはAAASへアクセスしている。
		sp.Collection = GlobalObjects.ORG_StageObject.GetComponent<tk2dSprite>().Collection;
		sp.SetSprite("roket_h");
		sp.scale = new Vector3(32, 32, 1);

		go.transform.position = new Vector3(posX, 686f, 0f);
		return go;
	}
}
