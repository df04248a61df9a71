/*
 * Lets the player redeem an activation code. The OK button first rejects empty text; it and the
 * input's submit both send the text to GameServer and close the panel at once. OnActionNum handles
 * the server reply later, and a success reply triggers a mail refresh through MainMenuCommon.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class ExchangeCodeUI : MonoBehaviour {

    [SerializeField]
    private UIInput input;
    [SerializeField]
    private GameObject okBtn;
    [SerializeField]
    private GameObject cancelBtn;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(okBtn).onClick += delegate(GameObject go) { 
            if (string.IsNullOrEmpty(input.text))
            {
                GameAlert.Show("请选输入激活码！");
            }
            else
            {
                GameServer.Instance.UpdateActionNum(input.text, OnActionNum);
                PanelManager.S.Remove(PanelID.PANEL_EXCHANGE_CODE);
            }
        };
        UIEventListener.Get(cancelBtn).onClick += delegate(GameObject go) {
            PanelManager.S.Remove(PanelID.PANEL_EXCHANGE_CODE);
        };
        UIEventListener.Get(input.gameObject).onSubmit += delegate(GameObject go) {
            GameServer.Instance.UpdateActionNum(input.text, OnActionNum);
            PanelManager.S.Remove(PanelID.PANEL_EXCHANGE_CODE);
        };
	}

    void OnActionNum(WWW www)
    {
        // The reply body is JSON whose "result" field must read exactly "success"; any other value
        // is shown to the player as it is.
        Dictionary<string, object> result = Json.Deserialize(www.text) as Dictionary<string, object>;
        string status = result["result"].ToString();
        if (!status.Equals("success"))
        {
            GameAlert.Show("status: " + status);
            return;
        }
        GameAlert.Show("领取成功,请到邮件查收！");
        // Refetches messages so the redeemed reward appears in the mail list.
        GameServer.Instance.GetMessage(MainMenuCommon.S.OnMessage);
    }

}
