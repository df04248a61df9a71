/*
 * Limited-time offer popup whose content depends on limitTimeType. The opener sets that field,
 * then calls RefreshLimitTimeUI to pick the background sprite and the price badge. The buy button
 * sends three types through DKPay and TIME2 through a diamond payment whose result returns in
 * OnPayCall, then closes the popup.
 */
using UnityEngine;

public class LimitTimeGiftUI : MonoBehaviour
{
    public enum LimitTimeType
    {
        TIME1, TIME2, TIME3, TIME4
    }
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject buyBtn;
    [SerializeField]
    private GameObject Dia80;
    [SerializeField]
    private GameObject Yuan10;

    /// <summary>
    /// Public so the opener can set it after loading; the buy handler reads it only when clicked,
    /// so a later change still takes effect.
    /// </summary>
    public LimitTimeType limitTimeType;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(closeBtn).onClick += delegate(GameObject go)
        {
            PanelManager.S.Remove(PanelID.PANEL_TIMEGIFT);
        };

        UIEventListener.Get(buyBtn).onClick += delegate(GameObject go)
        {
            if (limitTimeType == LimitTimeType.TIME1)
            {
                GlobalFunctions.DKPay(10, 3349, "太空小新（限时折扣）", 0);
            }
            else if (limitTimeType == LimitTimeType.TIME2)
            {
                GlobalFunctions.PayDiamond(80, OnPayCall, 2);
            }
            else if (limitTimeType == LimitTimeType.TIME3)
            {
                GlobalFunctions.DKPay(12, 4281, "小葵（限时折扣）", 0);
            }
            else
            {
                GlobalFunctions.DKPay(12,4287, "宠物礼包", 0);
            }

            PanelManager.S.Remove(PanelID.PANEL_TIMEGIFT);

        };
    }

    private void Update() 
    { 
    }

    public void RefreshLimitTimeUI()
    {
        UISprite spr = transform.Find("BgSprite").GetComponent<UISprite>();
        // Only TIME2 shows the Dia80 badge; every other type shows Yuan10.
        if (limitTimeType == LimitTimeType.TIME2)
        {
            Yuan10.SetActive(false);
            Dia80.SetActive(true);
        }
        else
        {
            Yuan10.SetActive(true);
            Dia80.SetActive(false);
        }

        if (limitTimeType == LimitTimeType.TIME1)
            spr.spriteName = "timeBg1";
        else if (limitTimeType == LimitTimeType.TIME2)
            spr.spriteName = "timeBg2";
        else if (limitTimeType == LimitTimeType.TIME3)
            spr.spriteName = "xiaokuiGift";
        else
            spr.spriteName = "petGift";
    }

    void OnPayCall(int para, object par)
    {
        // par is unboxed to a slot index, defaulting to 0 when null; only para 0 applies the
        // unlock, and indexes other than 1 and 2 unlock without an alert.
        int index = 0;
        if (par != null)
        {
            index = (int)par;
        }
        if (para == 0)
        {
            if (index == 1)
            {
                GameAlert.Show("已解锁白银卡槽");
            }
            else if (index == 2)
            {
                GameAlert.Show("已解锁黄金卡槽");
            }
            UserData.Instance.baseData.UpdateSlotUnlock(index, 1);
            // Refreshes the pay entry panel only if an object with that exact name exists in the
            // scene.
            GameObject limitGo = GameObject.Find("LimitTimePay_android");
            LimitTimePayUI limit = limitGo != null ? limitGo.GetComponent<LimitTimePayUI>() : null;
            if (limit != null) limit.RefreshUI();
        }
    }
}
