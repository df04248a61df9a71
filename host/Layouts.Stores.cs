// The stores' and gift packs' prefabs: the character gift, the limited-time offer, the
// discount store and the endless gift (the store pop-ups and the super, item and VIP packs are shared).
using UnityEngine;

public static partial class Layouts
{
	static partial void RegisterStores()
	{
		Parts.Add(typeof(DiscountBtn));
		Panel<CharGiftUI>(PanelID.PANEL_CHARGIFT);
		// The offer's background is found by name.
		Panel<LimitTimeGiftUI>(PanelID.PANEL_TIMEGIFT, g => Widget<UISprite>(g.gameObject, "BgSprite"));
		Panel<DiscountStoreUI>(PanelID.PANEL_DISCOUNT_STORE, d => Set(d, "tabs", Tabs(d.gameObject, 3)));
		Panel<EndlessGiftUI>(PanelID.PANEL_ENDLESSGIFT);
	}

	/// <summary>A row of tabs under one parent, as UITab unselects its siblings.</summary>
	public static UITab[] Tabs(GameObject parent, int count)
	{
		GameObject row = Child(parent, "tabs");
		UITab[] tabs = new UITab[count];
		for (int i = 0; i < count; i++)
		{
			tabs[i] = Fill(Widget<UITab>(row, "tab" + i));
		}
		return tabs;
	}
}
