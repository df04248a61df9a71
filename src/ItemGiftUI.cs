/*
 * Item gift purchase panel: the buy button starts a payment and closes the panel at once, and
 * IosPay grants the item gift through NativeCallBack only when the payment reports success.
 */
using UnityEngine;

public class ItemGiftUI : MonoBehaviour {

    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject buyBtn;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(closeBtn).onClick += delegate(GameObject go) {
            PanelManager.S.Remove(PanelID.PANEL_ITEMGIFT);
        };

        UIEventListener.Get(buyBtn).onClick += delegate(GameObject go) {
            GlobalFunctions.DKPay(18f, 2166,"道具大礼包", 270, IosPay);
            PanelManager.S.Remove(PanelID.PANEL_ITEMGIFT);
        };
	}

    void IosPay(bool success)
    {
        if (success)
        {
            UserData.Instance.GetComponent<NativeCallBack>().DKOnPayItemgiftSuccess(PayWay.IOS, "270");
        }
    }
}
