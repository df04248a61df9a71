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
	}
}
