/*
 * Renders one row of the mail list and turns a click on it into a reward claim. Set fills the row
 * from a Message and keeps the message's id, type, items and amount. For any type but "3", OnClick
 * hands items and amount to MessageView.Instance.AddItemList and then calls updataById, which
 * empties the shown lists. Child widgets are looked up on the first Set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageItem : MonoBehaviour
{
    string id = string.Empty;
    string type = string.Empty;
    string items = string.Empty;
    string amout = string.Empty;
	bool initialized;
	UILabel text_username;
	UILabel text_type;
    UILabel text_message;
	HttpImageView imgPic;
	UISprite imgMedal;

	private void InitObjs()
	{
        text_username = transform.FindChild("Label_Nick").GetComponent<UILabel>();
		text_type = transform.FindChild("Label_Score").GetComponent<UILabel>();
        text_message = transform.FindChild("Label_Rank").GetComponent<UILabel>();
		imgPic = transform.GetComponentInChildren<HttpImageView>();
		imgMedal = transform.GetComponentInChildren<UISprite>();
		initialized = true;
	}

	void Update () {
	
	}

    void OnClick()
    {
        // Type "3" is the type MessageView gives to rows built from notices, so clicking one of
        // those rows does nothing.
        if (type == "3")
        {
        }
        else
        {
            Debug.LogError("!!!!!!!!" + items + "!!!!!!"+ amout);
            MessageView.Instance.AddItemList(items, amout);
            MessageView.Instance.updataById(id,type);
        }
    }

    static Dictionary<string, int> li;
    public void Set(Message m)
    {
        name = "Item_" + m.userId;
        if (!initialized)
        {
            InitObjs();
        }

        this.text_message.text = m.username;
        // Elapsed time is split into whole units by integer division, and the largest nonzero unit
        // is shown; m.time is read as milliseconds since 1970. For a gap of 7,500,000 ms: sec
        // 7500, min 125, hou 2, day 0, so the label reads 2 followed by the UI_MAIL_HOU text.
        long nowTime = (long)(DateTime.Now - DateTime.Parse("1970-1-1")).TotalMilliseconds;
        nowTime = nowTime - m.time;
        long sec = nowTime / 1000;
        long min = sec / 60;
        long hou = min / 60;
        long day = hou / 24;
        if (day > 0)
            this.text_username.text = day + TextResManager.instance.Get("UI_MAIL_DAY");
        else if (hou > 0)
            this.text_username.text = hou + TextResManager.instance.Get("UI_MAIL_HOU");
        else if (min > 0)
            this.text_username.text = min + TextResManager.instance.Get("UI_MAIL_MIN");
        else
            this.text_username.text = sec + TextResManager.instance.Get("UI_MAIL_SEC");
        this.text_type.text = m.message;
        this.id = m._id;
        imgPic.url = string.Empty;
        imgPic.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        type = m.type;
        items = m.items;
        amout = m.amount;
        switch(type) 
        {
            default:
                imgMedal.spriteName = "tili";
                break;
        }
	}
}
