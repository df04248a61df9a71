// The menu's prefabs: the level map, the level ready screen, the challenge and gold entries, the
// star chest's notice, the download pop-up, the notices and the pop-ups the menu opens from them.
using UnityEngine;

public static partial class Layouts
{
	static partial void RegisterMenu()
	{
		// The map turns its ball (the map sprite's parent); each level point is a copy of the
		// MapItem template under the level parent; the mode buttons hold "bg" and "Sprite".
		Panel<GameMap>(PanelID.PANEL_LEVEL_MAP, m =>
		{
			GameObject ball = Child(m.gameObject, "rotateBall");
			Set(m, "rotateBall", ball);
			Set(m, "mapSpr", Widget<UISprite>(ball, "mapSpr"));
			Set(m, "tempLevel", Fill(Child(m.gameObject, "tempLevel").AddComponent<MapItem>()).gameObject);
			foreach (string field in new string[] { "lvNormalBtn", "lvSpecialBtn" })
			{
				GameObject btn = Child(m.gameObject, field);
				Widget<UISprite>(btn, "bg");
				Widget<UISprite>(btn, "Sprite");
				Set(m, field, btn);
			}
		});
		// The level's deck slot (with its collider) and the item shelf's row template.
		Panel<LevelReadyUI>(PanelID.PANEL_LEVEL_READY, r =>
		{
			GameObject slot = Child(r.gameObject, "chrObj2");
			slot.AddComponent<BoxCollider>();
			Set(r, "chrObj2", Fill(slot.AddComponent<LevelSelChrItem>()));
			Set(r, "itemTempObj", Fill(Child(r.gameObject, "ItemSlot").AddComponent<ItemSlot>()).gameObject);
		});
		Panel<LevelEntranceUI>(PanelID.PANEL_LEVEL_ENTRANCE);
		Panel<LevelGoldEntrance>(PanelID.PANEL_GOLD_ENTRANCE);
		Panel<LevelRwdNotice>(PanelID.PANEL_LEVEL_RWD_NOTICE);
		Panel<PopLoadUI>(PanelID.PANEL_LOADUI);
		Panel<NoticeUI>(PanelID.PANEL_NOTICEUI);
		Panel<BaseRwdUI>(PanelID.PANEL_BASIC_RWD);
		// A ranked player's card: its script finds its labels, portrait and three bodies by name.
		Panel<PlayerInfoView>(PanelID.POPUP_PLAYER_INFO, v =>
		{
			foreach (string name in new string[] { "Player_Name", "Player_Score", "Player_Distance", "Player_Coin", "Node_world/gold_amount", "Node_world/silv_amount", "Node_world/bron_amount", "Node_friend/gold_amount", "Node_friend/silv_amount", "Node_friend/bron_amount" })
			{
				int cut = name.LastIndexOf('/');
				Widget<UILabel>(cut < 0 ? v.gameObject : Holder(v.gameObject, name.Substring(0, cut)), name.Substring(cut + 1));
			}
			Widget<HttpImageView>(v.gameObject, "Player_Portrait");
			Widget<UISprite>(v.gameObject, "Player_Portrait_default");
			for (int i = 1; i <= 3; i++)
			{
				Fill(Widget<Body>(Holder(v.gameObject, "Node_character/Char" + i), "Body"));
			}
			Child(v.gameObject, "close").AddComponent<UIBtnClick>().btnType = UIBtnClick.BtnType.Btn_Player_Info_Close;
		});
	}

	// The object at a child path ("a/b"), made on the way where it is missing.
	static GameObject Holder(GameObject root, string path)
	{
		GameObject at = root;
		foreach (string name in path.Split('/'))
		{
			Transform t = at.transform.FindChild(name);
			at = t != null ? t.gameObject : Child(at, name);
		}
		return at;
	}
}
