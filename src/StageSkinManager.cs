/*
 * Parses the skin JSON into StageSkin objects and keeps them in a static dictionary keyed by skin
 * id, serving them by id or by a random pick. Load clears and refills that dictionary and must run
 * before GetSkin or SelectRandomSkin. GamePlay.Init does this.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class StageSkinManager {
	public const int STAGE_TIME_NONE  = -1;
	public const int STAGE_TIME_DAY   = 0;
	public const int STAGE_TIME_TWILIGHT = 1;
	public const int STAGE_TIME_NIGHT = 2;

	public const int STAGE_ID_DEFAULT  = 0;
	public const int STAGE_ID_KINOKO   = 1;
	public const int STAGE_ID_MACHI    = 2;
	public const int STAGE_ID_SPACE    = 3;
	public const int STAGE_ID_JUNGLE   = 4;
	public const int STAGE_ID_OTONA    = 5;
	public const int STAGE_ID_WATER    = 6;
	public const int STAGE_ID_FANTASY  = 7;
	public const int STAGE_ID_JIDAI  = 8;

	/// <summary>
	/// Keyed by each skin's JSON "id", not by its JSON name. A repeated id makes Add throw.
	/// </summary>
	private static Dictionary<int, StageSkin> skins = new Dictionary<int, StageSkin>();

	/// <summary>
	/// Requires "y", "colour" and "pattern". Image ids are kept as strings, and each part's object
	/// list is stored unparsed.
	/// </summary>
	private static void ParseSkinPattern(Dictionary<string, StageBgInfo> bgDic, string key, Dictionary<string, object> bg_root) {
		StageBgInfo bg = new StageBgInfo();
		bg.pos     = new Vector3(0, JsonUtil.ParseFloat(bg_root["y"]), 0);
		bg.color   = NGUITools.ParseColor(bg_root["colour"].ToString());
		bg.pattern = new List<BgPartInfo>();
		List<object> pats = bg_root["pattern"] as List<object>;
		foreach (object bgPart in pats) {
			Dictionary<string, object> part = bgPart as Dictionary<string, object>;
			BgPartInfo info = new BgPartInfo();
			info.img_id    = (part["img_id"].ToString());
			info.img_sub_id  = (part["img_sub_id"].ToString());

			info.objects   = (part["objects"] as List<object>);
			bg.pattern.Add(info);
		}
		bgDic.Add(key, bg);
	}

	/// <summary>
	/// Stores the entries under the fixed keys "sky" and "middle", which StageSkin looks up.
	/// </summary>
	private static void ParseBgParttern(Dictionary<string, StageBgInfo> bgDic, string key, Dictionary<string, object> bg) {
		ParseSkinPattern(bgDic, "sky", (bg["sky"] as Dictionary<string, object>));
		ParseSkinPattern(bgDic, "middle", (bg["middle"] as Dictionary<string, object>));
	}

	/// <summary>
	/// "trap_obj_name" and "night" are optional, and every other field read here must be present.
	/// </summary>
	public static void Load(string json) {
		skins.Clear();
		Dictionary<string, object> dic = Json.Deserialize(json) as Dictionary<string, object>;
		foreach (KeyValuePair<string, object> pair in dic) {
			StageSkin skin = new StageSkin();
			Dictionary<string, object> root = (pair.Value as Dictionary<string, object>);
			skin.name          = pair.Key;
			skin.id            = JsonUtil.ParseInt(root["id"]);
			skin.collectionName= root["collection"].ToString();
			skin.trapAniLibName= root["trap_ani_lib"].ToString();
			if (root.ContainsKey("trap_obj_name")) {
				skin.trapObjName= root["trap_obj_name"].ToString();
			}
			skin.gravityType   = (GravityType)JsonUtil.ParseInt(root["gravity_type"]);
			ParseBgParttern(skin.bg_day, "day",  (root["day"] as Dictionary<string, object>));
			if (root.ContainsKey("night")) {
				ParseBgParttern(skin.bg_night, "night",(root["night"] as Dictionary<string, object>));
			}
			skins.Add(skin.id, skin);
		}
	}

	/// <summary>
	/// Random.Range(0, 2) yields 0 or 1. On 1 the pick toggles between MACHI and FANTASY, and any
	/// other current skin becomes MACHI. Example: current skin JUNGLE and t=0 keep JUNGLE. Endless
	/// mode always ends on FANTASY.
	/// </summary>
	public static StageSkin SelectRandomSkin() {
		int t = Random.Range(0, 2);
		int selSkin = ((GamePlay.skin != null) ? GamePlay.skin.id : StageSkinManager.STAGE_ID_MACHI);
		if (t == 1) {
			selSkin = (selSkin == StageSkinManager.STAGE_ID_MACHI) ? StageSkinManager.STAGE_ID_FANTASY : StageSkinManager.STAGE_ID_MACHI;
		}
		if (GameApp.gameMode == GameMode.EndlessMode) {
			selSkin = STAGE_ID_FANTASY;
		}
		StageSkin skin = GetSkin (selSkin);
		return skin;
	}

	/// <summary>
	/// An id that is not loaded makes the indexer throw KeyNotFoundException.
	/// </summary>
	public static StageSkin GetSkin(int skin_id) {
		return skins[skin_id];
	}
}
