/*
 * Gold VIP panel. Non-VIPs see the buy and close buttons, and VIPs see only the reward button, so
 * a VIP can leave the panel only by claiming. Buying starts a payment and closes the panel at
 * once, and OnPayDia grants VIP through NativeCallBack on success. Claiming reuses that same grant
 * call, then either opens the sign-in panel with its notice enabled or refreshes the main-menu
 * notice.
 */
using UnityEngine;

public class GoldVIPUI : MonoBehaviour
{

    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject buyBtn;
    [SerializeField]
    private GameObject rwdBtn;

    // Use this for initialization
    void Start()
    {

        if (UserData.Instance.exData1.isGoldVip)
        {
            buyBtn.SetActive(false);
            rwdBtn.SetActive(true);
            closeBtn.SetActive(false);
        }
        else
        {
            buyBtn.SetActive(true);
            rwdBtn.SetActive(false);
            closeBtn.SetActive(true);
        }
        UIEventListener.Get(closeBtn).onClick += delegate(GameObject go)
        {
            PanelManager.S.Remove(PanelID.PANEL_GOLDVIP);
        };

        // The panel is removed right after DKPay returns, so OnPayDia may run after this panel is
        // gone; it uses only UserData and none of this panel's objects.
        UIEventListener.Get(buyBtn).onClick += delegate(GameObject go)
        {
            GlobalFunctions.DKPay(12f, 3454,"黄金VIP大礼包", 180, OnPayDia);
            PanelManager.S.Remove(PanelID.PANEL_GOLDVIP);
        };
        UIEventListener.Get(rwdBtn).onClick += delegate(GameObject go)
        {
            PanelManager.S.Remove(PanelID.PANEL_GOLDVIP);
            UserData.Instance.GetComponent<NativeCallBack>().DKOnPayGoldVipSuccess();
            if (UserData.Instance.baseData.hasSigned == 0)
            {
                GameObject signUi = PanelManager.S.Load(PanelID.PANEL_SIGN, 12);
                signUi.GetComponent<SignUI>().showNotice = true;
            }
            else
            {
                MainMenuCommon.S.RefreshNotice();
            }
        };
    }

    public void OnPayDia(bool success)
    {
        if (success)
        {
            UserData.Instance.GetComponent<NativeCallBack>().DKOnPayGoldVipSuccess();
        }
    }
}
