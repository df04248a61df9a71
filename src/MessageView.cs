/*
 * Keeps the mail panel's rows under a UIGrid and applies rewards from claimed rows to the player's
 * data. Start asks GameServer for messages and notices. The message callback stores them in
 * MessageData and draws the tab chosen by label: 0 for allMessagerArray, 1 for otherMessageArray.
 * Each redraw runs in the same order: Clear destroys the rows, InitGrid recollects children, ii
 * returns to zero, and AddItem stacks new rows. AddItemList turns a row's comma lists into code
 * and amount pairs, and AddITems adds each pair to UserData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageView : MonoBehaviour
{
    UIGrid grid;
    int label = 0;
    GameObject item_template;
    private static MessageView _instance;
    private List<MessageItem> items = new List<MessageItem>();
    int ii;
    /// <summary>
    /// Returns the cached component if there is one; otherwise any MessageView in the scene;
    /// otherwise a new GameObject carrying one, kept across scene loads.
    /// </summary>
    public static MessageView Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(MessageView)) as MessageView;

                if (!_instance)
                {
                    var obj = new GameObject { name = "MessageView" };
                    _instance = obj.AddComponent(typeof(MessageView)) as MessageView;
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    // Use this for initialization
    void Start()
    {
        InitGrid();
        GetMessage_GameServer();
        GetNotice_GameServer();
        grid.Reposition();
    }

    void GetMessage_GameServer()
    {
        GameServer.Instance.GetMessage(new GameServer.OnResponse(OnGameMessage));
    }

    void GetNotice_GameServer()
    {
        GameServer.Instance.GetNotice(1, new GameServer.OnResponse(OnGameNotice));
    }

    public void DeleteNotice_GameServer()
    {
        int a = label + 1;
        Debug.LogError("something   " + a);
    }

    /// <summary>
    /// Only a successful reply whose JSON object has a "data" entry is used. That list goes to
    /// MessageData.readMessageData, and then the tab held in label is redrawn.
    /// </summary>
    void OnGameMessage(WWW www)
    {
        if (www.error == null)
        {
            Dictionary<string, object> response = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            if (response.ContainsKey("data"))
            {
                MessageData.Instance.readMessageData(response["data"] as List<object>);
                if (label == 0)
                    showXinMessage();
                else
                    showOtherMessage();
            }
        }
    }

    public void OnGameNotice(WWW www)
    {
        if (www.error == null)
        {
            Dictionary<string, object> response = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            if (response.ContainsKey("data"))
            {
                MessageData.Instance.readNoticeData(response["data"] as List<object>);
            }
        }
    } 

    /// <summary>
    /// After a successful delete reply, this empties the rows and the cached array of the tab in
    /// label. Nothing is redrawn, so the panel stays empty until a show method runs.
    /// </summary>
    public void OnGameDeleteMessage(WWW www)
    {
        if (www.error == null)
        {
            if (this.label == 0)
            {
                Clear();
                InitGrid();
                ii = 0;
                MessageData.Instance.allMessagerArray.Clear();
            }
            else if (this.label == 1)
            {
                Clear();
                InitGrid();
                ii = 0;
                MessageData.Instance.otherMessageArray.Clear();
            }
        }
    }

    /// <summary>
    /// Called from MessageItem.OnClick after a reward is applied. It empties the rows and both
    /// cached arrays, and sets label to 1 for type "2" and 0 otherwise, so the next message reply
    /// draws that tab.
    /// </summary>
    public void updataById(string _id,string type)
    {
        Clear();
        InitGrid();
        ii = 0;
        MessageData.Instance.allMessagerArray.Clear();
        MessageData.Instance.otherMessageArray.Clear();
        if (type == "2")
            this.label = 1;
        else
            this.label = 0;
    }

    public void removeandupdate()
    {
        Clear();
        InitGrid();
        ii = 0;
    }

    void Update()
    {
    }

    /// <summary>
    /// Grid and template are fetched once and cached. The template is a sibling named Item_Template
    /// under the parent, so it is never collected as a row. Destroy in Clear takes effect only at
    /// the end of the frame, so rows just cleared can still be collected by LoadItems here.
    /// </summary>
    void InitGrid()
    {
        if (grid == null)
        {
            grid = GetComponent<UIGrid>();
        }

        if (item_template == null)
        {
            item_template = transform.parent.FindChild("Item_Template").gameObject;
        }

        LoadItems();
    }

    public void showXinMessage()
    {
        Clear();
        InitGrid();
        ii = 0;
        this.label = 0;
        foreach (Message m in MessageData.Instance.allMessagerArray)
        {
            AddItem(m,null);
        }
    }

    public void showOtherMessage()
    {
        Clear();
        InitGrid();
        ii = 0;
        this.label = 1;
        foreach (Message m in MessageData.Instance.otherMessageArray)
        {
            AddItem(m,null);
        }
    }

    /// <summary>
    /// Notices are drawn without touching label, so a later message reply redraws the last message
    /// tab.
    /// </summary>
    public void showSystemNotice()
    {
        Clear();
        InitGrid();
        ii = 0;
        foreach (Notice n in MessageData.Instance.allNoticeArray)
        {
            AddItem(null, n);
        }
    }

    /// <summary>
    /// Each row is a copy of the template, parented here at unit scale and placed 0.3 units below
    /// the row before it. ii counts rows since the last reset, so the third row gets y = -0.6. m is
    /// used when it is not null; otherwise n must be set.
    /// </summary>
    public void AddItem(Message m,Notice n)
    {
        if (m != null)
        {
            GameObject item_game_object = Instantiate(item_template) as GameObject;
            item_game_object.transform.parent = transform;
            item_game_object.transform.localScale = new Vector3(1f, 1f, 1f);
            MessageItem item_component = item_game_object.GetComponent<MessageItem>();
            item_component.Set(m);

            items.Add(item_component);

            Vector3 pos = Vector3.zero;
            pos.y -= 0.3f * ii++;
            item_game_object.transform.localPosition = pos;
        }
        else
        {
            // A notice becomes a type "3" Message from "admin" with its url in items.
            // MessageItem.OnClick ignores that type, so notice rows grant nothing.
            Message m1 = new Message();
            m1._id = n._id;
            m1.type = "3";
            m1.message = n.noticeName;
            m1.time = n.time;
            m1.items = n.url;
            m1.username = "admin";
            m1.userId = "admin";

            GameObject item_game_object = Instantiate(item_template) as GameObject;
            item_game_object.transform.parent = transform;
            item_game_object.transform.localScale = new Vector3(1f, 1f, 1f);
            MessageItem item_component = item_game_object.GetComponent<MessageItem>();
            item_component.Set(m1);

            items.Add(item_component);

            Vector3 pos = Vector3.zero;
            pos.y -= 0.3f * ii++;
            item_game_object.transform.localPosition = pos;
        }
    }

    private void LoadItems()
    {
        items.Clear();
        MessageItem[] items_in_childen = transform.GetComponentsInChildren<MessageItem>();
        items = new List<MessageItem>(items_in_childen);
    }

    /// <summary>
    /// Rows destroyed elsewhere compare equal to null in Unity and are skipped; the list is emptied
    /// either way.
    /// </summary>
    private void Clear()
    {
        foreach (MessageItem item in items)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        items.Clear();
    }

    /// <summary>
    /// Both strings are split on commas, empty entries are dropped, and entries are paired by index
    /// up to the shorter length. For example, "701,1005" with "50,2" adds 50 to crayonNum and 2 of
    /// item 1005. A non-numeric entry makes int.Parse throw at that pair, after the earlier pairs
    /// have already been applied.
    /// </summary>
    public void AddItemList(string list1, string list2)
    {
        string[] itemList = list1.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] numList = list2.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        if(itemList != null&&itemList.Length>0 && numList != null && numList.Length>0)
        {
            for(int i = 0 ; i < itemList.Length && i < numList.Length ; i++)
            {
                int itemcode = int.Parse(itemList[i]);
                int number = int.Parse(numList[i]);
                AddITems(itemcode, number);
            }
        }
        else
            Debug.LogError("nothing");
    }

    /// <summary>
    /// Codes 701 to 704 add to a counter in baseData, which is then saved with WriteBase and shown
    /// by refreshing the title. Any other code must be a key of ItemManager.S.dic, or the lookup
    /// throws before anything changes. Otherwise the player's item count grows, or a new entry is
    /// created, and RefreshItem runs without WriteBase.
    /// </summary>
    public void AddITems(int ItemCode, int addNumber)
    {
        UserData data = UserData.Instance;
        switch (ItemCode)
        {
            case 701:
                {
                    data.baseData.crayonNum += addNumber;
                    data.WriteBase();
                    MainMenuCommon.S.RefreshTitle();
                    break;
                }
            case 702:
                {
                    data.baseData.coinNum += addNumber;
                    MainMenuCommon.S.RefreshTitle();
                    data.WriteBase();
                    break;
                }
            case 703:
                {
                    data.baseData.sumDiamondNum += addNumber;
                    MainMenuCommon.S.RefreshTitle();
                    data.WriteBase();
                    break;
                }
            case 704:
                {
                    data.baseData.entrainceNum += addNumber;
                    MainMenuCommon.S.RefreshTitle();
                    data.WriteBase();
                    break; 
                }
            default:
                {
                    ItemModel im = ItemManager.S.dic[ItemCode];
                    Dictionary<int, PlayerItem> list = data.playerItems;
                    if (list.ContainsKey(ItemCode))
                    {
                        list[ItemCode].count += addNumber;
                    }
                    else
                    {
                        list.Add(ItemCode, new PlayerItem(ItemCode, addNumber));
                    }
                    data.RefreshItem();
                    break;
                }
        }
    }
}
