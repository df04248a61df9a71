/*
 * Runs one play session of the runner: it builds a team of up to three characters from
 * GameApp.player_deck, spawns the front one with a PlayCharacterFSM, loads pets, and the GameStart
 * coroutine waits through a start animation before landing the character on a Block collider and
 * setting it running. Reset and Recovery rebuild this state; SwitchNextCharacter and
 * SwitchCharacter replace the active character by destroying or retiring the old FSM before
 * spawning the next one. At game start and game end, owned items from UserData are checked through
 * JudgeInitItem to start action runs or open sprint panels, and each use removes one from the item
 * count. playChrObj, playFSM and playerChar are replaced together by CreatePlayerCharacter, and
 * enable_update_camera is turned off during spawns and start-up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameMainFSM : MonoBehaviour
{
	/// <summary>
	/// Default spawn height and depth; ResetChrPos adds 10 to the height and the one-argument
	/// SetPlayCharacter adds 500.
	/// </summary>
	public float base_y = 469;
	public float base_z = -15;

	/// <summary>
	/// Read from the camera on every access, so spawn positions follow GameCamera.S.initX at the
	/// time they are computed.
	/// </summary>
	public float player_front_x
	{
		get { return GameCamera.S.initX; }
	}

	public bool level_fever_end = false;
	public GameObject playChrObj;
	public GameObject playPetObj_Fly;
	public GameObject playPetObj_Run;
	public PlayCharacterFSM playFSM;
	public PlayerCharacter playerChar;

	public bool enable_update_camera = true;
	public bool tutorial_mode = true;
	public bool boss_tutorial_mode = true;

	/// <summary>
	/// Active team; GetFront is the character spawned at start, and a death calls Pop before
	/// switching.
	/// </summary>
	public PlayCharacterDeck play_deck = new PlayCharacterDeck();

	/// <summary>
	/// These pet values are recomputed by InitPet on every Reset, not on Recovery.
	/// </summary>
	public int petBonusScore;
	public int petSceneScore;
	public int petLetterCnt;
	public bool petChangeHighscore;
	public StageObjectType petHighType = StageObjectType.SCORE10_10;
	public bool petSaveChr;

    Transform mCamTrans;
    
    /// <summary>
    /// Raised by SwitchCharacter before the old FSM is torn down, so handlers still see the
    /// previous playFSM.
    /// </summary>
    public delegate void OnCharSwitch(PlayerCharacter chr, bool by_dead = false);
    
    public OnCharSwitch onCharSwitch;

    /// <summary>
    /// Set once the end-of-game 1000 action has run; OnGameEndUI then only offers the exchange
    /// panel.
    /// </summary>
    [HideInInspector]
    public bool hasUseSprint = false;

	[HideInInspector]
	public bool hasUseExchange = false;

	public ActionType actiontype = ActionType.ACTION_NONE;

	[HideInInspector]
	public bool ready = false;
	
	public bool isFeverMode()
	{
		return playFSM != null && playFSM.state == PlayCharacterFSM.PlayState.FeverRun;
	}
	
	/// <summary>
	/// BuriburiRun counts as an action run as well, so the end sprint started by OnGameEndSprint is
	/// reported here too.
	/// </summary>
	public bool isActionMask()
	{
		return playFSM != null && 
			(playFSM.state == PlayCharacterFSM.PlayState.ActionMaskRun ||
		   		playFSM.state == PlayCharacterFSM.PlayState.BuriburiRun);
	}

	void Start () 
    {
		Reset();
		Application.targetFrameRate = GameApp.targetFrame;
	}

	/// <summary>
	/// Looks up the main camera transform on first use and reuses it afterwards.
	/// </summary>
	Transform cachedCamTrans
	{
        get {
            if (mCamTrans == null)
            {
                mCamTrans = GlobalObjects.MainCamera.transform;
            }

            return mCamTrans;
        }
	}

	/// <summary>
	/// Acceleration is applied only while the character is on the ground, so speed does not grow in
	/// mid-air.
	/// </summary>
	public void UpdateRunSpeed()
	{
		if(playFSM.isLanding)
		{
			GamePlay.AddRunSpeed(GamePlay.RUN_ACCL);
		}
	}

	/// <summary>
	/// The quest panel is shown only for level play that is not entered through the gold entrance.
	/// </summary>
	void OnLevelMode()
	{
		if (GameApp.gameMode == GameMode.EndlessMode || GlobalFunctions.isGoldEntrance)
		{
			return;
		}
		PanelManager.S.Load(PanelID.GAME_QUEST, 1, false);
	}

	/// <summary>
	/// Full restart: coroutines are stopped first so an earlier GameStart cannot run on the
	/// destroyed character, then deck, pets and speed are rebuilt and a new GameStart begins.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		
		System.GC.Collect();

		Destroy(playChrObj);
		if(playChrObj != null)
		{
			Destroy(playChrObj);
		}
		playChrObj = null;

		InitGameMode();
		InitPlayerDeck(true);
		InitPet();
		GamePlay.SetNormalSpeedMode();
		GamePlay.Stop();
		Effect.ClearCache();
		GamePlay.Play();
		StartCoroutine(GameStart());
		enable_update_camera = true;
	}

	/// <summary>
	/// Resumes after a revival: the deck is rebuilt without the opening action rule, speed returns
	/// to LAST_SPEED, and the new character is landed on whatever Block it overlaps.
	/// </summary>
	public void Recovery()
	{
		System.GC.Collect();

		if(playChrObj != null)
		{
			Destroy(playChrObj);
			playChrObj = null;
		}
		
		InitPlayerDeck(false);
		GamePlay.SetNormalSpeedMode();
		GamePlay.run_speed = GamePlay.LAST_SPEED;
		GamePlay.Stop();
		Effect.ClearCache();
		GamePlay.Play();
		GameObject[] lands = GameObject.FindGameObjectsWithTag("Block");
		
		Collider ground = null;
		foreach(GameObject land in lands){
			if(land == null || land.collider == null || playChrObj == null || playChrObj.collider == null) {
				continue;	
			}
			if(land.collider.bounds.Intersects(playChrObj.collider.bounds)){
				ground = land.collider;
				break;
			}
		}
		// ground stays null when no Block overlaps, and SetPlayCharacter then skips landing.
		SetPlayCharacter(playChrObj.transform.position, ground);
		GlobalObjects.GameStage.ResetGround();
		GlobalObjects.GameStage.FillStageHoles();
		// Placed at the front spawn after landing; SetChrPos lifts it 10 more in space mode.
		SetChrPos(new Vector3( player_front_x, base_y, base_z));
		enable_update_camera = true;
	}

	/// <summary>
	/// On death with one or no characters left, a recovery panel opens instead of a switch and
	/// false is returned; otherwise Pop runs and the character returned by ChangeNext is switched
	/// in.
	/// </summary>
	public bool SwitchNextCharacter(bool by_dead = false)
	{
		if (by_dead)
		{
			if (play_deck.Count() <= 1)
			{
				MusicPlayer.enable_play = false;
				if(GameApp.gameMode == GameMode.EndlessMode)
				{
					GameObject recovery_obj = PanelManager.S.Load(PanelID.GAME_RECOVERY, 2, false);
					GameRecoveryUI recovery = recovery_obj.GetComponent<GameRecoveryUI>();
					if(recovery != null)
					{
						recovery.Refresh();
					}
					else {
						Debug.LogError("gamerecovery is false");
					}
				}
				else {
					// In level play the team recovery panel is not stacked over an already open
					// character recovery panel.
					if (PanelManager.S.IsOpenPanel(PanelID.GAME_CHRRECOVERY)) {
						return false;
					}
					GameObject recovery_obj = PanelManager.S.Load(PanelID.GAME_TEAMRECOVERY, 2, false);
					GameTeamRecoveryUI recovery = recovery_obj.GetComponent<GameTeamRecoveryUI>();
					if(recovery != null)
					{
						recovery.Refresh();
					}
				}
				return false;
			}

			play_deck.Pop();
		}

		return SwitchCharacter (play_deck.ChangeNext().chr, by_dead);
	}

	/// <summary>
	/// Returns false without switching when the character is not in the current deck.
	/// </summary>
	public bool SwitchChar(PlayerCharacter playerChar)
	{
		foreach (var item in play_deck.deck)
		{
			if(item.chr == playerChar)
			{
				return SwitchCharacter(playerChar, false);
			}
		}

		return false;
	}
	
	/// <summary>
	/// Always returns true; the switch itself cannot be refused here.
	/// </summary>
	public bool SwitchCharacter(PlayerCharacter chr, bool by_dead = false)
	{
        if (onCharSwitch != null)
        {
            onCharSwitch(chr, by_dead);
        }

        OnSwitchCharacter(chr, by_dead);
        
		return true;
	}

	/// <summary>
	/// Keeps the old position, removes the old character (fade, absorb effect and Retire on a
	/// voluntary switch, Destroy on death), clears buffs, then spawns the new one in FadeIN with
	/// the camera frozen.
	/// </summary>
	void OnSwitchCharacter(PlayerCharacter chr, bool by_dead =false)
	{
		Vector3 pos;
		
		pos = new Vector3(player_front_x, base_y, base_z);
		
		if(playFSM != null)
		{
			pos = playFSM.transform.position;
		}
		else
		{
			Debug.LogError("fsm is null");	
		}
		
		if(!by_dead){
			playFSM.GetComponent<tk2dSprite>().color = new Color(1,1,1,0);
			Effect.ShowAbsorbEffect(playFSM.transform);
		}
		
		GamePlay.stage_buff.ClearAllBuffs();
		if (!by_dead) 
		{
			playFSM.Retire();
			// A voluntary switch also opens the action panel for the incoming character.
			GameObject action_ui = PanelManager.S.Load(PanelID.GAME_ACTION, 20, false);
			action_ui.GetComponent<GameActionUI>().Refresh(chr);
		}
		else if (playFSM != null)
		{
			Destroy(playFSM.gameObject);
		}
		GlobalObjects.GameStage.ResetGround();
		GlobalObjects.GameStage.FillStageHoles();
		
		// This replaces playChrObj and playFSM, so the old object must be handled above first.
		CreatePlayerCharacter(chr, false);
		SetPlayCharacter(null);
		// Overrides the Run or InAir state that SetPlayCharacter just set.
		playFSM.state = PlayCharacterFSM.PlayState.FadeIN;
		enable_update_camera = false;
		
		// A dead switch, or one where the old character was at or below Stage.limit_min_y,
		// respawns at the default point instead of where the old one was.
		if (by_dead || pos.y <= Stage.limit_min_y) 
		{			
			ResetChrPos();
		}
		else 
		{
			SetChrPos(pos);
		}
	}

	/// <summary>
	/// Endless mode always uses SetStartSpeed(true); a Difficult level passes whether its level
	/// type is 4; other levels keep the current speed.
	/// </summary>
	void InitGameMode()
	{
		if(GameApp.gameMode == GameMode.EndlessMode)
		{
			GamePlay.SetStartSpeed(true);
		}
		else if(GameApp.levelMode == LevelMode.Difficult)
		{
			GamePlay.SetStartSpeed(LevelManager.S.dic[GameApp.levelId].type == 4);
		}
	}

	/// <summary>
	/// Pushes the first three non-NONE entries in order, e.g. [A, NONE, B, C, D] gives A, B, C,
	/// then spawns the front character if the deck is not empty.
	/// </summary>
	public void InitPlayerDeck( bool openning )
	{
		play_deck.Clear();

		int count = 0;
		
		for (int i = 0; i < GameApp.player_deck.Count; i++)
		{
			if(count >= 3)
			{
				break;	
			}
			
			PlayDeckData item = GameApp.player_deck[i];
			
			if(item.chr == PlayerCharacter.NONE)
			{
				continue;	
			}
			
			play_deck.Push(item.chr, item.equiped_action_no);
			count ++;
		}

		count = play_deck.Count();
		if(count > 0)
		{
			CreatePlayerCharacter(play_deck.GetFront().chr, openning);
		}
	}

	/// <summary>
	/// A pet id of 0 leaves that slot empty; other ids are loaded by LoadPetAsset.
	/// </summary>
	void InitPet()
	{
		UserData JC = UserData.Instance;
		
		//fly
		if( JC.exData2.petIdFly != 0 )
		{
			playPetObj_Fly = LoadPetAsset(JC.exData2.petIdFly);
			playPetObj_Fly.tag = "Pet";
			playPetObj_Fly.renderer.enabled = true;
		}
		
		//run
		if(JC.exData2.petIdRun != 0)
		{
			playPetObj_Run = LoadPetAsset(JC.exData2.petIdRun);
			playPetObj_Run.tag = "Pet";
			playPetObj_Run.renderer.enabled = true;
		}
		
		// Pet bonuses are read once here; petSaveChr starts false on every Reset.
		petBonusScore = GameTools.GetPetsAdd(3);
		petSceneScore = GameTools.GetPetsAdd(4);
		petLetterCnt = GameTools.MiniPetCnt();
		petChangeHighscore = GameTools.IsPetHighScore();
		petHighType = GameTools.GetPetHighType();
		petSaveChr = false;
	}
	
	public void ShowPet(bool isShow)
	{
		//pet
		if( playPetObj_Fly != null )
		{
			playPetObj_Fly.renderer.enabled = isShow;
		}

		if( playPetObj_Run != null )
		{
			playPetObj_Run.renderer.enabled = isShow;
		}
	}

	/// <summary>
	/// Spawns the character, adds ChrAnimation, a hidden copy of the EFFECT_ANI object and a new
	/// FSM, enables physics and control, then sets the action type from the deck entry.
	/// </summary>
	public GameObject CreatePlayerCharacter(PlayerCharacter chr, bool openning)
	{
		this.playerChar = chr;

		GameObject fx = GameObject.Find("EFFECT_ANI");
		
		string objName,player_name;
		CharacterModel chrModel = GlobalFunctions.GetCharInfo(chr);
		objName = chrModel.original;
		player_name = chrModel.player_name;
		
		playChrObj = LoadChrAsset(chr);
		playChrObj.name = player_name;
		playChrObj.GetComponent<MeshRenderer>().enabled = true;
		tk2dSpriteAnimator ani = playChrObj.GetComponent<tk2dSpriteAnimator>();
		ani.enabled = true;
		
		playChrObj.AddComponent<ChrAnimation>();
		
		// fx comes from GameObject.Find, so the EFFECT_ANI object must exist in the scene.
		GameObject copyFx = Instantiate(fx) as GameObject;
		copyFx.transform.parent = playChrObj.transform;
		copyFx.transform.localPosition = new Vector3(0,0,0);
		copyFx.GetComponent<Effect>().Hide();
		
		playFSM = playChrObj.AddComponent<PlayCharacterFSM>();
		playFSM.Init();
		playFSM.MakeShadow(playChrObj);
		
		InitPositions();
		
		playChrObj.GetComponent<ChrInfo>().control_lock = false;
		playChrObj.rigidbody.isKinematic = false;
		
		for (int i = 0; i < GameApp.player_deck.Count; i++){
			PlayDeckData item = GameApp.player_deck[i];
			if (item.chr == chr) {
				ChrAction chr_act = playChrObj.GetComponent<ChrAction>();
				// Action type is the equipped slot plus one, e.g. slot 0 gives 1; Masao is always
				// 1, and Himawari gets 1 at the opening and 2 otherwise.
				chr_act.action_type = item.equiped_action_no + 1;
				if(chr == PlayerCharacter.CHR_Masao)
				{
					chr_act.action_type = 1;	
				}
				else if(chr == PlayerCharacter.CHR_Himawari)
				{
					if (openning)
					{
						chr_act.action_type = 1;
					}
					else {
						chr_act.action_type = 2;
					}
				}
				break;
			}
		}
		
		return playChrObj;
	}
	
	void InitPositions()
	{
		playChrObj.transform.position = new Vector3( player_front_x, base_y, base_z);
	}
	
	/// <summary>
	/// Tags the object as Player and lands it only when a collider is given, overlaps it, and
	/// landing is not ignored; gravity and core are then added and the state is set to InAir in
	/// space mode, Run otherwise.
	/// </summary>
	public void SetPlayCharacter(Vector3 position, Collider land =null, bool ignoreLanding = false)
	{		
		playChrObj.tag = "Player";

		if(!ignoreLanding)
		{
			if( land != null ){
				if(land.bounds.Intersects(playChrObj.collider.bounds)){
					playFSM.Landing(land);
				}
			}
		}
		
		playFSM.MakeGravity();
		playFSM.MakeCore();
		playFSM.state = GamePlay.space_mode ? PlayCharacterFSM.PlayState.InAir : PlayCharacterFSM.PlayState.Run;

		// GameStart passes space_mode here, so in space the JumpDown animation follows 0.2 seconds
		// later.
		if(ignoreLanding)
		{
			StartCoroutine(ChangeAni());
		}
	}
	
	public void ResetChrPos()
	{
		SetChrPos(new Vector3(player_front_x, base_y + 10f, base_z));
	}

	/// <summary>
	/// In space mode the height is raised by 10, e.g. ResetChrPos gives 469 + 10 + 10 = 489;
	/// init_pos keeps the front x with the final y and z.
	/// </summary>
	void SetChrPos(Vector3 position)
	{
        int offset = GamePlay.space_mode ? 10 : 0; //太空坠落高度重设
        position.y += offset;
		
        playChrObj.transform.position = position;
        playFSM.init_pos = new Vector3(player_front_x, position.y, position.z);
	}
	
	IEnumerator ChangeAni()
	{
        yield return new WaitForSeconds (0.2f);
        playFSM.GetComponent<ChrAnimation>().ChangeAni("JumpDown");
	}
	
	/// <summary>
	/// Forwards only the collider; the position built here is the default point raised by 500.
	/// </summary>
	public void SetPlayCharacter(Collider land =null)
	{
		SetPlayCharacter(new Vector3(player_front_x, base_y + 500, base_z),land);
	}
	
	public void ActiveFeverMode()
	{
		playFSM.state = PlayCharacterFSM.PlayState.FeverRun;
		
		FeverFireAnimation.S.fireSprite.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Returns to Run when landed and to InAir otherwise.
	/// </summary>
	public void DeactiveFeverMode()
	{
		FeverFireAnimation.S.fireSprite.gameObject.SetActive(false);
		
		if(playFSM.isLanding){
			playFSM.state = PlayCharacterFSM.PlayState.Run;
		}
		else{
			playFSM.state = PlayCharacterFSM.PlayState.InAir;	
		}
	}

	/// <summary>
	/// Time is resumed before the scene load, so a paused game does not carry into the menu.
	/// </summary>
	public void GotoMainMenu()
	{
		GlobalFunctions.Log("Goto MainMenu");
		GameApp.ResumeTime();
		GameApp.LoadScene_MainMenu();
	}

	void OnEndTutorial(WWW www)
	{
		GameApp.LoadScene_MainMenu();
	}
	
	/// <summary>
	/// Himawari is instantiated from AssetsManager type 1; other characters come from Items/CHR/
	/// using the model's original name.
	/// </summary>
	GameObject LoadChrAsset(PlayerCharacter chr)
	{
		CharacterModel chrModel = GlobalFunctions.GetCharInfo(chr);
		string objName = chrModel.original;
		if(chr == PlayerCharacter.CHR_Himawari)
		{
			if(GlobalFunctions.GetObj( AssetsManager.S.SearchType( 1 ) ) == null )
			{
				Debug.LogError( "hima assets is null!" );
			}
			
			return Instantiate ( GlobalFunctions.GetObj( AssetsManager.S.SearchType( 1 ) ) ) as GameObject;	
		}
		
		UnityEngine.Object obj = Resources.Load ( "Items/CHR/" + objName );
		if (obj == null) {
			Debug.LogError ("chr prefab is not exist! " + objName);
		}
		GameObject retObj = Instantiate (obj) as GameObject;
		obj = null;
		return retObj;
	}
	
	GameObject LoadPetAsset(int petId)
	{
		// Pet assets are looked up by pet id plus 1000.
		return Instantiate ( GlobalFunctions.GetObj( AssetsManager.S.SearchType( petId + 1000 ) ) ) as GameObject;	
	}
	
	/// <summary>
	/// This loader and the three below follow one pattern: load from a Resources subfolder, log
	/// when the asset is missing, and instantiate it.
	/// </summary>
	public GameObject LoadTrapAsset(string name)
	{
        UnityEngine.Object obj = Resources.Load("Items/TRAPS/" + name);
		if(obj == null)
		{
			Debug.LogError("TRAP ASSET OBJ IS NULL, NAME: " + name);
		}
		GameObject retObj = Instantiate(obj) as GameObject;
		obj = null;
		return retObj;
	}
	
	public GameObject LoadStreetBossAsset(string name)
	{
        UnityEngine.Object obj = Resources.Load("Items/BOSS/STREET/" + name);
		if(obj == null)
		{
			Debug.LogError("street boss asset is null, name: " + name);
		}
		GameObject retObj = Instantiate(obj) as GameObject;
		obj = null;
		return retObj;
	}
	
	public GameObject LoadSpaceBossAsset(string name)
	{
        UnityEngine.Object obj = Resources.Load("Items/BOSS/SPACE/" + name);
		if(obj == null)
		{
			Debug.LogError("BOSS ASSET OBJ IS NULL, NAME: " + name);
		}
		GameObject retObj = Instantiate(obj) as GameObject;
		obj = null;
		return retObj;
	}
	
	public GameObject LoadSceneAsset(string name)
	{
        UnityEngine.Object obj = Resources.Load("Items/SCENE/" + name);
		if(obj == null)
		{
			Debug.LogError("SCENE ASSET OBJ US NULL, NAME: " + name);
		}
		GameObject retObj = Instantiate(obj) as GameObject;
		obj = null;
		return retObj;
	}
	
	//显示OVER后UI
	public bool OnGameEndUI()
	{
		if (play_deck.Count() > 1)
		{
			return false;
		}
		
		if (LevelManager.S.dic[GameApp.levelId].type == 2 && GameApp.gameMode == GameMode.EndlessMode)
		{
			return false;
		}

		Dictionary<int, PlayerItem> items = UserData.Instance.playerItems;
		
		if(hasUseSprint)
		{
			if(items.ContainsKey(511) && !hasUseExchange)
			{
				GameObject sprint_obj = PanelManager.S.Load(PanelID.GAME_SPRINT, 1, false);
				GameSprintUI sprint = sprint_obj.GetComponent<GameSprintUI>();
				if(sprint == null) {
					Debug.LogError("GameSprintUI is null!");
				}
				sprint.Refresh(SprintUIState.EXCHANGE, ActionType.ACTION_END_300);
				return true;
			}
			return false;
		}
		if(JudgeInitItem(StageObjectType.ITEM_END_ACTION_1000))
		{
			actiontype = ActionType.ACTION_END_1000;
			GamePlay.StartScroll();
			OnGameEndSprint();
			hasUseSprint = true;

			// One item is used: the count drops, and the entry is removed at the last one, so no
			// zero-count entries are left.
			int count = items[510].count;
			if(count > 1)
			{
				items[510].count -- ;
			}
			else 
			{
				items.Remove(510);
			}
			UserData.Instance.RefreshItem();

			return true;
		}
		else if(JudgeInitItem(StageObjectType.ITEM_END_ACTION_300))
		{
			// The character is moved to a fixed position before the sprint panel opens.
			SetChrPos(new Vector3(-60, -1469, -15));
			GameObject sprint_obj = PanelManager.S.Load(PanelID.GAME_SPRINT, 1, false);
			GameSprintUI sprint = sprint_obj.GetComponent<GameSprintUI>();
			if(sprint == null) {
				Debug.LogError("GameSprintUI is null!");
			}

			// Owning item 511 as well turns the panel into the DOUBLE variant.
			bool think_pop = items.ContainsKey(511);
			if (think_pop)
			{
				sprint.Refresh(SprintUIState.DOUBLE, ActionType.ACTION_END_300);
			}
			else {
				sprint.Refresh(SprintUIState.SINGLE, ActionType.ACTION_END_300);
			}
			
			return true;
		}
		else if(JudgeInitItem(StageObjectType.ITEM_END_EXCHANGE) && !hasUseExchange)
		{
			GameObject sprint_obj = PanelManager.S.Load(PanelID.GAME_SPRINT, 1, false);
			GameSprintUI sprint = sprint_obj.GetComponent<GameSprintUI>();
			if(sprint == null) {
				Debug.LogError("GameSprintUI is null!");
			}
			sprint.Refresh(SprintUIState.EXCHANGE, ActionType.ACTION_END_300);
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// Switches in the team exp character as a death switch, so there is no retire effect and the
	/// position is reset. It then sets the run or fall animation, restores LAST_SPEED and uses one
	/// item 511 if owned.
	/// </summary>
	public void OnGameRelay()
	{
		GlobalObjects.GameMain.hasUseExchange = true;
		GlobalObjects.GameMain.SwitchCharacter(GlobalFunctions.GetTeamExpChr(), true);
		
		tk2dSpriteAnimator fromAni = GlobalObjects.GameMain.playFSM.GetComponent<tk2dSpriteAnimator>();
		if(GamePlay.space_mode)
		{
			fromAni.Play("JumpDown");
		}
		else {
			fromAni.Play("Run");
		}
		GamePlay.SetNormalSpeedMode();

		GamePlay.run_speed = GamePlay.LAST_SPEED;
			
		Dictionary<int, PlayerItem> items = UserData.Instance.playerItems;
		if(items.ContainsKey(511))
		{
			int count = items[511].count;
			if(count > 1)
			{
				items[511].count -- ;
			}
			else 
			{
				items.Remove(511);
			}
			UserData.Instance.RefreshItem();
		}
	}

	public void OnGameEndSprint()
	{
		SetChrPos(new Vector3(GameCamera.S.initX, 469f, -15f));
		playFSM.state = PlayCharacterFSM.PlayState.BuriburiRun;
	}

	public void OnGameStartSprint()
	{
		SetChrPos(new Vector3(GameCamera.S.initX, 469f, -15f));
		playFSM.state = PlayCharacterFSM.PlayState.ActionMaskRun;
	}

	void OnGameStarting(){
		InitGame();
	}

	/// <summary>
	/// GamePlay.Init must run before the scene change and quest panel are handled.
	/// </summary>
	void InitGame()
	{
		GamePlay.Init();
		OnLevelMode();
		GlobalObjects.GameMain.playFSM.ChangeScene();
	}
	
	/// <summary>
	/// Start-up sequence: the camera is frozen and the first frame of Start is shown, then time
	/// resumes and the game inits. Each frame waits, skipping paused frames. On ground levels,
	/// after 1.0 second of unpaused time, the Start animation plays and its completion releases the
	/// run. Space levels release at once. The character is then landed and set running.
	/// </summary>
	IEnumerator GameStart()
	{
		bool go = false;
		float timeDelta = 0;
		
		enable_update_camera = false;
		
		yield return new WaitForEndOfFrame();
		
		tk2dSpriteAnimator ani = playChrObj.GetComponent<tk2dSpriteAnimator>();
			
		ani.Play("Start");
		// Play then Stop leaves the character on the Start pose until the countdown ends.
		ani.Stop();
		
		GameApp.ResumeTime();
		OnGameStarting();
        
        while(true)
        {
            yield return null;

			if(GameApp.isPaused())
			{
				continue;
			}

			if(!ready){
				if(!GamePlay.space_mode)
				{
					timeDelta+=Time.deltaTime;
					if(timeDelta >= 1.0f)
					{
						ready = true;
						ChrInfo chrInfo = playChrObj.GetComponent<ChrInfo>();
						ChrSoundManager.S.Play(chrInfo.chr_code, ChrSndType.SND_START);
						ani.AnimationCompleted += (a, c) => {
							// The handler clears itself so later animations do not set go again.
							ani.AnimationCompleted = null;
							go = true;
							enable_update_camera = true;
							Effect.PlaySound("SND_START2");
						};
						ani.Play("Start");
					}
				}
				else {
					go = true;
					ready = true;
					enable_update_camera = true;
				}
			}

			if(go)
			{
			    if(playChrObj != null)
                {
					RunningRecorder rec = GlobalObjects.GameManager.GetComponent<RunningRecorder>();
					rec.StartRecord();

					// Recording and startup speed begin only once the character is released.
					GamePlay.run_speed = GamePlay.SPEED_STARTUP;
					
					GameObject[] lands = GameObject.FindGameObjectsWithTag("Block");
					
					Collider ground = null;
					
					OnGameStarted();
					
					foreach (GameObject land in lands)
					{
						// The first Block overlapping the character becomes its ground.
						if (land.collider.bounds.Intersects(playChrObj.collider.bounds))
						{
							ground = land.collider;
							break;
						}
					}
				
					SetPlayCharacter(playChrObj.transform.position, ground, GamePlay.space_mode);
					
					enable_update_camera = true;

					playFSM.state = GamePlay.space_mode ? PlayCharacterFSM.PlayState.InAir : PlayCharacterFSM.PlayState.Run;
					if(GamePlay.space_mode)
					{
						ani.Play("JumpDown");
					}
					else {
						ani.Play("Run");
					}
					
					// Leaving the loop ends the coroutine.
					break;
	            }
			}

        }
	}

	void OnGameStarted(){
		InitGameItem();
		InitBoss();
		
		// Jumping was blocked from Awake until this point.
		GamePlay.interupt_jump = false;
	}

	void InitBoss()
	{
		if(GameApp.gameMode == GameMode.EndlessMode)
		{
			return ;
		}

		LevelModel model = null;
		model = LevelManager.S.dic[ GameApp.levelId ];
		// A street boss appears only in level play on type-2 levels whose levelId / 100 is at most
		// 1, e.g. 105 qualifies and 205 does not.
		if(model != null && model.type == 2 && GameApp.levelId / 100 <= 1)
		{
			GameObject boss = BossManager.S.LoadStreetBossAsset();
			StreetBossAI bfsm = boss.GetComponent<StreetBossAI>();
			if(bfsm != null)
			{
				bfsm.FadeIn();
			}
		}
	}

	/// <summary>
	/// False in the space tutorial. Otherwise the item must be owned and its place must match the
	/// mode: 0 or 2 in endless, 1, 2 or 3 in levels, so place 2 works in both.
	/// </summary>
	bool JudgeInitItem( StageObjectType obj)
	{
		if(GameApp.comeSpaceTutor || GlobalObjects.GameStage.mLevel.Equals("tutospacemap"))
		{
			return false;
		}

		Dictionary<int, PlayerItem> items = UserData.Instance.playerItems;
		bool contains = items.ContainsKey((int)obj);
		int place = ItemManager.S.dic[(int)obj].place;

		if(contains)
		{
			if(GameApp.gameMode == GameMode.EndlessMode)
			{
				return place == 0 || place == 2;
			}
			else{
				return place == 1 || place == 2 || place == 3;
			}
		}

		return false;
	}

	/// <summary>
	/// The barrier is used first. For Bochan the return also skips all start items below. Then at
	/// most one start bonus applies, in priority order: 2000, 1000, 500, the 300 panel, Himawari's
	/// action, then a pet boost.
	/// </summary>
	void InitGameItem()
	{
		//如果是复活游戏则不初始化游戏道具
		if(GameApp.gameMode == GameMode.EndlessMode && LevelManager.S.dic[GameApp.levelId].type == 2)
		{
			return ;
		}
		
		Dictionary<int, PlayerItem> items = UserData.Instance.playerItems;
		if(JudgeInitItem(StageObjectType.ITEM_BARRIER))
    	{
			if(GlobalObjects.GameMain.playerChar == PlayerCharacter.CHR_Bochan)
			{
				return ;
			}

    		GamePlay.stage_buff.buff_barrier = true;
    		
    		int count = items[503].count;
			if(count > 1)
			{
				items[503].count -- ;
			}
			else 
			{
				items.Remove(503);
			}
			UserData.Instance.RefreshItem();
		}
		
		if(JudgeInitItem(StageObjectType.ITEM_START_ACTION_2000))
		{
			actiontype = ActionType.ACTION_START_2000;
			
			int count = items[516].count;
			if(count > 1)
			{
				items[516].count -- ;
			}
			else 
			{
				items.Remove(516);
			}
			UserData.Instance.RefreshItem();
			
			StartCoroutine( ChangeActionRun() );
		}
		else if(JudgeInitItem(StageObjectType.ITEM_START_ACTION_1000))
		{
			actiontype = ActionType.ACTION_START_1000;
			
			int count = items[508].count;
			if(count > 1)
			{
				items[508].count -- ;
			}
			else 
			{
				items.Remove(508);
			}
			UserData.Instance.RefreshItem();
			
			StartCoroutine( ChangeActionRun() );
		}
		else if(JudgeInitItem(StageObjectType.ITEM_START_ACTION_500))
		{
			actiontype = ActionType.ACTION_START_500;
			
			int count = items[515].count;
			if(count > 1)
			{
				items[515].count -- ;
			}
			else 
			{
				items.Remove(515);
			}
			UserData.Instance.RefreshItem();
			
			StartCoroutine( ChangeActionRun() );
		}
		else if(JudgeInitItem(StageObjectType.ITEM_START_ACTION_300))
		{
			// The 300 start action only opens the panel here; no item count is changed.
			GameObject sprint_obj = PanelManager.S.Load(PanelID.GAME_SPRINT, 1, false);
			GameSprintUI sprint = sprint_obj.GetComponent<GameSprintUI>();
			
			if(sprint != null)
			{
				sprint.Refresh(SprintUIState.SINGLE, ActionType.ACTION_START_300);
			}
		}
		else if(GlobalObjects.GameMain.playerChar == PlayerCharacter.CHR_Himawari 
		   && !GamePlay.space_mode && GameApp.gameMode != GameMode.EndlessMode)
		{
			GlobalObjects.GameMain.playFSM.PushActionButton();	
		}
		else if(GameTools.IsPetBoost() && GameApp.gameMode == GameMode.EndlessMode && !GamePlay.space_mode)
		{
			actiontype = GameTools.GetPetActionType();
			StartCoroutine( ChangeActionRun() );
		}
	}

	public void OnSelAction(ActionType _type)
	{
		actiontype = _type;
		// The chosen type is stored now, and ChangeState runs at the end of the frame.
		StartCoroutine( ChangeState() );
	}
	
	IEnumerator ChangeState()
	{
		yield return new WaitForEndOfFrame();
		
		CharacterData cd = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
	}
	
	//切换动作的演出表示
	IEnumerator ChangeActionRun()
	{
		// Waiting for the end of the frame lets the start-up state set in the same frame be
		// replaced by the action run.
		yield return new WaitForEndOfFrame();
		
		CharacterData cd = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
		playFSM.state = PlayCharacterFSM.PlayState.ActionMaskRun;
	}
	
	void Awake () 
	{
		// Jumping stays blocked until OnGameStarted clears it.
		GamePlay.interupt_jump = true;

		UserData JC = UserData.Instance;
		tutorial_mode = (JC.baseData.tutorialProgress < 1) && !GameApp.isBase;
		boss_tutorial_mode = (JC.baseData.bossTutorialProgress < 1) && GameApp.comeSpaceTutor;

		// The space-tutorial flag is consumed once, and boss tutorial progress is saved as done.
		if(GameApp.comeSpaceTutor)
		{
			GameApp.comeSpaceTutor = false;
			JC.baseData.bossTutorialProgress = 1;
			JC.RefreshBase();
		}
	}
}
