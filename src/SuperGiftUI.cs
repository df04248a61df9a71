/*
 * Runs a paid gift pack popup. Closing it removes the panel and runs the optional cancelSupergift
 * callback. Buying starts a payment through GlobalFunctions.DKPay and closes the popup at once,
 * and IosPay grants the pack through NativeCallBack only when the payment reports success.
 */
using UnityEngine;

public class SuperGiftUI : MonoBehaviour 
{
    [SerializeField] private GameObject closeBtn;
    [SerializeField] private GameObject buyBtn;

    public delegate void CancelSupergift();
    /// <summary>
    /// Assigned by whoever opens the popup and invoked only on close, never after buying.
    /// </summary>
    public CancelSupergift cancelSupergift;

	// Use this for initialization
	void Start () 
    {
	    UIEventListener.Get(closeBtn).onClick += (GameObject go) =>
        {
            PanelManager.S.Remove(PanelID.PANEL_SUPERGIFT);

            if(cancelSupergift != null)
            {
                cancelSupergift();
            }
        };

        UIEventListener.Get(buyBtn).onClick += (GameObject go) =>
        {
            Debug.LogError("buy btn click");


            GlobalFunctions.DKPay(30.0f, 2161, "超值钻石大礼包", 180, IosPay);
		PanelManager.S.Remove(PanelID.PANEL_SUPERGIFT);
        };
	}

    private void IosPay(bool success)
    {
        if(success)
        {
		(UserData.Instance.gameObject.GetComponent<NativeCallBack>()).DKOnPaySupergiftSuccess(PayWay.IOS, "180", string.Empty, string.Empty);

        }

    }
}
