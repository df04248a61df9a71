/*
 * Mail panel with three tabs: friend and system messages, whose lists are held by MainMenuCommon,
 * and notices, which this panel fetches into allNoticeArray. Each tab switch sets state and
 * rebuilds the grid by destroying all rows and creating one row per entry from drag_temp. Rows
 * call back into ClickFriend, ClickSys or ClickNotice to drop single entries, while the
 * collect-all button empties the whole list at once and grants rewards when the server confirms.
 * Server replies update the shared lists and the badge counts on the tabs.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class UIMailUI : MonoBehaviour 
{

	[SerializeField] GameObject closeObj;
    [SerializeField] GameObject logoutBtn;
    [SerializeField] GameObject allBtn;
    [SerializeField] GameObject grid;
    [SerializeField] GameObject grid_null;
	[SerializeField] UIMailDragItem drag_temp;
    [SerializeField] UITab[] tabs;
    [SerializeField] GameObject friendCntObj;
    [SerializeField] GameObject sysCntObj;
    
	/// <summary>
	/// Read by each row to decide what a click does, and cast to int as the category sent with
	/// deleteAllMessage.
	/// </summary>
	[HideInInspector] public State state = State.FRIEND;
    public List<Notice> allNoticeArray = new List<Notice>();

    /// <summary>
    /// Rows currently created under grid; ClearAllItems destroys exactly these.
    /// </summary>
    private List<GameObject> grids = new List<GameObject>();


    private void Start()
    {
		// Tab indices 0, 1 and 2 map to friend, system and notice; the notice tab draws nothing
		// until the server reply arrives.
		UIEventListener.Get (tabs [0].gameObject).onClick += delegate(GameObject go) {
			state = State.FRIEND;
			RefreshFriend();
		};
		UIEventListener.Get (tabs [1].gameObject).onClick += delegate(GameObject go) {
			state = State.SYSTEM;
			RefreshSys();
		};
        UIEventListener.Get(tabs[2].gameObject).onClick += delegate(GameObject go)
        {
            state = State.NOTICE;
            GameServer.Instance.GetNotice(1, OnNotice);
        };

		// Closing and logging out both remove the panel and fetch messages again through
		// MainMenuCommon's own handler, not OnMessage.
		UIEventListener.Get (closeObj).onClick += delegate(GameObject go) {		
			PanelManager.S.Remove(PanelID.PANEL_MAIL);
            GameServer.Instance.GetMessage(MainMenuCommon.S.OnMessage);
		};

        UIEventListener.Get(logoutBtn).onClick += delegate(GameObject go)
        {
            PanelManager.S.Remove(PanelID.PANEL_MAIL);
            GameServer.Instance.GetMessage(MainMenuCommon.S.OnMessage);
        };

        UIEventListener.Get(allBtn).onClick += delegate(GameObject go)
        {
            DeletaAll();
        };
	}

    /// <summary>
    /// Entry point after the panel is loaded: selects the friend tab and fetches messages, which
    /// OnMessage then draws.
    /// </summary>
    public void Refresh()
    {
		state = State.FRIEND;
		tabs [0].Set (true);
		GameServer.Instance.GetMessage (OnMessage);
	}

    private void RefreshCnts()
    {
        if (MainMenuCommon.S.friendMessagerArray.Count > 0)
        {
			friendCntObj.gameObject.SetActive(true);
			friendCntObj.GetComponentInChildren<UILabel>().text = MainMenuCommon.S.friendMessagerArray.Count.ToString();
		} else {
			friendCntObj.gameObject.SetActive(false);
		}

        if (MainMenuCommon.S.sysMessageArray.Count > 0)
        {
            sysCntObj.SetActive(true);
            sysCntObj.GetComponentInChildren<UILabel>().text = MainMenuCommon.S.sysMessageArray.Count.ToString();
        }
        else
        {
            sysCntObj.SetActive(false);
        }
	}

    /// <summary>
    /// Empties the list before the server delete is sent and grants the rewards only once the
    /// delete succeeds; a failed delete fetches the messages again.
    /// </summary>
    public void DeletaAll()
    {
        if (state == State.FRIEND)
        {
            // The entries are copied before the list is cleared, because the callback grants
            // rewards from this copy after the list is empty.
            var items = MainMenuCommon.S.friendMessagerArray.ToArray();
            MainMenuCommon.S.friendMessagerArray.Clear();
            RefreshFriend();
            GameServer.Instance.deleteAllMessage((int)state, OnDetAll(items));
        }
        else if (state == State.SYSTEM)
        {
            var items = MainMenuCommon.S.sysMessageArray.ToArray();
            MainMenuCommon.S.sysMessageArray.Clear();
            RefreshSys();
            GameServer.Instance.deleteAllMessage((int)state, OnDetAll(items));
        }
    }

    /// <summary>
    /// Builds the callback for deleteAllMessage around the captured entries. On an error nothing is
    /// granted, and the messages are fetched again so the emptied list is refilled. On success each
    /// entry's rewards are granted before the alert and the badge update.
    /// </summary>
    GameServer.OnResponse OnDetAll(Message[] items)
    {
        return delegate(WWW www)
        {
            if (www.error != null)
            {
                GameServer.Instance.GetMessage(OnMessage);
                return;
            }
            foreach (var item in items)
            {
                GetRwd(item);
            }
            OnDetAll(www);
        };
    }

    void OnDetAll(WWW www)
    {
        GameAlert.Show("全部收取");
        RefreshCnts();
    }

    /// <summary>
    /// Same reward parsing as the row's own GetRwd: lists split on ';' and matched by position,
    /// with the part before '_' choosing coins (C), crayonNum (E), sumDiamondNum (D) or an item id.
    /// An amount that cannot be parsed gives 0, and an exception stops the remaining entries of
    /// that message.
    /// </summary>
    void GetRwd(Message message)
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
	
	/// <summary>
	/// Replaces the shared message lists from the reply's data array and redraws the friend or
	/// system tab; on the notice tab the grid is cleared instead. Badges are refreshed for any
	/// reply without an error, even one that lacks data.
	/// </summary>
	void OnMessage(WWW www)
    {
		if (www.error == null) {
			Dictionary<string,object>  dict = Json.Deserialize (www.text) as Dictionary<string,object> ;
			if(dict.ContainsKey("data"))
			{			
				MainMenuCommon.S.ReadMessageData(dict["data"] as List<object>);
				if(state == State.FRIEND)
				{
					RefreshFriend();
				}else if(state == State.SYSTEM)
				{
					RefreshSys();
				}else{
					ClearAllItems();
				}
			}
			RefreshCnts();
		}
	}

    /// <summary>
    /// GetNotice's reply replaces allNoticeArray; the grid is redrawn only if the notice tab is
    /// still selected when the reply arrives.
    /// </summary>
    void OnNotice(WWW www)
    {
        if (www.error == null)
        {
            Dictionary<string, object> dict = Json.Deserialize(www.text) as Dictionary<string, object> ;
            ReadNoticeData(dict["data"] as List<object>);
            if (state == State.NOTICE)
            {
                RefreshNotice();
            }
        }
    }

    /// <summary>
    /// Clears first, so each reply replaces the list; entries that readNoticeItemData rejects are
    /// dropped.
    /// </summary>
    public void ReadNoticeData(List<object> notice_list)
    {
        allNoticeArray.Clear();
        foreach (Dictionary<string,object> item in notice_list)
        {
            Notice m = new Notice();
            if (m.readNoticeItemData(item))
            {
                allNoticeArray.Add(m);
            }
        }
    }

	/// <summary>
	/// Removes only the first entry with the id. The break ends the loop right after the removal,
	/// so the enumeration does not continue over the changed list. The grid and badges are then
	/// rebuilt.
	/// </summary>
	public void ClickFriend(string id)
	{
		foreach (var item in MainMenuCommon.S.friendMessagerArray) {
			if(item._id == id)
			{
				MainMenuCommon.S.friendMessagerArray.Remove(item);
				break;
			}
		}
		RefreshFriend ();
		RefreshCnts ();
	}

	public void ClickSys(string id)
	{
		foreach (var item in MainMenuCommon.S.sysMessageArray) {
			if(item._id == id)
			{
				MainMenuCommon.S.sysMessageArray.Remove(item);
				break;
			}
		}
		RefreshSys ();
		RefreshCnts ();
	}

    public void ClickNotice(string id)
    {
        foreach (var item in allNoticeArray)
        {
            if (item._id == id)
            {
                allNoticeArray.Remove(item);
                break;
            }
        }
        RefreshNotice();
    }

    /// <summary>
    /// Rows are laid out 90 units apart from y = 70 downward: row 0 at 70, row 1 at -20, row 2 at
    /// -110, inside a 750 by 250 clip range. An empty list shows the placeholder instead of the
    /// grid.
    /// </summary>
    private void RefreshFriend()
    {
		ClearAllItems ();
        grid.transform.localPosition = new Vector3 (0, 0, -2);
        grid.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 750, 250);
        var cnt = MainMenuCommon.S.friendMessagerArray.Count;
        ShowGrid(cnt <= 0);
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                GameObject gd = NGUITools.AddChild(grid, drag_temp.gameObject);
                int x = 70 - 90 * i;
                gd.transform.localPosition = new Vector3(0, x, 0);
                UIMailDragItem item = gd.GetComponent<UIMailDragItem>();
                item.Refresh(MainMenuCommon.S.friendMessagerArray[i]);
                grids.Add(gd);
            }
        }
    }

    private void RefreshSys()
    {
        ClearAllItems();
        grid.transform.localPosition = new Vector3(0, 0, -2);
        grid.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 750, 250);
        var cnt = MainMenuCommon.S.sysMessageArray.Count;
        ShowGrid(cnt <= 0);
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                GameObject gd = NGUITools.AddChild(grid, drag_temp.gameObject);
                int x = 70 - 90 * i;
                gd.transform.localPosition = new Vector3(0, x, 0);
                UIMailDragItem item = gd.GetComponent<UIMailDragItem>();
                item.Refresh(MainMenuCommon.S.sysMessageArray[i]);
                grids.Add(gd);
            }
        }
    }

    private void RefreshNotice()
    {
        ClearAllItems();
        grid.transform.localPosition = new Vector3(0, 0, -2);
        grid.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 750, 250);
        var cnt = allNoticeArray.Count;
        ShowGrid(cnt <= 0);
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                GameObject gd = NGUITools.AddChild(grid, drag_temp.gameObject);
                int x = 70 - 90 * i;
                gd.transform.localPosition = new Vector3(0, x, 0);
                UIMailDragItem item = gd.GetComponent<UIMailDragItem>();
                item.Refresh(allNoticeArray[i]);
                grids.Add(gd);
            }
        }
    }

    /// <summary>
    /// Exactly one of grid and grid_null is active.
    /// </summary>
    private void ShowGrid(bool isNull)
    {
        grid.SetActive(!isNull);
        grid_null.SetActive(isNull);
    }

    private void RefreshActivity()
    {
        ClearAllItems();
    }
	
	/// <summary>
	/// Also returns the grid to its starting position, so a redrawn list begins from the same
	/// place.
	/// </summary>
	private void ClearAllItems()
	{
        foreach (var item in grids)
        {
            Destroy(item);
        }
        grids.Clear();
        grid.transform.localPosition = new Vector3(0, 0, -2);
	}

    public enum State : int { FRIEND = 1, SYSTEM = 2, NOTICE = 3 };
}
