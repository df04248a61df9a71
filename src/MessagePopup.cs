/*
 * Shows a modal message in either an OK/Cancel layout or a compact layout with no buttons, and
 * passes the player's answer to callbacks the caller supplies. PopupMessage loads the popup panel
 * through PanelManager and then works on the static instance that Awake registered, so that load
 * must bring the panel's object to life first. Each send method removes the panel before it runs
 * the stored callback.
 */
using UnityEngine;

public class MessagePopup : MonoBehaviour {
	public delegate void OnPopupOk ();
	public delegate void OnPopupCancel ();

	private OnPopupOk onPopupOk;
	private OnPopupCancel onPopupCancel;

	[SerializeField]
	private UILabel msg;
	[SerializeField]
	private UISprite bg1, bg2, bg3;
	[SerializeField]
    public UISprite certainSpr;

	[SerializeField]
	private GameObject btn_ok;
	[SerializeField]
	private GameObject btn_cancel;

	public static MessagePopup instance;
	public string message = string.Empty;
	public bool is_ok_cancel = true;
	
	void Awake() {
		instance = this;
	}
	
	void OnDestroy() {
		instance = null;
	}

	// Use this for initialization
	void Start () {
		// PopupMessage stores its layout choice in is_ok_cancel through SetupButtons, so when
		// Start runs later it reapplies that same layout.
		SetupButtons(is_ok_cancel);
	}

	/// <summary>
	/// The OK/Cancel layout activates both buttons and scales the three backgrounds to heights 300,
	/// 278 and 250. The other layout hides both buttons and shortens the backgrounds to 220, 198
	/// and 170.
	/// </summary>
	private void SetupButtons(bool isOkCencel) {
		is_ok_cancel = isOkCencel;
		
		if (isOkCencel)
		{
			btn_cancel.SetActive(true);
			btn_ok.SetActive(true);
			bg1.transform.localScale = new Vector3(440f,300f,1f);
			bg2.transform.localScale = new Vector3(416f,278f,1f);
			bg3.transform.localScale = new Vector3(400f,250f,1f);
		}
		else
		{
			btn_cancel.SetActive(false);
			btn_ok.SetActive(false);
			bg1.transform.localScale = new Vector3(438f,220f,1f);
			bg2.transform.localScale = new Vector3(416f,198f,1f);
			bg3.transform.localScale = new Vector3(400f,170f,1f);
		}
	}
	
	public static void PopupMessage(string message, bool okCancel = false,
	                                OnPopupOk onOk = null, OnPopupCancel onCencel = null,
	                                CertainType type = CertainType.NORMAL,int deep = -490) {
		//! load popup.
		PanelManager.S.Load(PanelID.PANEL_POPUP, 1, false);
		// deep becomes the z position, which is -490 when the caller passes none.
		instance.transform.localPosition = new Vector3(0,0,deep);

		instance.SetupButtons(okCancel);
		instance.onPopupOk = onOk;
		instance.onPopupCancel = onCencel;
		instance.msg.text = message;
        // Types other than NORMAL and ONCELOCK leave the confirm sprite as it was;
        // MakePixelPerfect resizes it to the newly chosen sprite.
        switch (type)
        {
            case CertainType.NORMAL:
                instance.certainSpr.spriteName = "btn1";
                instance.certainSpr.MakePixelPerfect();
                break;
            case CertainType.ONCELOCK:
                instance.certainSpr.spriteName = "oncelock";
                instance.certainSpr.MakePixelPerfect();
                break;
        }
	}

	public void SendOkMessage() {
		// Without the OK/Cancel layout the close path runs instead, which also removes the panel
		// and then calls the OK callback.
		if (!is_ok_cancel)
		{
			SendCloseMessage();
			return;
		}

		PanelManager.S.Remove(PanelID.PANEL_POPUP);
		if (onPopupOk != null)
			onPopupOk();
	}
	
	public void SendCancelMessage() {
		PanelManager.S.Remove(PanelID.PANEL_POPUP);

		if (onPopupCancel != null)
			onPopupCancel();
	}

	public void SendCloseMessage() {
		PanelManager.S.Remove(PanelID.PANEL_POPUP);
		
		if (onPopupOk != null)
			onPopupOk();		
	}
}
