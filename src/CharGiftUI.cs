/*
 * Gift panel for a one-time character pack. The buy button starts a payment only while getChrGift
 * is 0, otherwise alerts that the pack was already claimed, and closes the panel either way.
 * IosPay, the payment callback, hands a success to NativeCallBack on the UserData object.
 */
using UnityEngine;

public class CharGiftUI : MonoBehaviour {

    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject buyBtn;


    void Start()
    {

		UIEventListener.Get (closeBtn).onClick += (GameObject go) => {

			PanelManager.S.Remove (PanelID.PANEL_CHARGIFT);
		};

        UIEventListener.Get(buyBtn).onClick += (GameObject go) =>
        {
            UserData data = UserData.Instance;
            if (data.exData1.getChrGift == 0)
            {
				GlobalFunctions.DKPay(30.0f,3208,"角色大礼包",380,IosPay);
            }
            else
            {
                GameAlert.Show("已经领取过角色大礼包");
            }
            PanelManager.S.Remove(PanelID.PANEL_CHARGIFT);
        };
    }

	void IosPay(bool success)
	{
		if (success) {
			UserData.Instance.GetComponent<NativeCallBack> ().DKOnPayCharGiftSuccess ();
		}

	}

}
