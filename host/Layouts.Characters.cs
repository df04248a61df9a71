// The character panels: the picker with a card for each character, the upgrade and
// info panels, the legacy deck editor and the slot pop-up.
using UnityEngine;

public static partial class Layouts
{
	// The picker's cards, named as the scripts find them (NativeCallBack's gift and pay callbacks).
	static readonly PlayerCharacter[] CardChrs = { PlayerCharacter.CHR_DEFAULT, PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Masao, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_Shin_Astronaut, PlayerCharacter.CHR_Kazama, PlayerCharacter.CHR_Himawari };
	static readonly string[] CardNames = { "Item1_shin", "Item2_nene", "Item3_masao", "Item4_bochan", "Item5_astronaut", "Item6_kazama", "Item7_himawari" };

	static partial void RegisterCharacters()
	{
		Parts.Add(typeof(ChrCardBuyBtn));
		Panel<ChrSelUI>(PanelID.PANEL_LEVEL_CHAR, ui =>
		{
			GameObject grid = Child(ui.gameObject, "grid");
			for (int i = 0; i < CardChrs.Length; i++)
			{
				GameObject go = Child(grid, CardNames[i]);
				go.AddComponent<BoxCollider>();
				Fill(go.AddComponent<ChrCard>()).playercharacter = CardChrs[i];
				Fill(go.AddComponent<ChrCardStyle>());
			}
		});
		// Five attributes with their bars, five skill stars.
		Panel<CultureUI>(PanelID.PANEL_LEVEL_CULTURE, c =>
		{
			Set(c, "attLabel", Widgets<UILabel>(c.gameObject, "attLabel", 5));
			Set(c, "attSlider", Widgets<UISlider>(c.gameObject, "attSlider", 5));
			Set(c, "skillStars", Widgets<UISprite>(c.gameObject, "skillStars", 5));
		});
		Panel<CharInfoUI>(PanelID.PANEL_CHRINFO);
		// The legacy editor: its character list with the button template the list copies, and the
		// costume list, each holding two action toggles that clear each other; and its close button.
		Panel<PanelCharacterSelectPopUp>(PanelID.PANEL_CHAR, popup =>
		{
			PanelCharacterList list = Child(popup.gameObject, "list").AddComponent<PanelCharacterList>();
			PanelChrCosList cos = Child(list.gameObject, "cos").AddComponent<PanelChrCosList>();
			popup.chrList = cos.chrList = list;
			list.dlg = popup;
			list.chrCosList = cos;
			Actions(list.gameObject, out list.action1, out list.action2);
			Actions(cos.gameObject, out cos.action1, out cos.action2);
			Fill(list);
			Fill(cos);
			GameObject b = Child(list.gameObject, "CHR_SELECT_BUTTON");
			b.AddComponent<UIImageButton>();
			b.AddComponent<BoxCollider>();
			Widget<UISprite>(b, "Background");
			Fill(b.AddComponent<ChrSelectButton>()).charaList = list;
			Button(popup.gameObject, UIBtnClick.BtnType.Btn_Char_Close);
		});
		Panel<PopupChangeSlotChr>("Popup_ChangeSlotChr", p =>
		{
			p.gameObject.AddComponent<PopupDlg>();
			Widget<UILabel>(p.gameObject, "Label_Title");
		});
	}

	static void Actions(GameObject parent, out ToggleCheck_PAction action1, out ToggleCheck_PAction action2)
	{
		action1 = Widget<ToggleCheck_PAction>(parent, "action1");
		action2 = Widget<ToggleCheck_PAction>(parent, "action2");
		foreach (ToggleCheck_PAction a in new ToggleCheck_PAction[] { action1, action2 })
		{
			a.gameObject.AddComponent<UISprite>();
			a.gameObject.AddComponent<BoxCollider>();
		}
		action1.other = action2;
		action2.other = action1;
	}
}
