// The pet panels: the pet screen and the merge picker (six tabs, the card and shard
// templates their grids copy), lottery, reward, merge, count, detail and book.
using UnityEngine;

public static partial class Layouts
{
	static partial void RegisterPets()
	{
		Panel<UIPetPanel>(PanelID.PANEL_UI_PET, p =>
		{
			Set(p, "tabs", PetTabs(p.gameObject));
			Set(p, "petItem", PetCard());
			Set(p, "chipItem", PetChip(null, "chip").gameObject);
		});
		Panel<PetSelectPanel>(PanelID.PANEL_SELECTPET, p =>
		{
			Set(p, "tabs", PetTabs(p.gameObject));
			Set(p, "petItem", PetCard());
			Set(p, "chipItem", PetChip(null, "chip").gameObject);
		});
		Panel<UIPetLottery>(PanelID.PANEL_PET_LOTTERY);
		// One result, or ten for a ten-draw.
		Panel<UIPetRwd>(PanelID.PANEL_PET_RWD, r => Set(r, "groupItem", Widgets<PetRwdItem>(r.gameObject, "groupItem", 10)));
		// Five material slots (a shard item whose name sits in its petGroup), the fading background.
		Panel<PetMergePanel>(PanelID.PANEL_PET_MERGE, m =>
		{
			GameObject[] slots = new GameObject[5];
			for (int i = 0; i < slots.Length; i++)
			{
				PetChipsItem slot = PetChip(m.gameObject, "slot" + i);
				slot.gameObject.AddComponent<TweenPosition>().enabled = false;
				slot.nameLabel.transform.parent = Child(slot.gameObject, "petGroup").transform;
				slots[i] = slot.gameObject;
			}
			Set(m, "petAddBtn", slots);
			GameObject bg = Child(m.gameObject, "backgroud");
			bg.AddComponent<TweenAlpha>().enabled = false;
			bg.SetActive(false);
			Set(m, "backgroud", bg);
		});
		Panel<SelectCountPanel>(PanelID.PANEL_SELECT_COUNT);
		Panel<PetDetailPanel>(PanelID.PANEL_PET_DETAIL);
		Panel<PetBooksPanel>(PanelID.PANEL_PET_BOOKS, b => Set(b, "petItemObj", PetChip(null, "chip").gameObject));
	}

	// The tab row: all, the four ranks, shards; each with its hidden red dot.
	static UITab[] PetTabs(GameObject panel)
	{
		GameObject row = Child(panel, "tabs");
		UITab[] tabs = new UITab[6];
		for (int i = 0; i < tabs.Length; i++)
		{
			GameObject tab = Child(row, "tab" + i);
			Child(tab, "redpoint").SetActive(false);
			tabs[i] = Fill(tab.AddComponent<UITab>());
		}
		return tabs;
	}

	// The pet card template (a prefab of its own).
	static GameObject PetCard()
	{
		return Fill(new GameObject("card").AddComponent<PetInfoCard>()).gameObject;
	}

	// A shard item: its type icon is a sprite object, and the effect sits beside its select sprite.
	static PetChipsItem PetChip(GameObject parent, string name)
	{
		GameObject go = parent == null ? new GameObject(name) : Child(parent, name);
		PetChipsItem chip = go.AddComponent<PetChipsItem>();
		Child(go, "eff");
		chip.selSprite = Widget<UISprite>(go, "selSprite");
		chip.typeIcon = Child(go, "typeIcon");
		chip.typeIcon.AddComponent<UISprite>();
		return Fill(chip);
	}
}
