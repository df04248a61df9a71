/*
 * Static registry that gameplay code reads by property instead of searching the scene. Init must
 * run first: it stores the GamePlay object as the game manager and finds the camera, background,
 * fade, music and stage_land sprite objects by name. The GamePlayer, GameStage and Fade properties
 * fetch their components from these objects on every read. UpdateSkinObjs then resolves the
 * skin-dependent templates and relies on Init having set gameMain and the stage_land sprite.
 */
using UnityEngine;

public class GlobalObjects {
	
	/// <summary>
	/// Names passed to GameObject.Find, which only returns active objects, so each named object
	/// must be active when the lookup runs.
	/// </summary>
	public struct ObjectNames {
	    public const string MainCamera = "Camera_Main";
	    public const string GameManager = "GameManager";
		public const string UIRoot = "UI_ROOT";
		
		public const string FadeObject = "FadeObject";
		public const string FadeMiddleObject = "FadeMiddleObject";
		
		public const string StageObject = "STAGE_OBJECT";
		public const string StageTrapObject = "STAGE_TRAP";
		
		public const string BG_Middle = "BG_MIDDLE";
		public const string BG_Far = "BG_FAR";
		
		public const string BG =  "StageBackground";
		public const string BGM = "BGM";
		public const string StageSprite = "SkinSprite";
		
		public const string Ground = "Ground";
		public const string GroundGravity = "GroundG";
		
		public const string Stage = "Stage";
		
		public const string TEXT_Distance = "TEXT_Distance";
	} 
	
	private static GameObject cam;
	private static GameObject gm;
	private static GameMainFSM gameMain;
	
	private static GameObject bg;
	private static GameObject stage_fade;
	private static GameObject middle_fade;

	private static GameObject org_stageObj;
	private static GameObject org_stageTrapObj;
	private static GameObject org_stageSprite;
	
	private static GameObject org_bg_middle;
	private static GameObject org_bg_far;
	
	private static AudioSource stage_bgm;
	
	public static GameObject MainCamera { get { return cam; }}
	public static GameObject GameManager { get { return gm; }}
	/// <summary>
	/// GetComponent runs on every read, and a NullReferenceException is thrown if Init has not set
	/// gm.
	/// </summary>
	public static GamePlayer GamePlayer { get { return gm.GetComponent<GamePlayer>(); }}
	public static Stage GameStage { get { return gm.GetComponent<Stage>(); }}
	
	public static GameObject Background { get { return bg; }}
	
	public static GameMainFSM GameMain { get { return gameMain; }}
	
	public static FadeEffect FadeStage { get { return stage_fade.GetComponent<FadeEffect>(); }}
	public static FadeEffect FadeMiddle { get { return middle_fade.GetComponent<FadeEffect>(); }}

	public static GameObject ORG_StageObject { get { return org_stageObj; }}
	public static GameObject ORG_TrapObject { get { return org_stageTrapObj; }}
	public static GameObject ORG_StageSprite { get { return org_stageSprite; }}
	
	public static GameObject ORG_BG_Middle {get { return org_bg_middle; }}
	public static GameObject ORG_BG_Far { get { return org_bg_far; }}
	

	public static AudioSource BGM { get { return stage_bgm; } }
	
	public static void Init(GamePlay config) {
		gm = config.gameObject;
		cam = GameObject.Find(ObjectNames.MainCamera);
		gameMain = gm.GetComponent<GameMainFSM>();
		
		bg = GameObject.Find(ObjectNames.BG);
		stage_fade = GameObject.Find(ObjectNames.FadeObject);
		middle_fade = GameObject.Find(ObjectNames.FadeMiddleObject);
		
		
		// The BGM object must exist, because its AudioSource is read without a null check.
		stage_bgm = GameObject.Find(ObjectNames.BGM).GetComponent<AudioSource>();
		org_bg_middle = GameObject.Find(ObjectNames.BG_Middle);
		org_bg_far = GameObject.Find(ObjectNames.BG_Far);

		org_stageSprite = GameObject.Find("stage_land");
	}
	
	public static void UpdateSkinObjs(bool unload = false) {
		// Only used for the trap fallback. For example, a skin named Forest gives Skin_Forest_trap
		// when trapObjName is null or empty.
		string collectionName = "Skin_" + GamePlay.skin.name;
		
		org_stageObj = GameObject.Find(ObjectNames.StageObject);
		if(GamePlay.skin.trapObjName != null && GamePlay.skin.trapObjName.Length > 0) {
			org_stageTrapObj = gameMain.LoadSceneAsset(GamePlay.skin.trapObjName);
		} else {
			org_stageTrapObj = gameMain.LoadSceneAsset(collectionName + "_trap");
		}
		
		// The sprite collection comes from skin.collectionName, not from collectionName above. If
		// loading fails, stage_land keeps its current collection and an error is logged.
		tk2dSprite sprObj = org_stageSprite.GetComponent<tk2dSprite>();
		
		tk2dSpriteCollectionData data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(GamePlay.skin.collectionName);
		
		if(data != null) {
			sprObj.Collection = data;
		} else {
			Debug.LogError("data is null  ");
		}
	}
}
