/*
 * Decides what happens when the player touches any stage object: coins, score items, power-ups,
 * enemies, traps, flags and terminals. A hit from a Player-tagged collider goes through
 * OnTriggerEnter. It plays a sound, adds table score and branches on objType to update run
 * counters, buffs, endless-task progress or level state, then usually calls AutoDestroy. A hit
 * from a Core-tagged collider goes to CheckCoreCollider instead, which chooses between damaging
 * the player, spending the barrier and destroying the object. AutoDestroy hands enemies, traps and
 * recyclable items back to GameObjPool and destroys the rest. The coin helpers take pooled objects
 * and retype them as COIN15. TrapCoinAI flies a burst coin toward the right of the screen and then
 * bobs it, and TutorialPoint pauses the game once the player passes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

///<summary>
/// オブジェクト基本クラス
/// 吹っ飛ぶもの、取得するもの、速度が変化するもの、すべてコレが付く
///</summary>
public class StageObject : MonoBehaviour
{
	///グループ
	public int group_id;
	/// <summary>
	/// CreateCoin returns at once for a stubborn object, so it never spawns a coin and is not
	/// removed by that path.
	/// </summary>
	public bool stubborn = false; //頑固なやつ
	/// <summary>
	/// Every collision branch keys on this value; DestroySelf sets it to NONE so later trigger hits
	/// return early.
	/// </summary>
	public StageObjectType objType = StageObjectType.COIN1;
	public int point = 1; //1, 2, 4, 10

	tk2dSpriteAnimator ani;
	
	//ゲームシナリオ
	GameMainFSM gameCtrl;
	
	private float limit_x;

	private Transform _cachedTransform;
	
	public Transform cachedTransform {
		get {
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			
			return _cachedTransform;	
		}
	}

	void Start() 
	{
		ani = GetComponent<tk2dSpriteAnimator>();

		//ゲームイベントハンドルを取得する
		gameCtrl = GlobalObjects.GameMain;

		// Any finished clip removes the object, except on TRAP_JUMP and SCORE10_6, which must
		// outlive their clip (SCORE10_6 plays a pickup clip in OnTriggerEnter).
		ani.AnimationCompleted = (arg1, arg2) => {
			if(this.objType != StageObjectType.TRAP_JUMP && this.objType != StageObjectType.SCORE10_6){
				this.AutoDestroy(this);
			}
		};

		limit_x = Stage.limit_min_x;
	}

	void FixedUpdate()
	{
		// Runs every physics step, so an object is handed to AutoDestroy as soon as it scrolls
		// left of the camera, unless it is NOTDESTROY.
		if(cachedTransform.position.x <= GameCamera.S.left && objType != StageObjectType.NOTDESTROY){
			AutoDestroy(this);
		}
	}

	/// <summary>
	/// Enemies and traps return to the trap pool, and TRAP_FLOAT is also destroyed; recyclable
	/// items return to the stage pool; anything else is destroyed outright. Every caller here
	/// passes this as obj.
	/// </summary>
	void AutoDestroy(StageObject obj){

		if(GamePlay.isEnemy(objType) || GamePlay.isTrap(objType)){

			if(objType == StageObjectType.TRAP_FLOAT){
				Destroy(obj.gameObject);
			}

			GameObjPool.S.DestroyTrapObj(this.gameObject);

		}else if(GamePlay.isRecycleItem(objType)){

			GameObjPool.S.DestroyStageObj(this);

		}else{
			Destroy(obj.gameObject);
		}
	}

	[ContextMenu("cul")]
	public void dis(){
		Vector3 vec = GlobalObjects.GameMain.playFSM.transform.position;
		Vector3 dis = vec - this.transform.position;
		
		Vector2 dis2D = dis;
	}

	/// <summary>
	/// Returns null for any collider not tagged Player, which makes OnTriggerEnter ignore the hit.
	/// </summary>
	PlayCharacterFSM GetCharacter(Collider other){

		if(other.CompareTag("Player")){
			return other.GetComponent<PlayCharacterFSM>();
		}else{
			return null;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Core hits are resolved separately and never reach the scoring code below.
		if(other != null && other.CompareTag("Core")){
			CheckCoreCollider(other);
			return;
		}

		GamePlayer player_data = GlobalObjects.GamePlayer;
		PlayCharacterFSM playChr = GetCharacter(other);

		if(player_data == null || playChr == null) return;

		if(this.objType == StageObjectType.NONE)
			return;

		// While the player is fading in, in Action state or pushed_action, only destroyable items,
		// skill items, flags and terminals are collected; everything else passes through
		// untouched.
		if((playChr.state == PlayCharacterFSM.PlayState.FadeIN || playChr.state == PlayCharacterFSM.PlayState.Action || playChr.pushed_action) 
		   && !GamePlay.isDestroyableItem(this.objType) &&!GamePlay.isSkillItem(this.objType)
		   && objType !=StageObjectType.FLAG && objType != StageObjectType.TERMINAL){
			return;
		}
		
		// The sound and the table score come before any branch, so types that later return early,
		// such as SCORE10_6 for another character or a blocked space trap, still play and score.
		SoundManager.S.PlaySnd(this.objType, false, 1.0f, 1.0f);

		var char_code = GlobalObjects.GameMain.playerChar;

		// Types with no entry in StageitemManager's table add no score here.
		if(StageitemManager.S.dic.ContainsKey(((int)this.objType)))
		player_data.AddScore(StageitemManager.S.dic[(int)this.objType].score);
		if(GamePlay.isCoinItem(this.objType)){

			player_data.AddCoin(1);
			Effect.PlayParticle_GetItem(this.transform.position);
		}else if(GamePlay.isScoreItem(this.objType)){

			// Only CHR_DEFAULT counts this item; for other characters the return also skips
			// AutoDestroy, so the object stays.
			if (this.objType == StageObjectType.SCORE10_6)
			{
				if (GlobalObjects.GameMain.playerChar != PlayerCharacter.CHR_DEFAULT)
					return;
				RunningRecorder.S.shin_cloth++;
				ani.Play(AnimationID.GetScoreObjAniName(StageObjectType.SCORE10_6));
			}
			RunningRecorder.S.get_score_item_cnt++;
			if (GamePlay.isCandyItem(this.objType)){
				RunningRecorder.S.AddCandy(char_code, 1);
				
				// Candy advances the task only in endless mode while the current task is
				// ENDLESS_CANDY.
				if(TaskMgr.S.taskModel.type == TaskType.ENDLESS_CANDY && GameApp.gameMode == GameMode.EndlessMode){
					UserData.Instance.exData.AddMemoryTaskCnt();
				}
				
			}
			if (GamePlay.isSweetItem(this.objType)){
				RunningRecorder.S.AddSweet(char_code, 1);
			}
			if (GamePlay.isCakeItem(this.objType) && TaskMgr.S.taskModel.type == TaskType.ENDLESS_CAKE && GameApp.gameMode == GameMode.EndlessMode){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
			if (this.objType == StageObjectType.SCORE10_1)
				RunningRecorder.S.AddStrawberry(char_code, 1);
			if (this.objType == StageObjectType.SCORE10_2)
				RunningRecorder.S.AddChocolate(char_code, 1);
			if (this.objType == StageObjectType.SCORE10_7)
				RunningRecorder.S.AddFloatStar(char_code, 1);
			if (this.objType == StageObjectType.SCORE10_9)
				RunningRecorder.S.AddSilverStar(char_code, 1);
			if (this.objType == StageObjectType.SCORE10_8)
				RunningRecorder.S.AddGoldStar(char_code, 1);
			
			Effect.PlayParticle_GetItem2(this.transform.position);
			
			// A positive group_id ties the item to a counter in the parent StagePart, which must
			// exist. With a group of 3 the count goes 3, 2, 1, 0, and the group bonus is paid on
			// the third pickup.
			if (group_id > 0)
			{
				StagePart part = this.transform.parent.GetComponent<StagePart>();
				
				part.item_groups[group_id]--;
				
				if (part.item_groups[group_id] <= 0)
				{
					player_data.GetBonus(part.item_bonus_groups[group_id]);
				}
			}
		}else if(this.objType == StageObjectType.ITEM_MAGNETIC){
			RunningRecorder.S.get_item_cnt++;
			
			GamePlay.stage_buff.buff_mag = true;

			// ENDLESS_ITEM progress counts only when the task's para2 equals this item's type
			// value; each item branch below repeats this check.
			if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_ITEM &&
			   TaskMgr.S.taskModel.para2 == (int)this.objType){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
		}else if(this.objType == StageObjectType.ITEM_HAMMER){
			RunningRecorder.S.get_item_cnt++;

			GlobalObjects.GameStage.FillStageHoles();
			GamePlay.stage_buff.buff_hammer = true;


			if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_ITEM &&
			   TaskMgr.S.taskModel.para2 == (int)this.objType){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
			
		}else if(this.objType == StageObjectType.ITEM_BARRIER){
			RunningRecorder.S.AddBarrier(char_code, 1);
			RunningRecorder.S.get_item_cnt++;

			GamePlay.stage_buff.buff_barrier = true;
			
			if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_ITEM &&
			   TaskMgr.S.taskModel.para2 == (int)this.objType){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
			
		}else if(this.objType == StageObjectType.ITEM_ACTION_MASK){
			// With the mask already active, nothing is recorded, but the item is still removed at
			// the end.
			if(!GamePlay.IsActionMask()){

				GlobalObjects.GameMain.actiontype = ActionType.ACTION_ITEM;
				RunningRecorder.S.AddActions(char_code, 1);
				RunningRecorder.S.get_item_cnt++;
				// During attack or super-attack the transformation is skipped, though actiontype
				// and counters are still set.
				if(!gameCtrl.playFSM.attack_mode && !gameCtrl.playFSM.super_attack_mode)
				{
					playChr.ChangeToActionMask();
				}
				if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_ITEM &&
				   TaskMgr.S.taskModel.para2 == (int)this.objType){
					UserData.Instance.exData.AddMemoryTaskCnt();
				}
			}
		}else if(this.objType == StageObjectType.ITEM_ROBO && !GamePlay.IsActionMask()){
			RunningRecorder.S.get_item_cnt++;
			if(!gameCtrl.playFSM.attack_mode && !gameCtrl.playFSM.super_attack_mode)
			{
				playChr.ActiveRobo();
			}
			if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_ITEM &&
			   TaskMgr.S.taskModel.para2 == (int)this.objType){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
		}else if(this.objType == StageObjectType.ITEM_BARRIER3){
			GamePlay.stage_buff.buff_barrier3 = true;
			
			if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_ITEM && 
			   TaskMgr.S.taskModel.para2 == (int)this.objType){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
		}else if(this.objType == StageObjectType.TERMINAL){
			// Reaching the terminal moves the anchor position 1000 units ahead and marks the level
			// as ended.
			GamePlay.interupt_jump = true;
			if(!GlobalObjects.GameMain.isActionMask()){
				GamePlay.StopScroll();
			}
			
			gameCtrl.playFSM.init_pos.x += 1000.0f;
			GamePlay.isLevelEnd = true;
		}else if(this.objType == StageObjectType.PETCHIP){
			RunningRecorder.S.petchip_cnt++;
		}else if(this.objType == StageObjectType.FLAG){
			if(GlobalObjects.GameMain.isActionMask()){
				gameCtrl.playFSM.state = PlayCharacterFSM.PlayState.Idle;
			}
			
			// The flag becomes the new anchor: velocity is zeroed, the start action restarts and
			// the level-end flag is cleared.
			gameCtrl.playFSM.init_pos.x = this.transform.position.x;
			gameCtrl.playFSM.cachedRigibody.velocity = Vector3.zero;
			gameCtrl.playFSM.ChangeToStartAction();
			
			GamePlay.isLevelEnd = false;
			GlobalObjects.GameMain.GetComponent<Quest>().QuestMisson(2.6f,true);
		}else if(this.objType == StageObjectType.TRAP_FLY_TO_SPACE || this.objType == StageObjectType.TRAP_FLY_TO_SPACE_BOSS){
			
			// Returning here leaves the trap in place and armed for a later touch.
			if(gameCtrl.isActionMask() || gameCtrl.playFSM.attack_mode || gameCtrl.playFSM.super_attack_mode 
			   || gameCtrl.playFSM.in_personal_action == true) 
				return;
			
			if(this.objType == StageObjectType.TRAP_FLY_TO_SPACE_BOSS){
				GamePlay.boss_mode = true;	
				BossManager.S.LoadSpaceBossAsset();
				BossAI.S.Init();
				Shuttle.S.Init();
			}
			
			GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Idle;
			GlobalObjects.GameMain.enable_update_camera = false;

			GlobalObjects.GameStage.stage_space_cnt = 0;

			playChr.SetUseGravity(true);
			
			playChr.chrInfo.control_lock = true;
			
			playChr.Hide();
			
			// The collider is disabled and the object renamed so it cannot trigger again; the
			// return below keeps it alive.
			this.collider.enabled = false;
			this.gameObject.name = "SPACE_SHIP";
			
			GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.WarpToSpace;
			
			if(GameApp.gameMode == GameMode.EndlessMode && TaskMgr.S.taskModel.type == TaskType.ENDLESS_SPACE){
				UserData.Instance.exData.AddMemoryTaskCnt();
			}
			return;
		
		}else if(GamePlay.isLetterItem(this.objType)){
			

			// Letters are ignored during fever, so they stay on the stage.
			if(GlobalObjects.GameMain.isFeverMode())
				return;
			
			if(GlobalObjects.GameStage.bonus_letter_status.ContainsKey(this.objType))
				GlobalObjects.GameStage.bonus_letter_status[this.objType] = true;
			
			// If petLetterCnt is 0, all tracked letters are needed, say 5 of 5; if it is 3, three
			// letters are enough.
			int bonus_cnt = GlobalObjects.GameMain.petLetterCnt == 0 ? GlobalObjects.GameStage.bonus_letter_status.Count : GlobalObjects.GameMain.petLetterCnt ;
			
			bool is_complete = GameTools.GetBonusCnt() >= bonus_cnt;
			
			if(is_complete){

				RunningRecorder.S.ferver_cnt++;

				GlobalObjects.GamePlayer.AddFeverGauge(10000);

				// Keys are copied first so each flag can be reset without enumerating the
				// dictionary while writing to it.
				List<StageObjectType> list = new List<StageObjectType>(GlobalObjects.GameStage.bonus_letter_status.Keys);
				
				for(int i = 0; i < list.Count; i ++)
					GlobalObjects.GameStage.bonus_letter_status[list[i]] = false;
				
			}
		}else{
			
			// An enemy is stomped only when touched while falling; the coin chance in
			// CreateCoinPro then handles its removal.
			if(playChr != null && GamePlay.isEnemy(this.objType) && playChr.isFall())
			{
				if(playChr.chrInfo.GetCheckToCenter()){
					GlobalObjects.GameMain.playFSM.ResetPos(this.transform);
				}
				playChr.Attack();
				CreateCoinPro(this.gameObject);
			}
			return;
		}
		
		// Collected objects are removed unless their type is marked not to be destroyed.
		if(!GamePlay.CheckNotDestroy(this.objType)){
			AutoDestroy(this);
		}
	}
	
	/// <summary>
	/// Retypes this object in place as a COIN15 worth 4, and plays coin_5 only when that clip
	/// exists (GetClipIdByName gives -1 otherwise).
	/// </summary>
	public void ChangeCoin(){
		if(GamePlay.CheckNotDestroy(this.objType)){
			return;
		}
		
		this.objType = StageObjectType.COIN15;
		
		tk2dSpriteAnimator ani = GetComponent<tk2dSpriteAnimator>();
		ani.enabled = true;
		
		if(ani.GetClipIdByName("coin_5") != -1)
			ani.Play("coin_5");
		
		
		this.point = 4;
	}

	/// <summary>
	/// The barrier absorbs one hit: the buff is cleared, the obstacle destroyed and a three-second
	/// super mode started.
	/// </summary>
	void OnBerrierBreak(){
		
		GamePlay.stage_buff.buff_barrier = false;
		DestroySelf(false);
		
		SoundManager.S.PlaySnd("barrierbreak", false, 1.0f, 1.0f);

		gameCtrl.playFSM.ActiveSuperMode(true, false, 3f);

		if(GlobalObjects.GameMain.playerChar == PlayerCharacter.CHR_Bochan){
			GlobalObjects.GameMain.playFSM.GetComponent<Action_Bochan>().SetBerrierTime();
		}
	}

	void CheckCoreCollider(Collider other){

		PlayCharacterFSM playChr = GlobalObjects.GameMain.playFSM;

		if(playChr == null){
			Debug.LogError("play fsm is null");
			return;
		}

		if(GamePlay.isTrap(this.objType)){

			// Attack, super, super-attack or mask makes the trap vanish harmlessly; otherwise the
			// barrier is spent, or the player is damaged unless in a personal action or fade-in.
			if( gameCtrl.playFSM.attack_mode || gameCtrl.playFSM.super_mode || gameCtrl.playFSM.super_attack_mode ||  GamePlay.IsActionMask() ){
				DestroySelf(false);
				return;
			}
			
			if(GamePlay.stage_buff.buff_barrier){
				OnBerrierBreak();
			}else if(!gameCtrl.playFSM.super_attack_mode  && !gameCtrl.playFSM.in_personal_action && playChr !=null && !gameCtrl.playFSM.in_personal_fadein){
				playChr.SetDamaged(true);
			}

		}else if(GamePlay.isEnemy(this.objType)){

			if(playChr == null) return;
			
			// Checked in order: mask or super mode destroys it, with a bounce if falling unmasked;
			// rising hits it from below; falling or core center at or above its center stomps it;
			// then barrier, then damage.
			if(this.objType == StageObjectType.ENEMY9){
				if(GamePlay.IsActionMask() || gameCtrl.playFSM.super_mode){
					
					if(playChr.isFall() && !GamePlay.IsActionMask()){
						playChr.Jump(playChr.chrInfo.GetJumpSpeed_Attack(), false);
					}
					
					DestroySelf(true);
					
				}else if(playChr.isUp()){
					playChr.AttackUpHit();
					CreateCoinPro(this.gameObject);
				}else if(playChr.isFall() || (other.bounds.center.y >= collider.bounds.center.y)){
					playChr.Attack();
					DestroySelf();
					
				}else if(GamePlay.stage_buff.buff_barrier){
					OnBerrierBreak();
				}else{
					if(!gameCtrl.playFSM.in_personal_action){

						if(playChr != null && !gameCtrl.playFSM.in_personal_fadein){
							playChr.SetDamaged(true);

						}
					}else{
						DestroySelf();
					}
				}
			}else{
				
				// Other enemies are stomped only when the player is falling and the core's center
				// is at or above the enemy's; any other contact damages.
				if(gameCtrl.playFSM.attack_mode || gameCtrl.playFSM.super_mode || gameCtrl.playFSM.super_attack_mode ){
					
					DestroySelf(false);

				}else if(GamePlay.stage_buff.buff_barrier && !GamePlay.IsActionMask()){
					OnBerrierBreak();
				}else {
					
					if(playChr.isFall())
					{
						if(other.bounds.center.y >= collider.bounds.center.y)
						{
							playChr.Attack();
							CreateCoinPro(this.gameObject);
						}
						else
						{
							if(!gameCtrl.playFSM.super_mode && !gameCtrl.playFSM.in_personal_action){

								if(playChr != null && !gameCtrl.playFSM.in_personal_fadein){
									playChr.SetDamaged(true);
								}

							}
						}
					}
					else
					{
						if(!gameCtrl.playFSM.super_mode && !gameCtrl.playFSM.in_personal_action){

							if(playChr != null && !gameCtrl.playFSM.in_personal_fadein){
								playChr.SetDamaged(true);
							}

						}
					}
				}
			}
		}
	}

	public void RemoveAni(){
		tk2dSprite spr = GetComponent<tk2dSprite>();
		Destroy(ani);
		Destroy(spr);
	}
	
	/// <summary>
	/// The type becomes NONE first so stray triggers on this frame do nothing. The effect plays on
	/// this object when attacked and on the player otherwise. During a play_action, a bonus coin
	/// pattern replaces the coin chance.
	/// </summary>
	public void DestroySelf(bool by_attack = false){
		objType = StageObjectType.NONE;

		if (by_attack)
		{
			Effect.PlayEffect_Destroy2(gameObject);
		}
		else if (gameCtrl != null && gameCtrl.playFSM != null)
		{
			Effect.PlayEffect_Destroy(gameCtrl.playFSM.gameObject);
		}

		DestoryChildren();
		
		if(GlobalObjects.GameMain.playFSM.chrInfo.play_action){
			CreateBonusCoins((this.transform.position), true);
			GlobalObjects.GameMain.playFSM.GetComponent<ChrAction>().Cancel();
		}
		else if(by_attack) 
		{
			CreateCoinPro(this.gameObject);
		}
		GlobalObjects.GamePlayer.AddScore(0);
	}

	void DestoryChildren(){
		AutoDestroy(this);
	}

	/// <summary>
	/// Both added components start at once through their start flags.
	/// </summary>
	public void PlayGetItemEffect(){
		BlinkSprite blink = gameObject.AddComponent<BlinkSprite>();
		blink.start_alpha = 1.0f;
		blink.blink_delay = 0.01f;
		blink.start_blink = true;
		
		MoveUp moveUp = gameObject.AddComponent<MoveUp>();
		moveUp.distacne = 300;
		moveUp.movePerFrame = 10;
		moveUp.start = true;
	}
	
	/// <summary>
	/// Random.Range(0, 100) gives 0 to 99, so a burst_coin of 30 spawns a coin on 30 of 100 rolls.
	/// The spawned coin uses TrapCoinAI, and a losing roll simply removes this object.
	/// </summary>
	public void CreateCoinPro(GameObject go, bool destroyOnfinish = true, bool isAI = false){
		int ratio = UnityEngine.Random.Range(0, 100);
		
		int burstRatio = CharacterManager.S.dic[(int)GlobalObjects.GameMain.playerChar].burst_coin;

		Effect.PlayEffect_Destroy2(gameObject);

		if(ratio < burstRatio){
			CreateCoin(this.gameObject, true, true);
		}else{
			AutoDestroy(this);
		}
	}
	
	/// <summary>
	/// With isAI set, the coin's collider stays off until TrapCoinAI reaches its destination.
	/// </summary>
	public void CreateCoin(GameObject go, bool destroyOnfinish = true, bool isAI = false){

		if(stubborn){
			return;
		}

		GameObject go_coin =  GameObjPool.S.GetStageObj();
		
		go_coin.transform.parent			= go.transform.parent;
		go_coin.transform.position			= go.transform.position;
		go_coin.transform.localEulerAngles	= go.transform.localEulerAngles;
		
		go_coin.renderer.enabled	= true;
		go_coin.collider.enabled = !isAI;
		go_coin.tag					= "Item";
		
		tk2dSpriteAnimator coin_ani = go_coin.GetComponent<tk2dSpriteAnimator>();
		
		if(coin_ani != null && coin_ani.GetClipIdByName("coin_15") != -1){
			coin_ani.Play("coin_15");
		}else{
			Debug.LogError("not find tk2d library!");
		}
		
		StageObject so = go_coin.GetComponent<StageObject>();
		so.objType = StageObjectType.COIN15;
		so.point =	Stage.GetItemScoreBy(so.objType);
		
		if(destroyOnfinish){
			AutoDestroy(this);
		}


		if(isAI)
		{
			go_coin.AddComponent<TrapCoinAI>();
		}

	}
	
	
	/// <summary>
	/// Like CreateCoin, but the new item takes the pet's high-score type with its collider on, and
	/// this object is always removed.
	/// </summary>
	public void CreateHighScore(){
		
		GameObject go_coin =  GameObjPool.S.GetStageObj();
		
		go_coin.transform.parent			= this.transform.parent;
		go_coin.transform.position			= this.transform.position;
		go_coin.transform.localEulerAngles	= this.transform.localEulerAngles;
		
		go_coin.collider.enabled	= true;
		go_coin.renderer.enabled	= true;
		go_coin.tag					= "Item";
		
		tk2dSpriteAnimator coin_ani = go_coin.GetComponent<tk2dSpriteAnimator>();
		
		if(coin_ani != null){
			coin_ani.Play(AnimationID.GetScoreObjAniName(GlobalObjects.GameMain.petHighType));
		}
		
		StageObject so = go_coin.GetComponent<StageObject>();
		so.objType = GlobalObjects.GameMain.petHighType;
		so.point =	Stage.GetItemScoreBy(so.objType);
		
		AutoDestroy(this);
	}
	
	/// <summary>
	/// Retypes this object in place to the pet's high-score item; coins already turned into COIN15
	/// are left alone.
	/// </summary>
	public void ChangeHighScore(){

		if(objType == StageObjectType.COIN15){
			return;
		}

		objType = GlobalObjects.GameMain.petHighType;
		
		if(ani!= null){
			ani.Play(AnimationID.GetScoreObjAniName(objType));
		}
		
		point = Stage.GetItemScoreBy(objType);
	}
	
	
	
	/// <summary>
	/// Builds a temporary Bonus Coins parent at pos and reads every fourth cell of the chosen
	/// pattern in both dimensions. Each sampled cell becomes a pooled COIN15 worth 4, whatever its
	/// cell value.
	/// </summary>
	public void CreateBonusCoins(Vector3 pos, bool by_action = true){
		
		GameObject bonus_coins = new GameObject("Bonus Coins");
		bonus_coins.transform.position = pos;
		
		float span = 20;
		float height = 20;

		bonus_coins.AddComponent<AutoDestory>();
		
		int[,] coins_item = by_action ? GamePlay.bonus_coin_patterns.GetRandom() : GamePlay.bonus_coin_patterns.GetMinorBonus();

		int width = coins_item.GetLength(0);
		int height_p = coins_item.GetLength(1);
		
		for(int j = 0 ; j < width ; j += 4){
			
			for(int i = 0 ; i < height_p ; i += 4){
				
				StageObjectType coin_type = BonusCoinPattern.ConvertItemCode(coins_item[j, i]);
				
				GameObject coin = GameObjPool.S.GetStageObj();
				
				coin.name 					= "Coin";
				coin.tag 					= "Item";
				
				coin.renderer.enabled	= true;
				Collider coin_collider	= coin.collider;
								
				StageObject component = coin.GetComponent<StageObject>();
				component.objType = StageObjectType.COIN15;
				
				coin.GetComponent<tk2dSpriteAnimator>().enabled = true;
				coin_collider.enabled	= true;
				
				tk2dSpriteAnimator coin_ani = coin.GetComponent<tk2dSpriteAnimator>();
				coin_ani.Play("coin_5");
				
				component.point = 4;
				
				coin.transform.parent = bonus_coins.transform;
				
				TweenPosition tweenPos = coin.AddComponent<TweenPosition>();
				
				tweenPos.from		= new Vector3(0.0f, 0.0f, 0.0f);
				// For a pattern 8 cells in its first dimension, cell j=0, i=4 goes to (480, 290)
				// and cell j=4, i=0 goes to (400, 210).
				tweenPos.to			= new Vector3(400.0f + i * span, 150.0f + ((width - j - 1) * height), 0.0f);
				tweenPos.duration	= 0.2f;
				tweenPos.Play(true);
				
				// coin and coin_collider are declared inside the loop, so each delegate acts on
				// its own coin; with the magnet buff, the coin is pulled to the player.
				tweenPos.onFinished += delegate(UITweener tween) {
					coin_collider.enabled = true;
					if(GamePlay.stage_buff.buff_mag)
						GlobalObjects.GameMain.playFSM.centerG.AddTarget(coin, true, true);
				};
				
			}
		}
	}
	
}

/// <summary>
/// Start picks a target 1 to 99 units left of the camera's right edge, at a height of 600 to 649.
/// Update then closes 10% of the remaining gap each frame, so a gap of 100 shrinks by 10, then 9,
/// and so on. Once within 40 units on x, it enables the collider and bobs the coin.
/// </summary>
public class TrapCoinAI : MonoBehaviour{
	
	private Transform _cachedTransform;
	private Vector3 desPos;
	private bool isMove = false;
	
	private int mY = 2;
	private int mX = 5;
	
	public Transform cachedTransform {
		get {
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			
			return _cachedTransform;	
		}
	}
	
	public void Start()
	{
		desPos = new Vector3(GameCamera.S.right - UnityEngine.Random.Range(1, 100),600 + UnityEngine.Random.Range(0, 50), 0);
	}
	
	void Update()
	{
		if(cachedTransform.position.x >= desPos.x -40 && !isMove)
		{
			isMove = true;
			this.collider.enabled = true;
			// Random.Range with int arguments excludes the maximum, so mX becomes 4 or 5.
			mX += UnityEngine.Random.Range(-1, 1);
			
			// When a pet magnet applies, the coin is handed to the player's centerG and this
			// component removes itself.
			if(GameTools.IsPetMagnetic())
			{
				var g = GlobalObjects.GameMain.playFSM.centerG;
				g.AddTarget(this.gameObject, true, true);
				Destroy(this);
			}
		}
		
		if(!isMove)
		{
			cachedTransform.Translate((desPos - cachedTransform.position) * 0.1f);
		}
		
		if(isMove)
		{
			
			// mY flips between -2 and 2 at 50 units above and below the target height, making the
			// coin zigzag.
			if(cachedTransform.position.y >= desPos.y + 50)
			{
				mY = -2;
			}
			
			if(cachedTransform.position.y <= desPos.y - 50)
			{
				mY = 2;
			}
			cachedTransform.Translate(mX, mY, 0);
		}
	}
	
}

/// <summary>
/// Once the player's core reaches this object's x, scrolling and time stop and the tutorial
/// advances; the object then destroys itself so it fires once.
/// </summary>
public class TutorialPoint : MonoBehaviour{
	
	PlayCharacterFSM playChr;

	void Start()
	{
		this.playChr = GlobalObjects.GameMain.playFSM;

	}
	void Update()
	{
		if(TutorialTexts.Instance == null || playChr == null || playChr.chrCore == null){
			return;
		}
		
		if(playChr.chrCore.transform.position.x >= this.transform.position.x){
			GamePlay.StopScroll();
			GameApp.StopTime();
			
			TutorialTexts.Instance.GoNextStep();
			
			Destroy(this.gameObject);
		}
		
	}
}
