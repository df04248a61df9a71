/*
 * One row in the mail list, used both for friend or system messages and for notices. The current
 * tab is read from the parent UIMailUI at each click. A notice row opens the notice panel. A
 * message row asks the server to delete the message and, once that succeeds, removes it from the
 * parent's list and grants the attached rewards to the user data.
 */
using UnityEngine;

public class UIMailDragItem : MonoBehaviour {

	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel descLabel;
	[SerializeField] UILabel timeLabel;
	[SerializeField] UISprite headSpr;
    [SerializeField] UISprite iconSpr;
    [SerializeField] UILabel amountLabel;
    [SerializeField] UISprite amountSpr;

	Message message;
    Notice notice;
	
	/// <summary>
	/// Read from the parent panel each time, so a row follows tab switches without being refreshed;
	/// it expects a UIMailUI above it.
	/// </summary>
	UIMailUI.State state
	{
		get{
			UIMailUI ui = NGUITools.FindInParents<UIMailUI>(this.gameObject);
			return ui.state;
		}
	}

    public void Refresh(Message msg)
    {
		message = msg;
		titleLabel.text = msg.username;
		descLabel.text = msg.message;
        amountLabel.enabled = true;
        amountSpr.enabled = true;
        amountLabel.text = msg.amount;
        // A time of 0 is shown as today, and any other value as that many days ago.
        if (msg.time == 0)
        {
            timeLabel.text = "当天";
        }
        else
        {
            timeLabel.text = msg.time + "天前";
        }
	}

    public void Refresh(Notice not)
    {
        notice = not;
        titleLabel.text = not.title;
        descLabel.text = not.noticeName;
        // Notices carry no reward amount, so the amount widgets are hidden.
        amountSpr.enabled = false;
        amountLabel.enabled = false;
        if (not.time == 0)
        {
            timeLabel.text = "当天";
        }
        else
        {
            timeLabel.text = not.time + "天前";
        }
    }

    /// <summary>
    /// Position of this row's notice in the parent's notice list, as passed to NoticeUI. If several
    /// entries match, the last one wins; with no match the result is 0.
    /// </summary>
    private int noticeIndex
    {
        get {
            int idx = 0;
            UIMailUI ui = NGUITools.FindInParents<UIMailUI>(this.gameObject);
            for (int i = 0; i < ui.allNoticeArray.Count; i++)
            {
                if (ui.allNoticeArray[i] == notice)
                {
                    idx = i;
                }
            }
            return idx;
        }
    }

    private void OnClick()
    {
        UIMailUI ui = NGUITools.FindInParents<UIMailUI>(this.gameObject);
        if (ui == null)
        {
            Debug.LogError("not find UIMailUI");
            return;
        }
        if (state == UIMailUI.State.NOTICE)
        {
            GameObject ng = PanelManager.S.Load(PanelID.PANEL_NOTICEUI, 18);
            NoticeUI nui =  ng.GetComponent<NoticeUI>();
            nui.Refresh(noticeIndex);
        }
        else if (state == UIMailUI.State.FRIEND)
        {
            // Without a connection nothing is sent, and the message stays in the list.
            if (!GameServer.checkConnection())
            {
                GameAlert.Show("当前没有网络");
                return;
            }
            GameServer.Instance.deleteOneMessage(message._id, OnFriDeleteMsg);
        }
        else if (state == UIMailUI.State.SYSTEM)
        {
            if (!GameServer.checkConnection())
            {
                GameAlert.Show("当前没有网络");
                return;
            }
            GameServer.Instance.deleteOneMessage(message._id, OnSysDeleteMsg);        
        }
    }

    /// <summary>
    /// The parent removes the row by id before the rewards are granted; on a network error neither
    /// happens and the message remains.
    /// </summary>
    void OnFriDeleteMsg(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            var ui = NGUITools.FindInParents<UIMailUI>(this.gameObject);
            if (ui != null)
            {
                ui.ClickFriend(message._id);
            }
            GetRwd();
        }
        else
        {
            Debug.LogError("WWW " + www.error);
            GameAlert.Show("网络异常，请确保网络连接正常再试");
        }
    }

    void OnSysDeleteMsg(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            var ui = NGUITools.FindInParents<UIMailUI>(this.gameObject);
            if (ui != null)
            {
                ui.ClickSys(message._id);
            }
            GetRwd();
        }
        else
        {
            Debug.LogError("WWW " + www.error);
            GameAlert.Show("网络异常，请确保网络连接正常再试");
        }
    }

    /// <summary>
    /// items and amount are parallel ';'-separated lists matched by position. The part of each item
    /// before '_' picks the reward kind: C coins, E crayonNum, D sumDiamondNum, and anything else
    /// an item whose id follows the '_'. For example, items "C;P_12" with amount "100;2" add 100
    /// coins and 2 of item 12. An amount that fails to parse counts as 0; an exception is logged,
    /// and earlier entries stay granted.
    /// </summary>
    void GetRwd()
    {
        try
        {
            var ud = UserData.Instance;

            string itm = message.items;
            string[] st = itm.Split(';');
            string amo = message.amount;
            string[] vt = amo.Split(';');
            for (int i = 0; i < st.Length; i++)
            {
                string[] s1 = st[i].Split('_');
                int amount = 0;
                int.TryParse(vt[i], out amount);
                if (s1[0] == "C")
                {
                    ud.baseData.coinNum += amount;
                    ud.RefreshBase();
                    GameAlert.Show("金币增加" + amount);
                }
                else if (s1[0] == "E")
                {
                    ud.baseData.crayonNum += amount;
                    ud.RefreshBase();
                    GameAlert.Show("获得饼干" + amount);
                }
                else if (s1[0] == "D")
                {
                    ud.baseData.sumDiamondNum += amount;
                    ud.RefreshBase();
                    GameAlert.Show("钻石增加" + amount);
                }
                else
                {
                    int id = 0;
                    int.TryParse(s1[1], out id);
                    ud.AddItemCnt(id, amount);
                    string name = "道具" + id;
                    if (ItemManager.S.dic.ContainsKey(id))
                    {
                        name = ItemManager.S.dic[id].name;
                    }
                    GameAlert.Show("获得" + name + " X" + amount);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("error: " + e.Message);
        }
    }

}
