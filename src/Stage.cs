/*
 * Builds an endless side-scrolling stage from JSON map data. Each StageMap holds StageBlock
 * columns, and each column becomes one land cell plus stage objects placed on a finer sub-grid.
 * Awake loads the map data and Start calls InitStage, which clears the scene and lays out the
 * opening maps. Update then adds one column at a time whenever the last land cell scrolls left of
 * the camera's right edge. When the current part runs out, AddBlock asks SelectStageLevel for the
 * next map key. Stage switches set changing_stage while they clear and rebuild, which pauses
 * column updates and object creation.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class Stage : MonoBehaviour
{
	/// <summary>
	/// Horizontal step between columns. CreateColumn advances runtime_base_x by this after each
	/// column, and GetCellUnitWidth divides it by obj_count_in_cell_width.
	/// </summary>
	public float cell_width = 79.7f;
	public float cell_height = 79.7f;
	/// <summary>
	/// GROUND_UP cells are lowered by eight times this value, and PORTAL_HOLE cells sit one of
	/// these below base_y.
	/// </summary>
	public float ground_cell_height = 40;
	/// <summary>
	/// Sprite scale for land cells. NONE and PORTAL_HOLE cells instead get a transform scale of
	/// four times cell_scale_x, which is 80 with the default.
	/// </summary>
	public float cell_scale_x = 20;
	public float cell_scale_y = 20;
	/// <summary>
	/// Vertical origin of row 0. Stage part parents are placed at this y, and both land rows and
	/// object rows are measured up from it.
	/// </summary>
	public float base_y = 450;
	/// <summary>
	/// Depth origin. Ground and NONE cells use base_z + 3 - row, so with the default a row 2 cell
	/// sits at z 11.
	/// </summary>
	private float base_z = 10;
	/// <summary>
	/// Start x for the first column: 100 units right of the camera's left edge, or -150 when no
	/// GameCamera exists yet.
	/// </summary>
	public float base_x
	{
		get
		{
			if( GameCamera.S == null)
			{
				return -150;
			}
			else
			{
				return GameCamera.S.left + 100;
			}
		}
	}

	/// <summary>
	/// Object sub-cells per land cell in each direction. With 79.7 and 4, one sub-cell unit is
	/// 19.925.
	/// </summary>
	public int obj_count_in_cell_width = 4;
	public int obj_count_in_cell_height = 4;

	/// <summary>
	/// Added to every object's y by GetCellUnitPos. Land cells do not use it.
	/// </summary>
	[SerializeField]
	public float obj_y_offset;
	/// <summary>
	/// X cursor for the next column. CreateColumn places the land cell here and only advances it
	/// after the column's objects are placed, because GetCellUnitPos positions objects relative to
	/// the current value.
	/// </summary>
	public float runtime_base_x;

	/// <summary>
	/// Reads GameCamera.S with no null check, so it needs the camera singleton to exist.
	/// </summary>
	public static float limit_min_x
	{
		get { return GameCamera.S.left; } 
	}
	public static float limit_min_y = 230;
	
	private int enemy_Color_Idx = 0;
	private int enemy_Color_Idx2 = 0;
	private int enemy_Color_Idx3 = 0;
	
	//level manage variable
	List<StageMap> map;				//current stage map array
	StageMapInfo mapInfo;			//stage map information(ex: the count of the stage maps for each group and loop)
	
	Collider lastBlock;
	/// <summary>
	/// StageMap feeding AddBlock. Columns are popped from its front until its Count falls below
	/// one, and then a newly selected map replaces it.
	/// </summary>
	private StageMap lastPart;
	
	/// <summary>
	/// Parent objects of the created parts, oldest first. AddBlock destroys from the front to keep
	/// at most three, and Update stops before UpdateStage while this list is empty.
	/// </summary>
	List<GameObject> stagePartsObjs;
	
	/// <summary>
	/// Most recent land cell created. UpdateStage compares its x with the camera's right edge, and
	/// CreateStagePart continues from its x. ClearStage sets it to null.
	/// </summary>
	private GameObject last_land;
	
	Dictionary<string, object> mapJson;	//loaded json data from the resource dir
	/// <summary>
	/// True while a stage switch or teardown is in progress. Update skips UpdateStage and
	/// CreateStageObject returns early while it is set.
	/// </summary>
	private bool changing_stage = false;

	//list of magnetic target type
	List<StageObjectType> magnatic_tar_types;
	
	//list of target top grounds
	List<GameObject> top_grounds;
	//list of bridge objects
	//for fill the hole
	public List<BridgeObject> bridges;	
	// for calculation of jump point
	public List<int> petJumps;
	//list of fever space middle bg
	List<GameObject> middle_bg_list;
	
	//letter bonus
	public Dictionary<StageObjectType, bool> bonus_letter_status;
	
	/// <summary>
	/// Looks up one map by key in mapJson and stores that key in mLevel before the lookup. A
	/// missing key is logged, then the dictionary indexer throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, object> getMap(string level)
	{
		mLevel = level;
		if(mapJson.ContainsKey(level) == false)
		{
			Debug.LogError("level: " + level);
		}
		return mapJson[level] as Dictionary<string, object>;
	}

	void OnGUI()
	{
	}
	
	/// <summary>
	/// Sets the same defaults as the field initializers and creates every collection, so they exist
	/// before Awake and OnDestroy use them. Each of the nine letter types starts as not collected
	/// (false). CreateColumn only substitutes letters whose flag is still false.
	/// </summary>
	public Stage()
	{
		middle_bg_list = new List<GameObject>(2);
		cell_width = 79.7f;
		cell_height = 79.7f;
		ground_cell_height = 40;
		cell_scale_x = 20;
		cell_scale_y = 20;
		base_y = 450;
		base_z = 10;
		obj_count_in_cell_width = 4;
		obj_count_in_cell_height = 4;
		mapInfo = new StageMapInfo();
		magnatic_tar_types = new List<StageObjectType>();
		top_grounds = new List<GameObject>();
		bridges = new List<BridgeObject>();
		petJumps = new List<int>();
		Dictionary<StageObjectType, bool> tmp = new Dictionary<StageObjectType, bool>();
		tmp.Add(StageObjectType.LETTERB, false);
		tmp.Add(StageObjectType.LETTERO, false);
		tmp.Add(StageObjectType.LETTERN, false);
		tmp.Add(StageObjectType.LETTERU, false);
		tmp.Add(StageObjectType.LETTERS, false);
		tmp.Add(StageObjectType.LETTERT, false);
		tmp.Add(StageObjectType.LETTERI, false);
		tmp.Add(StageObjectType.LETTERM, false);
		tmp.Add(StageObjectType.LETTERE, false);
		bonus_letter_status = tmp;

		// stage_group_cnt of -1 makes the first SelectStageByGroup call return the start map and
		// set up group 0.
		last_selected_map_idx = -1;
		mLevel = "plain";
		stage_group_cnt = -1;
	}
	
	/// <summary>
	/// Reads map_info into mapInfo, then parses the map JSON. A non-empty AssetsManager.S.map
	/// string replaces the bundled map text. The map_info resource must exist, because its text is
	/// read without a check.
	/// </summary>
	void loadMapFromFile()
	{
		TextAsset ta = Resources.Load("MapData/map_info", typeof(TextAsset)) as TextAsset;
		mapInfo.Load(ta.text);
		
		ta = Resources.Load("MapData/map", typeof(TextAsset)) as TextAsset;
		if(string.IsNullOrEmpty(AssetsManager.S.map))
			mapJson = Json.Deserialize(ta.text) as Dictionary<string, object>;
		else
			mapJson = Json.Deserialize(AssetsManager.S.map) as Dictionary<string, object>;
	}

	/// <summary>
	/// Awake loads the data and creates the lists before Start builds anything. The background
	/// position captured here is what ClearStage restores when no camera exists.
	/// </summary>
	void Awake()
	{
		loadMapFromFile();

		this.map = new List<StageMap>();	//current map list
		stagePartsObjs = new List<GameObject>();	// all stage objects

		init_bg_pos = GlobalObjects.Background.transform.position;
	}

	/// <summary>
	/// gui_ctrl is fetched after InitStage. The InitStage path only calls addMap with fixed keys,
	/// so it never reaches SelectStageByGroup, which uses gui_ctrl.
	/// </summary>
	void Start()
	{
		this.InitStage();

		gui_ctrl = GlobalObjects.GameManager.GetComponent<GUI_Controller>();
	}

	/// <summary>
	/// Resets the magnet timer and colour counters, clears the scene, and builds the opening maps.
	/// LoadMap already lays the maps out and empties the map list, so the CreateStage that follows
	/// only resets the background.
	/// </summary>
	public void InitStage()
	{
		magnetic_time_sec = 0f;
		enemy_Color_Idx = 0;
		enemy_Color_Idx2 = 0;
		enemy_Color_Idx3 = 0;

		// Clearing first removes the old blocks and items and returns runtime_base_x to base_x, so
		// the new columns start at the camera-relative origin.
		this.ClearStage();

		LoadMap();
		CreateStage();

		SetupMiddleBG();
		
		//setup stage gravity
		GamePlay.SetGlobalGravity(GamePlay.skin.GetGravityPreset());
	}

	/// <summary>
	/// Setting changing_stage first stops Update and CreateStageObject from adding objects while
	/// the scene is torn down.
	/// </summary>
	void OnDestroy()
	{
		this.changing_stage = true;
		top_grounds.Clear();
		bridges.Clear();
		petJumps.Clear();
		this.ClearStage();
	}

	/// <summary>
	/// Puts the background 390 units left of the camera's left edge, or at its Awake position when
	/// there is no camera. It then destroys every Middle-tagged object except the template, every
	/// Item and every Block. Finally it resets the column cursor and empties map and top_grounds.
	/// </summary>
	void ClearStage()
	{
		if(GlobalObjects.Background != null)
		{
			if( GameCamera.S == null)
				GlobalObjects.Background.transform.position = init_bg_pos;
			else
				GlobalObjects.Background.transform.position = new Vector3(GameCamera.S.left - 390f, init_bg_pos.y, init_bg_pos.z);
		}
		middle_bg_list.Clear();

		// The template middle background is kept because SetupMiddleBG repositions and reuses it
		// after each clear.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Middle");
		GameObject org_middle = GlobalObjects.ORG_BG_Middle;
		for(int i=0; i<objs.Length; i++)
		{
			if(objs[i] != org_middle)
				Destroy(objs[i]);
		}

		objs = GameObject.FindGameObjectsWithTag("Item");
		for(int i=0; i<objs.Length; i++)
		{
			Destroy(objs[i]);
		}
		
		this.last_land = null;
		
		this.runtime_base_x = this.base_x;
		objs = GameObject.FindGameObjectsWithTag("Block");
		for(int i=0; i<objs.Length; i++)
		{
			Destroy(objs[i]);
		}
		
		// map is only created in Awake, so it may still be null here.
		if(map!=null) map.Clear();

		top_grounds.Clear();
	}

	/// <summary>
	/// Every branch loads the "plain" map: once in tutorial mode, twice otherwise. CreateStage lays
	/// these maps out at once, and map is then cleared so later CreateStage calls only build maps
	/// added after this point.
	/// </summary>
	void LoadMap()
	{
		if(GlobalObjects.GameMain.tutorial_mode)
		{
			addMap("plain");
		}
		else if(GameApp.gameMode == GameMode.LevelModel)
		{
			addMap("plain");
			addMap("plain");
		}
		else
		{
			addMap("plain");
			addMap("plain");
		}

		CreateStage();
		map.Clear();
	}
	
	/// <summary>
	/// Parses one map entry into a new StageMap. With addToMap false the map is only returned,
	/// which lets AddBlock feed it in column by column instead of building it all at once.
	/// </summary>
	private StageMap addMap(string level, string type = null, bool addToMap = true) {
		Dictionary<string, object> levelData = this.getMap(level);
		var stageMap = new StageMap();
		stageMap.Load( levelData, true);
		if( addToMap == true)
			map.Add(stageMap);
		return stageMap;
	}

	/// <summary>
	/// Creates one flag per map in the group, all false. A map's flag becomes true once it has been
	/// picked.
	/// </summary>
	private void ResetIdxsByGroup(int count)
	{
		this.stage_idx_list = new bool[count];
	}

	/// <summary>
	/// Picks an unused map from the current group. The scan starts at a random index and wraps
	/// around. When more than act_part_cnts[group] maps are already used, it moves on to the next
	/// group. Example: with 5 maps and a part count of 2, the first three calls pick maps, and on
	/// the fourth call the used count reaches 3, which is more than 2, so the group advances. Group
	/// -1 yields "start". When the groups are exhausted, the walk switches to the loop lists.
	/// </summary>
	private string SelectStageByGroup(int group_no, bool isGroupChanged = false)
	{
		/* group_no == -1 : start group*/
		if( group_no < 0)
		{
			// The start map sets up group 0's flags directly, without the group-change speed-up.
			this.stage_group_cnt = 0;
			this.ResetIdxsByGroup(mapInfo.groups[0]);
			return "start";
		}

		/* if group_no value is big than max, and loop is ready */
		if( loop_state == false && group_no >= mapInfo.groups.Count )
		{
			// The recursive call below runs with loop_state already true, so it resets the flags
			// from loops[0] and gives the loop speed-up instead of the group one.
			Debug.LogError("set loop state true");
			loop_state = true;
			loop_changed = true;
			stage_group_cnt = group_no = 0;
			return SelectStageByGroup( stage_group_cnt, true);
		}

		// Any group number at or beyond loops.Count wraps back to group 0, whichever list is
		// currently active.
		if( loop_changed == false && group_no >= mapInfo.loops.Count)
			loop_changed = true;

		/* if group count is greater than loop count */
		if( group_no >= mapInfo.loops.Count)
		{
			stage_group_cnt = group_no = 0;
			return SelectStageByGroup( stage_group_cnt, true);
		}

		List<int> act_datas = loop_state ? mapInfo.loops : mapInfo.groups;
		List<int> act_part_cnts = loop_state ? mapInfo.loops_part_cnt : mapInfo.groups_part_cnt;
		
		/* if group is changed... Must reset stage index list and change game speed */
		if(isGroupChanged)
		{
			// Flags are rebuilt for the new group's map count before any pick. Only outside the
			// loop phase does a group change also show the speed-up message and add an eighth of
			// SPEED_ACCL_LOOP.
			this.ResetIdxsByGroup( act_datas[group_no] );

			if( loop_state == false)
			{
				gui_ctrl.ShowSpeedUpMessage();
				GamePlay.AddRunSpeedInLoop( GamePlay.SPEED_ACCL_LOOP * 0.125f);
			}
		}

		int start_idx = 0; //for map level
		int group_count = act_datas[group_no];
		
		int rand_idx = UnityEngine.Random.Range(start_idx, group_count);
		
		bool success = false;
		int select_cnt = 0;
		for( int i = 0; i < group_count; i++)
		{
			// The modulo wraps the scan. Example: with 5 maps and rand_idx 3, the indices checked
			// are 3, 4, 0, 1, 2.
			int tmp_idx = (rand_idx + i) % group_count;
			/* check selected stage */
			if( this.stage_idx_list[tmp_idx] == true)
			{
				select_cnt++;
				// The scan does not stop after the first success, so select_cnt counts every used
				// map met anywhere in the scan.
				if( select_cnt > act_part_cnts[group_no])
				{
					stage_group_cnt++;
					return SelectStageByGroup( stage_group_cnt, true);
				}
				continue;
			}
			/* if it is not selected yet, save idx at now */
			else
			{
				if(success == false)
				{
					rand_idx = tmp_idx;
					this.stage_idx_list[tmp_idx] = true;
					success = true;
				}
			}
		}
		
		// All maps in the group are already used, so selection moves to the next group.
		if(success == false)
		{
			stage_group_cnt++;
			return SelectStageByGroup( stage_group_cnt,true);
		}

		if(loop_state == true)
		{
			// In the loop phase, the first pick after a wrap adds a sixteenth of SPEED_ACCL_LOOP.
			if( loop_changed )
			{
				gui_ctrl.ShowSpeedUpMessage();
				GamePlay.AddRunSpeedInLoop( GamePlay.SPEED_ACCL_LOOP * 0.0625f);
			}
		}

		loop_changed = false;
		// Map indices in the keys are one-based, so flag index 0 becomes map 01.
		return MakeMapID(this.stage_group_cnt, rand_idx+1);
	}

	/// <summary>
	/// Chooses the next map key in priority order: tutorial, boss tutorial, fever, level mode,
	/// space mode, and finally the group walk.
	/// </summary>
	string SelectStageLevel()
	{
		if(GlobalObjects.GameMain.tutorial_mode)
		{
			return "tutomap";
		}

		if(GlobalObjects.GameMain.boss_tutorial_mode)
		{
			return "tutospacemap";
		}

		if(GlobalObjects.GameMain.isFeverMode())
		{
			// Random.Range with int bounds excludes the upper bound, so this yields fever01 up to
			// fever0 followed by fever_map_cnt.
			return "fever0"+(UnityEngine.Random.Range(0,mapInfo.fever_map_cnt)+1);
		}

		
		if(GameApp.gameMode == GameMode.LevelModel)
		{
			if(GlobalObjects.GameMain.level_fever_end)
				return "terminal";

			LevelModel lev = LevelManager.S.dic[GameApp.levelId];

			// Level type 4 appends "0" and a random number from 1 to 5 to the group id, for
			// example group id plus "03".
			if(lev.type == 4)
				return lev.groupid+"0"+UnityEngine.Random.Range(1,6);
			else
				return lev.groupid;
		}

		if(GamePlay.space_mode)
		{
			if(GamePlay.boss_mode)
			{
				return "space-boss";
			}//space-boss

			// Once space_map_cnt space maps have been served, the counter resets and the space_end
			// map is returned.
			if(stage_space_cnt >= mapInfo.space_map_cnt)
			{
				stage_space_cnt = 0;
				return "space_end";
			}			

			stage_space_cnt++;
			// The upper bound is exclusive, so this is 1 to 3, giving space01 to space03. The
			// two-digit branch only applies to numbers of 10 or more.
			int space_name = UnityEngine.Random.Range(1, 4);
			string stage_name = "space0"+ space_name;
			if(space_name >= 10) stage_name = "space"+ space_name;

			return stage_name;
		}

		return this.SelectStageByGroup(this.stage_group_cnt, false);

	}

	/// <summary>
	/// Pads to two digits: 3 becomes "group03".
	/// </summary>
	private string MakeMapGroupID(int group_no){
		return string.Format("group{0:D2}",group_no );
	}
	/// <summary>
	/// Builds keys such as (1, 7) → "group01-07". Group 2 with an index above 20 uses the other
	/// prefix literal below, so those JSON keys must match that spelling.
	/// </summary>
	private string MakeMapID(int group_no, int index)
	{
		if(group_no == 2 && index > 20)
		{
			return string.Format("gropu{0:D2}-{1:D2}",group_no, index);
		}
		else
		{
			return string.Format("group{0:D2}-{1:D2}",group_no,index);
		}
	}

	public StageMap AddStage(bool addToMap = true)
	{
		string level_name					= SelectStageLevel();
		string level_type					= GlobalObjects.GameMain.isFeverMode()? "fever":"normal";

		return addMap( level_name, level_type, addToMap);
	}

	
	/// <summary>
	/// The magnet countdown only runs while the game is not paused. Once the remaining time drops
	/// below zero, the field is switched off.
	/// </summary>
	void Update()
	{
		if(GameApp.isPaused()) return;

		if(this.isMagneticEnable())
		{
			magnetic_time_sec -= Time.deltaTime;
			if(magnetic_time_sec < 0f)
				DeactiveMagneticField();
		}

		if(this.stagePartsObjs.Count <= 0){
			return;
		}

		if( this.isStageChanging() == false)
			this.UpdateStage();
	}
	
	/// <summary>
	/// Adds at most one column per frame. The cursor is recomputed from the last land cell's
	/// current x plus cell_width, so each new column continues directly after the previous one.
	/// </summary>
	private void UpdateStage()
	{
		//Check the need of the stage creation
		if(this.last_land!=null)
		{
			if(this.last_land.transform.position.x<GameCamera.S.right)
			{
				this.runtime_base_x = this.last_land.transform.position.x+this.cell_width;
				AddBlock();
				
			}			
		}
	}


	/// <summary>
	/// Resets the template middle background and places it at the skin's y and 390 units left of
	/// the camera's left edge, the same offset ClearStage uses for the main background.
	/// </summary>
	void SetupMiddleBG()
	{
		GameObject middle = GlobalObjects.ORG_BG_Middle;
		Vector3 backPos 	= GamePlay.skin.GetPos_SkinMiddleBG();
		StageMiddleBG mid	= middle.GetComponent<StageMiddleBG>();

		Vector3 pos 		= middle.transform.position;
		pos.y 				= backPos.y;
		pos.x 				= GameCamera.S.left - 390f;

		mid.Reset( true);
		middle.transform.position =  pos;
	}

	/// <summary>
	/// Counts only direct children, by enumerating the Transform.
	/// </summary>
	int GetCountOfChildren(Transform parent)
	{
		int cnt = 0;
		foreach(Transform child in parent)
		{
			cnt++;
		}
		return cnt;
	}


	/// <summary>
	/// Fade callback that runs once ChangeStage's fade-out ends, because ChangeStage registers this
	/// object as the receiver. It stops the player's gravity and scrolling, clears the scene, picks
	/// the next skin, and rebuilds. It then starts the fade-in and resumes scrolling. Gravity is
	/// restored later, in OnFadeInComplete.
	/// </summary>
	public void OnFadeOutComplete()
	{
		PlayCharacterFSM playFSM = GlobalObjects.GameMain.playFSM;
		
		//inactive super mode... 

		playFSM.SetUseGravity( false);

		if( GlobalObjects.GameMain.isFeverMode())
		{
			GlobalObjects.FadeMiddle.SetAlpha( 0.7f);
			GlobalObjects.FadeMiddle.Show(false);
		}

		this.changing_stage = true;

		GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
		GamePlay.StopScroll();

		this.ClearStage();

		StageSkin skin;
		
		// In fever the skin advances through GamePlay. After a space jump skin 3 is used.
		// Otherwise a random skin is chosen and moved to its next stage.
		if( GlobalObjects.GameMain.isFeverMode())
		{
			GamePlay.ChangeNextStageSkin();
			this.addMap("plain", "normal");
		}
		else
		{
			if( space_jump)
			{
				skin = StageSkinManager.GetSkin(3);
			}
			else
			{
				skin = StageSkinManager.SelectRandomSkin();
				skin.SelectNextStage();
			}
			
			GlobalFunctions.Log("skin: " + skin.id);
			GamePlay.ChangeStageSkin(skin,true);
			
			if( space_jump)
				this.addMap("plain", "normal");
			else			
				this.addMap("plain", "normal");
		}
		this.SetupMiddleBG();

		// Leftover columns from the previous map are cleared, so the next AddBlock call selects a
		// fresh map for the new skin.
		if(lastPart != null)
			lastPart.Clear();
		CreateStage();

		if( GlobalObjects.GameMain.isFeverMode())
		{
			GlobalObjects.FadeStage.FadeIn(0.4f, 0f, 0f, 1f, true);
		}
		else
		{
			// A space jump passes 2 instead of 0 as the third FadeIn argument, and fever fades use
			// 0.4 rather than 1.2.
			GlobalObjects.FadeStage.FadeIn(1.2f, 0f, space_jump ? 2f : 0f, 1f, true);
		}

		this.changing_stage = false;

		GamePlay.StartScroll();
	}

	/// <summary>
	/// Restores gravity from the new skin's preset and removes the fade receiver, so later fades do
	/// not call back into this stage.
	/// </summary>
	public void OnFadeInComplete()
	{
		jump_downStage = false;

		GamePlay.SetGlobalGravity( GamePlay.skin.GetGravityPreset());
		GlobalObjects.GameMain.playFSM.SetUseGravity( true);
		GlobalObjects.FadeStage.SetEventReceiver( null);

	}
	
	/// <summary>
	/// Clears the part that feeds AddBlock. Once its Count is below one, AddBlock asks
	/// SelectStageLevel for a new map, which in fever mode is a fever map.
	/// </summary>
	public void ActiveFeverStage()
	{
		if(lastPart != null)
			lastPart.Clear();
	}
	
	/// <summary>
	/// Unlike ActiveFeverStage, this requires lastPart to be set.
	/// </summary>
	public void DeactiveFeverStage()
	{
		lastPart.Clear();
	}
	/// <summary>
	/// Remaining magnet time in seconds. Any value above zero means the field is active.
	/// </summary>
	private float magnetic_time_sec = 0;
	
	public bool isMagneticEnable()
	{
		return this.magnetic_time_sec>0;
	}
	/// <summary>
	/// Adds every Item-tagged coin, score, letter or chip object, except types that CheckNotDestroy
	/// protects, to the player's center gravity. Objects created while the timer is positive join
	/// later in CreateStageObject. With the default of zero seconds the targets are still added,
	/// but isMagneticEnable stays false, so Update never ends the field.
	/// </summary>
	public void ActiveMagneticField(float seconds=0)
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Item");
		Gravity gravity = GlobalObjects.GameMain.playFSM.centerG;
		
		for(int i=0; i<gos.Length; i++)
		{
			StageObject go = gos[i].GetComponent<StageObject>();
			if(go == null || gravity == null) continue;

			if(GamePlay.isCoinItem(go.objType) || GamePlay.isScoreItem(go.objType) || GamePlay.isLetterItem(go.objType) || GamePlay.isChipItem(go.objType))
			{
				if(GamePlay.CheckNotDestroy(go.objType)) continue;
				if(gos[i].name.Equals("SKYBLOCK"))
					Debug.LogError("BOX MAG" + GamePlay.CheckNotDestroy(go.objType));
				gravity.AddTarget(gos[i], true, true);
			}			
		}
		
		this.magnetic_time_sec = seconds;
	}
	
	public void DeactiveMagneticField(bool force_all = false)
	{
		// While the action mask is active, the field is renewed for one second instead of ending.
		if(GamePlay.IsActionMask())
		{
			ActiveMagneticField(1f);
			return;
		}

		this.magnetic_time_sec = 0f;
		
		Gravity gravity = GlobalObjects.GameMain.playFSM.centerG;
		// force_all drops every target. Otherwise only targets whose StageObject type fails
		// isMagnaticTarget are removed, and entries without an object or without a StageObject are
		// left alone.
		if(force_all)
		{
			gravity.ClearAllTargets();
		}
		else
		{
			List<Gravity.Target> myTargets = gravity.GetTargets();
			for(int i=0;i<myTargets.Count; i++)
			{
				Gravity.Target target = myTargets[i];
				if (target == null || target.GetObject() == null)
					continue;

				StageObject ele = target.GetObject().GetComponent<StageObject>();
				if(ele != null && isMagnaticTarget(ele.objType) == false)
				{
					gravity.RemoveTarget(target);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Only runs when the pet high-score flag is set. Traps and enemies spawn a high-score item
	/// unless protected, and destroyable items are changed into one.
	/// </summary>
	public void ChangeObjsToCoinByPets(){
		
		if( !GlobalObjects.GameMain.petChangeHighscore)	return;
		
		StageObject[] datas	= GameObject.FindObjectsOfType<StageObject>();
		
		for(int i=0;i<datas.Length;i++)
		{
			if(GamePlay.isTrap(datas[i].objType) || GamePlay.isEnemy(datas[i].objType))
			{
				if( GamePlay.CheckNotDestroy(datas[i].objType)) continue;
				
				datas[i].CreateHighScore();
				
			}else if(GamePlay.isDestroyableItem(datas[i].objType))
			{
				datas[i].ChangeHighScore();
			}
			
		}
	}
	
	/// <summary>
	/// Turns every unprotected trap, enemy and non-coin destroyable item into a coin, then removes
	/// every Missile-tagged object directly with Destroy.
	/// </summary>
	public void ChangeObjsToCoin()
	{
		StageObject[] datas	= GameObject.FindObjectsOfType<StageObject>();
		
		for(int i=0;i<datas.Length;i++){
			if( GamePlay.isTrap(datas[i].objType) || GamePlay.isEnemy(datas[i].objType) || (GamePlay.isDestroyableItem(datas[i].objType) && !GamePlay.isCoinItem(datas[i].objType)))
			{
				if( GamePlay.CheckNotDestroy(datas[i].objType)) continue;
				datas[i].ChangeCoin();
			}
		}
		
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Missile");
		foreach(GameObject go in gos)
		{
			Destroy(go);
		}
	}
	
	public void ChangeObjsToCoinByCenter( float percent)
	{
		Vector3 center = GlobalObjects.GameMain.playFSM.transform.position;
		StageObject[] datas	= GameObject.FindObjectsOfType<StageObject>();
		
		for(int i=0;i<datas.Length;i++){
			if( GamePlay.isTrap(datas[i].objType) 
			   || GamePlay.isEnemy(datas[i].objType) 
			   || (GamePlay.isDestroyableItem(datas[i].objType) && !GamePlay.isCoinItem(datas[i].objType)))
			{
				if( GamePlay.CheckNotDestroy(datas[i].objType)) continue;
				
				// The Vector2 cast ignores z, so the distance is measured in x and y only.
				// Example: with percent 0.5 the radius is 425 units.
				if( ((Vector2)(center - datas[i].transform.position)).magnitude < 850*percent)
					datas[i].ChangeCoin();
			}
		}
		
	}
	
	/// <summary>
	/// Compares only the signed x offset from the player, so everything behind the player also
	/// converts. Example: with distance 500, objects up to 500 units ahead and all objects behind
	/// are changed. Unlike the other overloads, this one also converts coin items.
	/// </summary>
	public void ChangeObjsToCoin( float distance)
	{
		StageObject[] datas	= GameObject.FindObjectsOfType<StageObject>();
		
		for(int i=0;i<datas.Length;i++){
			if( GamePlay.isTrap(datas[i].objType) || GamePlay.isEnemy(datas[i].objType) || GamePlay.isDestroyableItem(datas[i].objType))
			{
				if( GamePlay.CheckNotDestroy(datas[i].objType)) continue;
				if( (datas[i].transform.position.x - GlobalObjects.GameMain.playFSM.transform.position.x ) < distance)
					datas[i].ChangeCoin();
			}
		}
	}
	
	/// <summary>
	/// SCORE10_6 is never pulled by the magnet. Every other type is pulled exactly when it is
	/// destroyable.
	/// </summary>
	bool isMagnaticTarget(StageObjectType itemType)
	{
		if(itemType == StageObjectType.SCORE10_6)
			return false;

		return GamePlay.isDestroyableItem(itemType);
	}
	
	public void ResetGround()
	{
		Ground[] objs = GameObject.FindObjectsOfType<Ground>();
		for(int i=0; i<objs.Length; i++)
		{
			objs[i].Reset();
		}
	}
	
	/// <summary>
	/// Enemies and traps are either removed without reward or replaced by a coin. Missiles are then
	/// destroyed with their effect shown.
	/// </summary>
	public void DestroyAllTraps(bool isChangeToCoin = false)
	{
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Item");
		for(int i=0; i<traps.Length; i++){
			StageObject item = traps[i].GetComponent<StageObject>();
			if(item != null)
			{	
				if(GamePlay.isEnemy(item.objType) || GamePlay.isTrap(item.objType))
				{
					if(isChangeToCoin == false)
					{
						item.DestroySelf(false);
					}
					else
					{
						item.CreateCoin(item.gameObject, true, false);
					}
				}
			}
		}
		this.DestroyAllMissiles();
	}
	
	public void DestroyAllTrapByPets(){
		
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Item");
		for(int i=0; i<traps.Length; i++){
			StageObject item = traps[i].GetComponent<StageObject>();
			if(item != null)
			{	
				if(GamePlay.isEnemy(item.objType)||GamePlay.isTrap(item.objType)){

					if(!GlobalObjects.GameMain.petChangeHighscore){
						item.CreateCoin(item.gameObject, true, false);
					}
					else
					{
						// The item is marked stubborn before CreateHighScore is called on it.
						item.stubborn = true;
						item.CreateHighScore();
					}
				}
			}
		}
		
	}
	
	public void DestroyAllMissiles(bool show_effect = true)
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Missile");
		for(int i=0; i<gos.Length; i++)
		{
			Destroyable d = gos[i].GetComponent<Destroyable>();
			if(d != null)
				d.DestroySelf( false, show_effect);
		}
	}
	
	/// <summary>
	/// Returns the first enemy or trap, in FindGameObjectsWithTag order, whose transformed x lies
	/// between p.x and p.x + distance. Both points are passed through the item's own
	/// TransformPoint. Returns null when nothing matches.
	/// </summary>
	public GameObject FindTraps(Vector3 center, float distance)
	{
		GameObject[] traps = GameObject.FindGameObjectsWithTag("Item");
		for(int i=0; i<traps.Length; i++)
		{
			StageObject item = traps[i].GetComponent<StageObject>();
			if(item == null)
				continue;
			
			if(GamePlay.isEnemy(item.objType) || GamePlay.isTrap(item.objType))
			{
				
				Vector3 p = item.transform.TransformPoint(center);
				Vector3 p2 = item.transform.TransformPoint(item.transform.position);
				if(p.x <= p2.x && p2.x <= p.x + distance)
				{
					return item.gameObject;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Appends a ground only once. PushFrontToTopGround inserts at the front instead, so list order
	/// depends on which method was used.
	/// </summary>
	public void AddTopGround( GameObject o)
	{
		if(this.top_grounds.Contains(o) == false)
		{
			top_grounds.Add(o);
		}
	}

	public void PushFrontToTopGround( GameObject o)
	{
		if(this.top_grounds.Contains(o) == false)
		{
			top_grounds.Insert(0, o);
		}
	}
	
	
	/// <summary>
	/// Returns the live list, so callers see later additions and clears.
	/// </summary>
	public List<GameObject> GetTopGrounds()
	{
		return this.top_grounds;
	}
	
	public void AddBridgeObj( BridgeObject b)
	{
		if(this.bridges.Contains(b) == false)
		{
			bridges.Add(b);
		}
	}

	public void PushFrontBridge( BridgeObject b)
	{
		if(this.bridges.Contains(b) == false)
		{
			bridges.Insert(0,b);
		}
	}

	
	/// <summary>
	/// Removal happens when the count exceeds 20, before the add, so the list holds at most 21
	/// entries. Example: 21 entries → remove oldest → 20 → add → 21. Each x is truncated to an int.
	/// </summary>
	public void AddJumpPoint( float x)
	{
		if(petJumps.Count > 20) petJumps.RemoveAt(0);
		petJumps.Add((int)x);//add as int
	}

	/// <summary>
	/// Shows every BridgeObject on Block-tagged objects, which fills the gaps made by AIR and
	/// BRIDGE cells.
	/// </summary>
	public void FillStageHoles()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Block");
		for(int i=0; i<gos.Length; i++)
		{
			BridgeObject bridge = gos[i].GetComponent<BridgeObject>();
			if( bridge != null)
			{
				bridge.Show();
			}

		}
	}

	public bool isStageChanging(){
		return changing_stage;
	}

	/// <summary>
	/// Switches to the space skin (3) immediately, with no fade. It sets space_mode before clearing
	/// and rebuilds with changing_stage held true.
	/// </summary>
	public void ChangeToSpaceStage()
	{
		last_selected_map_idx 	= -1;
		space_jump 				= true;
		jump_downStage 			= false;
		this.changing_stage		= true;
		GamePlay.space_mode 	= true;
		ClearStage();

		StageSkin skin			= StageSkinManager.GetSkin( 3);
		
		GamePlay.ChangeStageSkin(skin,true);
		this.addMap("plain", "normal");
		this.SetupMiddleBG();
		if(lastPart != null)
			lastPart.Clear();
		CreateStage();

		GamePlay.SetGlobalGravity( GamePlay.skin.GetGravityPreset());

		this.changing_stage = false;
	}

	/// <summary>
	/// Same rebuild as the space switch, but with skin 2 advanced to its next stage, and
	/// jump_downStage set.
	/// </summary>
	public void ChangeToJungleStage()
	{
		last_selected_map_idx 	= -1;
		space_jump 				= false;

		this.changing_stage		= true;
		jump_downStage 			= true;
		
		ClearStage();
		
		StageSkin skin			= StageSkinManager.GetSkin( 2);
		skin.SelectNextStage();
		
		GamePlay.ChangeStageSkin(skin,true);

		this.addMap("plain", "normal");
		this.SetupMiddleBG();
		if(lastPart != null)
			lastPart.Clear();
		CreateStage();
		
		GamePlay.SetGlobalGravity( GamePlay.skin.GetGravityPreset());
		
		this.changing_stage = false;
	}

	/// <summary>
	/// Matches ChangeToJungleStage except that jump_downStage is cleared.
	/// </summary>
	public void ChangeToStandardStage()
	{
		last_selected_map_idx 	= -1;
		space_jump 				= false;

		this.changing_stage		= true;
		jump_downStage 			= false;
		
		ClearStage();
		
		StageSkin skin			= StageSkinManager.GetSkin( 2);
		skin.SelectNextStage();
		
		GamePlay.ChangeStageSkin(skin,true);

		this.addMap("plain", "normal");
		this.SetupMiddleBG();
		if(lastPart != null)
			lastPart.Clear();
		CreateStage();
		
		GamePlay.SetGlobalGravity( GamePlay.skin.GetGravityPreset());
		
		this.changing_stage = false;
	}

	/// <summary>
	/// Only starts the fade-out. The actual rebuild happens in OnFadeOutComplete, which reads the
	/// space_jump value stored here.
	/// </summary>
	public void ChangeStage( bool to_space = false)
	{
		last_selected_map_idx = -1;
		space_jump = to_space;

		if(GlobalObjects.GameMain.isFeverMode())
		{
			GlobalObjects.GameMain.playFSM.SetFever();
		}
		
		GlobalObjects.FadeStage.SetEventReceiver( this.gameObject);
		GlobalObjects.FadeStage.FadeOut(0.6f, 1f, true, 0f, 0f);
	}
	
	/// <summary>
	/// Launches the player upward with a jump before the fade begins.
	/// </summary>
	public void ChangeRandomStage()
	{
		GlobalObjects.GameMain.playFSM.Jump(1200f,false);
		ChangeStage();
	}
	
	//Add One Part
	private
	void AddBlock()
	{
		// When the current part is used up, a new map is selected but not laid out. An empty
		// StagePart parent is created for it, and old parents are trimmed. Example: with 4 parents
		// the oldest is destroyed, leaving 3 including the new one.
		if(lastPart == null || lastPart.Count() < 1)
		{
			this.lastPart = AddStage( false);
			this.lastStagePartObj = CreateStagePart(this.lastPart, false);

			while(this.stagePartsObjs.Count > 3)
			{
				Destroy(this.stagePartsObjs[0]);
				this.stagePartsObjs.RemoveAt(0);
			}
		}

		// Exactly one column is built per call, under the parent of the current part.
		StageBlock t = this.lastPart.PopFront();
		this.CreateColumn(t, this.lastStagePartObj);
	}
	
	/// <summary>
	/// Lays out every map still in map, in order. After LoadMap has emptied the list, only maps
	/// added since then are built.
	/// </summary>
	public void CreateStage()
	{
		CreateBackground();
		
		for(int i=0; i<this.map.Count; i++)
		{
			CreateStagePart(map[i]);
		}
		
	}

	/// <summary>
	/// Keeps the background's x, takes its y from the skin, and sets the camera clear colour to the
	/// skin's colour.
	/// </summary>
	private void CreateBackground()
	{

		GameObject back = GlobalObjects.Background;

		StageMiddleBG mid	= back.GetComponent<StageMiddleBG>();
		mid.Reset(false);

		Vector3 backPos 	= GamePlay.skin.GetPos_BG();

		back.transform.position	= new Vector3( back.transform.position.x, backPos.y, back.transform.position.z);

		UnityEngine.Camera.main.backgroundColor = GamePlay.skin.GetCamaraSolidColor();
	}
	
	/// <summary>
	/// Creates a StagePart parent holding copies of the map's group table, registers it, and
	/// positions it. With createCols set it pops columns and builds them. Columns beyond the
	/// fifteenth are not built and stay queued in the map.
	/// </summary>
	public GameObject CreateStagePart(StageMap part, bool createCols = true)
	{		
		StageBlock col = null;
		GameObject stagePartObj = new GameObject("StagePart");
		
		StagePart stage = stagePartObj.AddComponent<StagePart>();
		stage.item_groups 	= new Dictionary<int, int>(part.stageLevel.groups);
        stage.item_bonus_groups = new Dictionary<int, int>(part.stageLevel.groups); 
		this.stagePartsObjs.Add(stagePartObj);
		
		// A following part starts one cell right of the last land cell, minus GamePlay.run_speed.
		// The first part starts at base_x.
		if(this.last_land != null)
			this.runtime_base_x = this.last_land.transform.position.x + this.cell_width - (GamePlay.run_speed );
		else
			this.runtime_base_x = this.base_x;

		stagePartObj.transform.position = new Vector3(this.runtime_base_x, this.base_y, 1);
		
		int test_cnt = 0;
		if(createCols)
		{
			do
			{
				col = part.PopFront();
				test_cnt++;
				// A null pop ends the loop through the while condition. Only non-null pops can
				// reach the limit of 15.
				if(col == null){
					
				} else{
					this.CreateColumn(col, stagePartObj);
					
					if(test_cnt >= 15)
					{
						break;
					}
				}
			}while(col!=null);
		}
		
		return stagePartObj;
	}
	
	public Transform GetLastStagePartTrans()
	{
		if(this.stagePartsObjs != null && this.stagePartsObjs.Count > 0)
		{
			int c = this.stagePartsObjs.Count;
			return this.stagePartsObjs[c-1].transform;
		}
		else
			return null;
	}
	
	/// <summary>
	/// Builds one column: a land cell at the cursor, then the column's objects, then advances the
	/// cursor by cell_width. Land image indices are 1, 2 and 3 for GROUND_L, T and R, 4 for
	/// GROUND_UP and GROUND_DOWN, and 0 otherwise.
	/// </summary>
	private
	void CreateColumn(StageBlock column, GameObject parent)
	{
		GameObject land = null;
		GameObject portalHole = null;

		StageLand l = column.land;
		int imgID = 0;
		
		switch(l.type)
		{
			case StageLand.LandType.GROUND_L:
				imgID = 1;
				break;
				
			case StageLand.LandType.GROUND_T:
				imgID = 2;
				break;
				
			case StageLand.LandType.GROUND_R:
				imgID = 3;
				break;
				
			case StageLand.LandType.GROUND_DOWN:
				imgID = 4;
				break;
			
			case StageLand.LandType.GROUND_UP:
				imgID = 4;
				break;
				
			case StageLand.LandType.AIR:
				break;
		}
		
		land = CreateCell(parent, this.runtime_base_x, this.base_y, l, imgID);

		// Only ground types are registered as top grounds, but any created cell, including
		// bridges, becomes last_land.
		if(land != null)
		{
			last_land = land;
			if(StageLand.isGround(l.type))
				AddTopGround(land);
		}

		if(column.objects != null && column.objects.Count > 0)
		{
			// Collects the letters whose bonus flag is still false. One of them is chosen at
			// random per column.
			List<StageObjectType> outs = new List<StageObjectType>(GlobalObjects.GameStage.bonus_letter_status.Keys);
			List<StageObjectType> valids = new List<StageObjectType>();

			for(int j=0; j<outs.Count; j++)
			{
				if(!GlobalObjects.GameStage.bonus_letter_status[outs[j]])
					valids.Add(outs[j]);
			}

			int rand_valid = -1;
			if(valids.Count > 0)
			{
				rand_valid = UnityEngine.Random.Range(0, valids.Count);
			}

			for(int i=0; i<column.objects.Count; i++)
			{
				{
					if(GamePlay.isLetterItem((StageObjectType)column.objects[i].obj_type))
					{
						// Every letter object in this column takes the same chosen letter, and the
						// column data itself is overwritten. When all letters are collected,
						// letters keep their original types.
						if(rand_valid >- 1)
							column.objects[i].obj_type = (int)valids[rand_valid];
					}
				}

				CreateStageObject(parent, column.objects[i], portalHole);
			}
		}
		
		this.runtime_base_x += this.cell_width; 
	}

	/// <summary>
	/// Creates the cell for one land type and returns it, or returns null for unhandled types. AIR
	/// and BRIDGE become hidden bridge grounds, visible at start only with the hammer buff.
	/// GROUND_DOWN and GROUND_UP get their moving components. GROUND_L to GROUND_R are taken from
	/// the pool, and PORTAL_HOLE and NONE become plain objects. The range check relies on GROUND_L
	/// through GROUND_R being consecutive enum values.
	/// </summary>
	public GameObject CreateCell(GameObject parent, float base_x, float base_y, StageLand land, int imageID = 0){
		
		GameObject cell = null;

		tk2dSprite spr = null;
		
		float scale_z = 0f;
		if(land.type == StageLand.LandType.AIR || land.type == StageLand.LandType.BRIDGE)
		{
			cell = new GameObject("Bridge");		
			cell.layer = 8;
			Ground gd = cell.AddComponent<Ground>();
			gd.cellType = StageLand.LandType.GROUND_T;
			gd.is_bridge = true;

			BridgeObject bridge = cell.AddComponent<BridgeObject>();
			bridge.start_visible = GamePlay.stage_buff.buff_hammer;
			this.AddBridgeObj(bridge);
		}
		else if(land.type == StageLand.LandType.GROUND_DOWN)
		{
			cell = new GameObject("Ground");
			cell.layer = 8;
			Rigidbody rb = cell.AddComponent<Rigidbody>();
			rb.useGravity = false;
			rb.isKinematic = true;
			cell.AddComponent<GroundDown>();
		}
		else if(land.type == StageLand.LandType.GROUND_UP)
		{
			cell = new GameObject("Ground");
			cell.layer = 8;
			cell.AddComponent<Ground>().cellType = land.type;
			cell.AddComponent<GroundUp>().tar_row = land.row;
		}
		else if(land.type >= StageLand.LandType.GROUND_L && land.type <= StageLand.LandType.GROUND_R)
		{
			cell = GameObjPool.S.GetStageGround();
			Ground gd = cell.GetComponent<Ground>();
			if( gd != null)
				gd.cellType = land.type;

			spr = cell.GetComponent<tk2dSprite>();			
		}
		else if(land.type == StageLand.LandType.PORTAL_HOLE)
		{
			cell = new GameObject("Portal");
			scale_z = this.cell_scale_y;

			imageID = 0;
		}else if(land.type == StageLand.LandType.NONE)
		{
			cell = new GameObject("None");
			imageID = 0;
		}else
		{
			return null;
		}
		
		cell.name = "ground: " + land.type;
		cell.transform.parent = parent.transform;
		float row_unit_height	= GetCellUnitHeight();
		
		// Row y is centred half a unit below the row line. Example: with base_y 450 and a unit of
		// 19.925, row 2 gives 450 + 39.85 - 9.9625 = 479.8875.
		float y = base_y + row_unit_height * (land.row) - row_unit_height * 0.5f;
		float z = this.base_z + 3f -  land.row;
		
		// Only types given a positive image index receive a skin sprite. PORTAL_HOLE and NONE
		// reset it to 0.
		if( imageID > 0) {
			if(spr == null) spr = cell.AddComponent<tk2dSprite>();
			
			GameObject org	= GlobalObjects.ORG_StageSprite;
			tk2dSprite ts	= org.GetComponent<tk2dSprite>();
			
			if(land.type >= StageLand.LandType.GROUND_L && land.type <= StageLand.LandType.GROUND_R
				|| land.type == StageLand.LandType.GROUND_UP || land.type == StageLand.LandType.GROUND_DOWN){
				
				string imageName = GamePlay.skin.GetImageName_LANDS(imageID);
				if(imageName != null)
					spr.SetSprite(ts.Collection, imageName);
				
				// GROUND_DOWN stays visible but its collider is switched off.
				if(land.type == StageLand.LandType.GROUND_DOWN) {
					cell.renderer.enabled = true;
					cell.collider.enabled = false;
				}else{
					cell.tag = "Block";
					
					// A width below 1 removes the collider. A width above 1 replaces it with one
					// box covering all the cells. Example: width 3 gives center x 80 and size x
					// 240.
					if(land.width < 1)
						GameObject.Destroy(spr.boxCollider);
					else if(land.width > 1) {
						GameObject.Destroy(spr.boxCollider);
						
						BoxCollider c = spr.gameObject.AddComponent<BoxCollider>();
						c.center = new Vector3( 40.0f * (land.width - 1), -66.0f, 0);
						c.size = new Vector3(80f * land.width, 130f, 1);
						c.material = GameObjPool.S.groundMat;
						
						cell.name = "group collider";
						
					}
				}
				
				cell.renderer.castShadows = false;
				cell.renderer.receiveShadows = false;				
				
			}
			
			if(scale_z == 0)scale_z = 1f;
			cell.transform.localScale = new Vector3(1, 1, scale_z);
		} else if(land.type == StageLand.LandType.BRIDGE || land.type == StageLand.LandType.AIR) {
			spr = cell.AddComponent<tk2dSprite>();
			GameObject org	= GlobalObjects.ORG_StageObject;
			tk2dSprite ts	= org.GetComponent<tk2dSprite>();

			spr.SetSprite(ts.Collection, 8);

			cell.tag = "Block";
			
			cell.transform.localScale = new Vector3(1, 1, scale_z);
		}
		else if(land.type == StageLand.LandType.NONE)
		{
			cell.transform.localScale = new Vector3(this.cell_scale_x*4, this.cell_scale_x*4, scale_z*4);
		}else
		{
			cell.transform.localScale = new Vector3(this.cell_scale_x*4, this.cell_scale_x*4, scale_z*4);
			// Portals get a trigger box plus a Portal component. Only PORTAL_HOLE reaches this
			// branch with a non-zero depth scale.
			if( land.type == StageLand.LandType.PORTAL_HOLE)
			{
				BoxCollider tc = cell.AddComponent<BoxCollider>();
				tc.material = GameObjPool.S.groundMat;
				tc.isTrigger = true;
				cell.AddComponent<Portal>();
			}
		}

		if( spr != null)
		{
			spr.scale = new Vector3(this.cell_scale_x, this.cell_scale_y, 0);	
		}
		
		// Bridges sit 10 units below the row line. GROUND_DOWN also records its x as a pet jump
		// point. GROUND_UP starts eight ground heights (320) below. A portal ignores its row and
		// sits one ground height below base_y.
		if(land.type == StageLand.LandType.BRIDGE || land.type == StageLand.LandType.AIR)
		{
			cell.transform.position = new Vector3(base_x, y-10, -0.9f);
		} else if(land.type == StageLand.LandType.GROUND_DOWN){
			cell.transform.position = new Vector3(base_x, y, -0.9f);
			this.AddJumpPoint(base_x);
			
		}else if(land.type == StageLand.LandType.GROUND_UP){
			cell.transform.position = new Vector3(base_x, y - ground_cell_height*8, base_z);
		}else if(land.type == StageLand.LandType.PORTAL_HOLE) {
			
			cell.transform.position = new Vector3(base_x, base_y - ground_cell_height, z);
		}
		else if(land.type == StageLand.LandType.NONE)
		{
			cell.transform.position = new Vector3(base_x, y, z);
		}
		else {
			cell.transform.position = new Vector3(base_x, y, z);
		}
		
		return cell;
	}

	/// <summary>
	/// Spawns one object from map data. It first applies the coin buff, then obtains a pooled or
	/// new object by category and computes the base position from the current column cursor. It
	/// then applies per-type animation, offsets and colliders, and finally sets up floating and
	/// magnet effects. Triggers and tutorial points are sent to their own builders, and unknown
	/// types are destroyed.
	/// </summary>
	private
	void CreateStageObject(GameObject parent, StageObjData o, GameObject top)
	{
		if(this.isStageChanging()) return;
		
		StageObjectType obj_type = (StageObjectType)o.obj_type;

		// With the to-coin buff, any type that CheckNotDestroy does not protect becomes the pet
		// high-score type or COIN5 before any branching.
		if( GamePlay.stage_buff.buff_to_coin && GamePlay.CheckNotDestroy(obj_type) == false)
		{
			if( GlobalObjects.GameMain.petChangeHighscore)
				obj_type = GlobalObjects.GameMain.petHighType;
			else
				obj_type = StageObjectType.COIN5;
		}
			

		GameObject gameObject = null;
		
		/* Get Trap Object. trap object is remove at birth age */
		if(GamePlay.isEnemy(obj_type) || GamePlay.isTrap(obj_type))
		{
			gameObject = GameObjPool.S.GetTrapObj(obj_type);
		}
		else if(obj_type == StageObjectType.RANDOM_ITEM)
		{
			GameMainFSM game_main = GlobalObjects.GameMain;
			if(game_main.isActionMask() || game_main.isFeverMode())
			{
				return;
			}
			else
			{
				// Range(0, 100) gives 0 to 99, so only 30 of the 100 values keep a random item.
				int pRand = UnityEngine.Random.Range(0,100);
				if(pRand >= 30){
					return;
				}
			}

			if( GamePlay.isRecycleItem(obj_type))
				gameObject = GameObjPool.S.GetStageObj();
			else
			{
				gameObject = Instantiate(GlobalObjects.ORG_StageObject) as GameObject;
				gameObject.renderer.enabled = true;
				gameObject.GetComponent<tk2dSpriteAnimator>().enabled = true;
			}
		}
		else if(GamePlay.isTrigger(obj_type))
		{
			CreateTrigger(obj_type, parent.transform, o.col, o.row);
			return;
		}
		else
		{
			if( GamePlay.isTutorialPoint(o.obj_type))
			{
				CreateTutorialPoint(parent.transform, o.col, o.row);
				return;
			}

			if( GamePlay.isRecycleItem(obj_type))
				gameObject = GameObjPool.S.GetStageObj();
			else
			{
				gameObject = Instantiate(GlobalObjects.ORG_StageObject) as GameObject;
				gameObject.renderer.enabled = true;
				gameObject.GetComponent<tk2dSpriteAnimator>().enabled = true;
			}
		}
		
		// Triggers returned earlier, so this always sets Item. SKY_BLOCK later overrides the tag
		// with Block.
		gameObject.tag = GamePlay.isTrigger(obj_type) ? "Trigger" : "Item";
		
		tk2dSpriteAnimator ani = gameObject.GetComponent<tk2dSpriteAnimator>();
		StageObject item = gameObject.GetComponent<StageObject>();
		gameObject.transform.parent = parent.transform;
		
		////Set Object Type
		item.objType = obj_type;
		item.stubborn = false;
		item.group_id = o.group_id;
		
		// Computed with the cursor before CreateColumn advances it, and later assigned as the
		// world position.
		Vector3 local_v3 = GetCellUnitPos(o.col, o.row);
		
		// Random high and low types are resolved after the coin buff and before the switch, so the
		// switch sees the final type.
		if(obj_type == StageObjectType.TRAP_RAND_TO_HIGHOTHER)
		{
			obj_type = GlobalFunctions.CulRandHighType();
			item.objType = obj_type;
		}
		else if(obj_type == StageObjectType.TRAN_RAND_TO_LOWOTHER)
		{
			obj_type = GlobalFunctions.CulRandLowType();
			item.objType = obj_type;
		}
		
		switch(obj_type)
		{
			case StageObjectType.COIN5:
			{
				ani.Play("coin_5");
				item.point = 1;
			}
			break;
			
			case StageObjectType.COIN30:
			{
				ani.Play("coin_30");
				item.point = 10;
			}
			break;
			
			case StageObjectType.PETCHIP:
			{
				ani.Play("petchip");
			}
			break;
			
			case StageObjectType.TRAP1:
			{
				ani.Play("trap1");
				//x*1.5
				local_v3.x += GetCellUnitWidth()*1.5f;
				local_v3.y += -GetCellUnitHeight()*2;
			}
			break;
			
			case StageObjectType.TRAP2:
			{
				//x*1f
				ani.Play("trap2");
				local_v3.x += GetCellUnitWidth()*1;
				local_v3.y += -GetCellUnitHeight();
			}
			break;
			
			case StageObjectType.TRAP3:
			{
				//x*3.5
				ani.Play("trap3");
				local_v3.x += GetCellUnitWidth()*3.5f;
				local_v3.y += -GetCellUnitHeight()*2;
			}
			break;
			
			case StageObjectType.TRAP4:
			{
				ani.Play("trap4");
				local_v3.x += GetCellUnitWidth()*1.5f;
				
				BoxCollider trap4 = gameObject.GetComponent<BoxCollider>();
				trap4.size = new Vector3(100f,100f,1);
				
				Rotator rand = gameObject.AddComponent<Rotator>();
				rand.rotate_z = 2f;
			}
			break;
			
			case StageObjectType.TRAP_FIRE:
			{	
				ani.Play("fire");
				BoxCollider terminal = gameObject.GetComponent<BoxCollider>();
				terminal.size = new Vector3(90,240,1);
				terminal.center = new Vector3(2,-3,0);
			}
			break;
			
			case StageObjectType.TRAP_JUMP:
			{
				ani.Play("trap_jump");
				local_v3.x += GetCellUnitWidth();
				local_v3.y -= GetCellUnitHeight()*3;
				gameObject.AddComponent<Spring>();
				gameObject.GetComponent<StageObject>().enabled = false;
			}
			break;
			
			case StageObjectType.TRAP_ELEC:
			{
				ani.Play("electric");
				gameObject.GetComponent<BoxCollider>().size = Vector3.one * 56f;
				gameObject.GetComponent<BoxCollider>().center = Vector3.zero;
			}
			break;
			case StageObjectType.SKY_TRAP1:
			{
				local_v3.x += GetCellUnitWidth()*0.5f;
				local_v3.y += (GetCellUnitWidth()*0.5f);
				ani.Play("sky_trap1");
			}
			break;
			
			case StageObjectType.SKY_TRAP3:
			{
				ani.Play("sky_trap1");
				gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
			}
			break;
			
			case StageObjectType.SKY_TRAP2:
			{
				local_v3.x += GetCellUnitWidth()*0.5f;
				local_v3.y += -GetCellUnitHeight()*2;
				ani.Play("sky_trap2");
			}
			break;
			
			case StageObjectType.SKY_BLOCK:
			{
				local_v3.x += GetCellUnitWidth()*1.5f;
				local_v3.y += -GetCellUnitHeight()*0.5f;
				ani.Play("block");
				
				gameObject.tag = "Block";
				gameObject.AddComponent<SkyBlock>().group_id = o.group_id;
				gameObject.GetComponent<StageObject>().enabled = false;
				
				gameObject.GetComponent<BoxCollider>().size = new Vector3(80,36,6);
			}
			break;
			
			case StageObjectType.ENEMY9:
			{
				ani.Play("greenpapper");
				
				ani.GetComponent<BoxCollider>().center = Vector3.zero;
				ani.GetComponent<BoxCollider>().size = new Vector3(68,88,1); 
				local_v3.y -= GetCellUnitHeight();
				
			}
			break;
			
			// SetRandomItem replaces the type with a weighted random item. The fixed cases below
			// pass a code that it casts to StageObjectType instead.
			case StageObjectType.RANDOM_ITEM:
			{
				SetRandomItem(item, ani);
			}
			break;
			case StageObjectType.ITEM_ROBO:
			{
				SetRandomItem(item, ani, 506);
			}
			break;
			case StageObjectType.ITEM_ACTION_MASK:
			{
				SetRandomItem(item, ani, 504);
			}
			break;
			case StageObjectType.ITEM_MAGNETIC:
			{
				SetRandomItem(item, ani, 501);
			}
			break;
			case StageObjectType.ITEM_HAMMER:
			{
				SetRandomItem(item, ani, 505);
			}
			break;
			case StageObjectType.ITEM_BARRIER:
			{
				SetRandomItem(item, ani, 503);
			}	
			break;	
			
			case StageObjectType.ITEM_BARRIER3:
			{
				SetRandomItem(item, ani, 514);
			}	
			break;	
			
			
			// An invisible, very tall collider, so the player meets it at any height.
			case StageObjectType.TERMINAL:
			{
				gameObject.GetComponent<BoxCollider>().size = new Vector3(10,4000,6);
				gameObject.renderer.enabled = false;
			}
			break;
			
			case StageObjectType.FLAG:
			{
				ani.Play("flag");
				local_v3.y += GetCellUnitHeight()*2;
				gameObject.GetComponent<BoxCollider>().size = new Vector3(10,4000,6);
			}
			break;
			
			case StageObjectType.TRAP_FLOAT:
			{	
				ani.Play("meteorite2");
				AddCreatureEffect(gameObject, true, 0f);
			}
			break;
			
			case StageObjectType.TRIGGER_1:
			{
				//create trigger -> tag Trigger
			}
			break;
			
			case StageObjectType.TRIGGER_2:
			{
				
			}
			break;
			
			case StageObjectType.FIRE_TRAP:
			{
				
			}
			break;
			
			case StageObjectType.MOTO_TRAP:
			{
				
			}
			break;
			
			case StageObjectType.METEORITE_TRAP:
			{
				
			}
			break;
			
			case StageObjectType.TRAP_JUMP_PORTAL:
			{
				local_v3.x += GetCellUnitWidth()*2.5f;
				local_v3.y += -GetCellUnitHeight()*2.5f;

				// Building a return portal in space boss mode also ends boss mode and unloads boss
				// assets, as soon as the portal is created.
				if(GamePlay.space_mode)
				{
					ani.Play("warp_portal_return");
					if( GamePlay.boss_mode)
					{
						BloodUI.S.Hide();

						GamePlay.boss_mode = false;
						BossManager.S.UnLoadBossAsset();
					}
				}else
				{
					ani.Play("warp_portal_jungle");
				}


				BoxCollider tc = gameObject.GetComponent<BoxCollider>();
				tc.size = new Vector3(84, 172, 6);
				
				gameObject.AddComponent<Portal>();
			}
			break;
			
			case StageObjectType.TRAP_FLY_TO_SPACE:
			case StageObjectType.TRAP_FLY_TO_SPACE_BOSS:
			{
				local_v3.x += GetCellUnitWidth()*2.5f;
				local_v3.y += -GetCellUnitHeight()*2.5f;
				gameObject.name = "rocket";
				ani.Play("rocket_opened");
				// The x offset added above is replaced here, so the rocket sits at the column
				// cursor x. CreateColumn passes null for top, so the full-unit drop applies.
				local_v3.x = this.runtime_base_x;
				if(top != null)
				{
					local_v3.y -= GetCellUnitHeight()/2;
				}
				else
				{
					local_v3.y -= GetCellUnitHeight();
				}
				// 추가 Effect ~~
				
				Effect e = Effect.MakeAni();
				// The effect is parented to the rocket and given a local position, so it follows
				// the rocket once the rocket's final position is set below.
				e.PlayEffect( gameObject.transform.position, "arrow_down", false);
				e.transform.parent = gameObject.transform;
				e.transform.localPosition = new Vector3(0, +150f,-10);
				e.gameObject.AddComponent<TweenUpDown>().start_local_pos = new Vector3(0,+150f,-10);
			}
			break;
			default:
			{
				if(GamePlay.isScoreItem(obj_type))
				{
					// A score animation is played only if the sprite library has a clip with that
					// name.
					if( ani.GetClipIdByName( AnimationID.GetScoreObjAniName( obj_type) ) != -1)
						ani.Play( AnimationID.GetScoreObjAniName( obj_type) );

					// SCORE10_6 stays still, is raised two units, and gets a thin collider offset
					// 250 units to the left.
					if(obj_type == StageObjectType.SCORE10_6)
					{
						ani.Stop();
						local_v3.y += this.GetCellUnitHeight()*2f;

						BoxCollider b = gameObject.GetComponent<BoxCollider>();
						b.center = new Vector3(-250 , 0, 0);
						b.size = new Vector3(6 , 190, 1);
					}
					
					item.point = GetItemScoreBy(obj_type);
				}
				else if(GamePlay.isLetterItem(obj_type))
				{
					ani.Play( AnimationID.GetScoreObjAniName( obj_type) );
				}
				else
				{
					Debug.LogWarning("destroy go.."+obj_type);
					Destroy(gameObject);
					return;
				}
			}
			break;
		}
		
		// Coins do not animate during fever.
		if(GamePlay.isCoinItem(obj_type) && GlobalObjects.GameMain.isFeverMode())
		{
			ani.Stop();
		}
		
		gameObject.transform.position = local_v3;
		gameObject.collider.enabled = true;
		
		if(obj_type == StageObjectType.SCORE10_1)
		{
			MotionUpDown mud = gameObject.AddComponent<MotionUpDown>();
			mud.Set(40,2);
		}

		if(obj_type == StageObjectType.SCORE10_7 || obj_type == StageObjectType.TRAP_FLOAT)
		{
			AddUpDownEffect(gameObject, 40);
		}
		
		// A destroyable item joins the magnet only while the field is active and its type passes
		// isMagnaticTarget.
		if(GamePlay.isDestroyableItem(item.objType))
		{
			if(isMagneticEnable() && isMagnaticTarget(item.objType))
				GlobalObjects.GameMain.playFSM.centerG.AddTarget(gameObject, true, true);
		}else if(isMagnaticTarget(item.objType))
		{
			GlobalObjects.GameMain.playFSM.centerG.AddTarget(gameObject, true, true);
		}
	}

	/// <summary>
	/// Ping-pongs the object between its local y minus and plus distance. Example: local y 500 and
	/// distance 40 move it between 460 and 540. The object is already parented at this point, so
	/// the range is relative to the StagePart.
	/// </summary>
	public void AddUpDownEffect(GameObject go, int distance, float delay = 0, float duration = 1f)
	{
		Vector3 center = go.transform.localPosition;
		Vector3 from = new Vector3(center.x, center.y - distance, center.z);
		Vector3 to = new Vector3(center.x, center.y + distance, center.z);
		
		TweenPosition cTween = go.AddComponent<TweenPosition>();
		cTween.style = UITweener.Style.PingPong;
		cTween.method = UITweener.Method.EaseInOut;
		cTween.from = from;
		cTween.to = to;
		cTween.duration = duration;
		cTween.delay = delay;
	}
	// add GamePlay Condition 
	private void AddCreatureEffect(GameObject go, bool forward = true, float delay = 0, float minScale = 0.4f, float maxScale = 0.45f, float duration = 0.3f)
	{
		TweenScale cTween = go.AddComponent<TweenScale>();
		cTween.from = forward ? new Vector3(minScale, maxScale, 1):	new Vector3(maxScale ,minScale,1);
		cTween.to =  forward ? new Vector3(maxScale, minScale, 1):	new Vector3(minScale ,maxScale,1);
		cTween.style = UITweener.Style.PingPong;
		cTween.duration = duration;
		cTween.delay = delay;
	}

	/// <summary>
	/// A trigger is a bare object with a TrapTrigger component at the sub-cell position. It has no
	/// sprite or pooled object.
	/// </summary>
	private
	void CreateTrigger(StageObjectType obj_type, Transform parent, int col, int row)
	{
		GameObject go = new GameObject("Trigger");
		go.tag = "Trigger";
		go.transform.parent = parent;
		
		go.transform.position = GetCellUnitPos(col, row);
		TrapTrigger tt = go.AddComponent<TrapTrigger>();
		tt.obj_type = obj_type;
	}
	
	/// <summary>
	/// For levelId 102, and for 105 outside space mode, the TutorialPoint component is added only
	/// when the matching GlobalFunctions check passes. Every other level always gets one.
	/// </summary>
	private void CreateTutorialPoint(Transform parent, int col, int row)
	{
		GameObject go = new GameObject("Tutorial");
		go.tag = string.Empty;
		go.transform.parent = parent;
		
		go.transform.position = GetCellUnitPos(col, row);
		if( GameApp.levelId == 102) {
			if( GlobalFunctions.FirstToSndLevel())
				go.AddComponent<TutorialPoint>();
			
		}else if( GameApp.levelId == 105 && !GamePlay.space_mode) {
			if( GlobalFunctions.FirstToBossLevel())
				go.AddComponent<TutorialPoint>();
			
		}else{
			go.AddComponent<TutorialPoint>();
		}
		
	}
	
	private
	void SetRandomItem(StageObject o, tk2dSpriteAnimator ani, int item_code = 0)
	{
		// While the action mask is active, nothing is changed: the item keeps its type and no
		// animation is started.
		if(GlobalObjects.GameMain.isActionMask()) return;

		if(item_code>0)
			o.objType = (StageObjectType)item_code;
		else
		{
			// Weights out of 10000: robo 20%, barrier 20%, magnetic 20%, action mask 30%, hammer
			// 10%. Example: a roll of 5000 gives ITEM_MAGNETIC.
			int rand = UnityEngine.Random.Range(0, 10000);
			if(rand < 2000)
			{
				o.objType = StageObjectType.ITEM_ROBO;
			}else if(rand < 4000)
			{
				o.objType = StageObjectType.ITEM_BARRIER;
			}else if(rand < 6000)
			{
				o.objType = StageObjectType.ITEM_MAGNETIC;
			}else if(rand < 9000)
			{
				o.objType = StageObjectType.ITEM_ACTION_MASK;
			}
			else
			{
				o.objType = StageObjectType.ITEM_HAMMER;
			}
		}
		
		switch(o.objType)
		{
			case StageObjectType.ITEM_ROBO:
				ani.Play("robo_item");
				break;
			case StageObjectType.ITEM_BARRIER:
				ani.Play("barier");
				break;

			case StageObjectType.ITEM_BARRIER3:
				ani.Play("barier3");
				break;
				
			case StageObjectType.ITEM_MAGNETIC:
				ani.Play("mag");
				break;
			case StageObjectType.ITEM_ACTION_MASK:
				ani.Play("action_mask");
				break;
			case StageObjectType.ITEM_HAMMER:
				ani.Play("hammer_item");
				break;
		}
	}

	
	/// <summary>
	/// Returns the configured score for the type, or 1 when StageitemManager has no entry.
	/// </summary>
	public static int GetItemScoreBy(StageObjectType t)
	{
		if(StageitemManager.S.dic.ContainsKey((int)t))
			return StageitemManager.S.dic[(int)t].score;
		else
			return 1;
	}


	/// <summary>
	/// Returns the second entry when there are two or more, otherwise the first, or null when the
	/// list is empty.
	/// </summary>
	private GameObject GetLastMiddle()
	{
		if(middle_bg_list.Count > 1)
		{
			return middle_bg_list[1];
		}
		else if(middle_bg_list.Count > 0)
		{
			return middle_bg_list[0];
		}
		else
		{
			return null;
		}
	}
	
	public float GetCellUnitHeight() {
		return this.cell_height / this.obj_count_in_cell_height;
	}
	
	public float GetCellUnitWidth() {
		return this.cell_width / this.obj_count_in_cell_width;
	}
	
	/// <summary>
	/// Centre of a sub-cell, measured from the column cursor. Example: with cursor 100, col 0 gives
	/// 100 - 39.85 + 9.9625 = 70.1125, and col 3 gives 129.8875. y is base_y + obj_y_offset + unit
	/// * row + half a unit, and z is always 0.
	/// </summary>
	public Vector3 GetCellUnitPos(int col, int row) {
		float cellUnitWidth		= GetCellUnitWidth();
		float cellUnitHeight	= GetCellUnitHeight();
		
		return new Vector3(this.runtime_base_x -(cell_width/2) + (cellUnitWidth * col) + (cellUnitWidth/2), this.base_y + this.obj_y_offset + (cellUnitHeight * row) + (cellUnitHeight/2),0);
	}

	/// <summary>
	/// Background position taken in Awake, restored by ClearStage when no camera exists.
	/// </summary>
	private Vector3 init_bg_pos;
	int last_selected_map_idx;

	[HideInInspector]
	public string mLevel;

	/* map infomation : stage load or something */
	int stage_group_cnt = -1;
	/// <summary>
	/// False while walking through mapInfo.groups. Becomes true once the group walk passes the last
	/// group, and from then on selection uses the loop lists.
	/// </summary>
	bool loop_state		= false;
	/// <summary>
	/// Set when selection wraps. The next successful pick in the loop phase uses it to show the
	/// speed-up, and every successful pick clears it.
	/// </summary>
	bool loop_changed	= false;

	bool [] stage_idx_list;

	
	/* stage map select */
	int stage_jungle_cnt = 0;

	/// <summary>
	/// Number of space maps served since the last space_end. Reset when it reaches space_map_cnt.
	/// </summary>
	[HideInInspector]
	public int stage_space_cnt = 0;

	/// <summary>
	/// Set by ChangeStage and the direct switches, and read by OnFadeOutComplete to choose skin 3
	/// and the fade arguments.
	/// </summary>
	bool space_jump						= false;
	bool jump_downStage 				= false;

	GUI_Controller gui_ctrl;

	/// <summary>
	/// Parent object that receives the columns AddBlock creates for the current part.
	/// </summary>
	GameObject lastStagePartObj;
}
