/*
 * Shows a banner sprite that depends on whether the item gift has been claimed (getItemGift 0 or
 * not). Clicking opens the item-gift panel while it is unclaimed, and otherwise starts a diamond
 * purchase with fixed arguments; OnPaySuccess adds 370 diamonds to the total and saves the base
 * data.
 */
using UnityEngine;

public class BannerItemUI : MonoBehaviour {

    [SerializeField]
    UISprite bannerSpr;


	public static BannerItemUI S = null;
	
	void Awake()
	{
		S = this;
	}
	
	void OnDestroy()
	{
		S = null;
	}

	void Start () {
        Refresh();
	}

    void OnClick()
    {
        if (UserData.Instance.baseData.getItemGift == 0)
        {
            PanelManager.S.Load(PanelID.PANEL_ITEMGIFT, 5);
        }
        else
        {
            PayUtils.Instance.buyDiamond(30, 370);
        }
    }

    void OnPaySuccess()
    {
        UserData data = UserData.Instance;
        data.baseData.sumDiamondNum += 370;
        data.RefreshBase();
    }

    public void Refresh()
    {
        if (UserData.Instance.baseData.getItemGift == 0)
        {
            bannerSpr.spriteName = "ITEM";
        }
        else
        {
            bannerSpr.spriteName = "DIA";
        }
        bannerSpr.MakePixelPerfect();
    }
}
