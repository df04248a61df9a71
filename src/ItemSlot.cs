/*
 * Shop row for one item. Refresh fills the description, price, currency icon and owned count from
 * ItemManager and the player's items. The buy button charges coins directly or diamonds through
 * GlobalFunctions.PayDiamond, and both paths end in PaySuccess. PaySuccess logs the purchase,
 * counts task and activity progress, and then either applies item 512 through AddRandLucky and the
 * enclosing menu's or ready panel's lucky effects, or raises the owned count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject buyBtn;
    [SerializeField]
    private UILabel countLabel;
    [SerializeField]
    private UISprite countSpr;
    [SerializeField]
    private UILabel descLabel;
    [SerializeField]
    private UILabel moneyLabel;
    [SerializeField]
    private UISprite moneySpr;
    [SerializeField]
    private UISprite iconSpr;

    public int itemId;
    /// <summary>
    /// Owned count shown by this slot. PaySuccess writes count + 1 back into the stored item, so
    /// this value must match playerItems; Refresh loads it through RefreshNet.
    /// </summary>
    private int count;

    void Start()
    {
        UIEventListener.Get(buyBtn.gameObject).onClick += delegate(GameObject go)
        {
            UserData ud = UserData.Instance;
            ItemModel im = ItemManager.S.dic[itemId];
            int beforLeftGold = 0;
            // Type 1 is priced in coins, matching the coin icon chosen in Refresh; any other type
            // is priced in diamonds.
            if (im.type == 1)
            {
                //hanlder coin
                if (ud.baseData.coinNum >= im.cost)
                {
                     // The balance is taken before the charge so the purchase log records the old
                     // amount.
                     beforLeftGold = ud.baseData.coinNum;

                    ud.baseData.coinNum -= im.cost;
                    
                    ud.RefreshBase();
                    PaySuccess(beforLeftGold);
                }
                else
                {
                    GameAlert.Show("金币不足");
                    // Not enough coins: show an alert, open the coin store and buy nothing.
                    PanelManager.S.Load(PanelID.POPUP_STORE_COIN, 18);
                    return;
                }
            }
            else
            {
                //hanlder diamond    
                beforLeftGold = ud.baseData.sumDiamondNum;
                // The old diamond total travels as the callback's state object and comes back to
                // OnPayCall as o.
                GlobalFunctions.PayDiamond(im.cost, OnPayCall, beforLeftGold);

            }
        };
    }

    /// <summary>
    /// Only para 0 completes the purchase; o must be the int that was passed to PayDiamond.
    /// </summary>
    private void OnPayCall(int para, object o)
    {
        if (para == 0)
        {
            PaySuccess((int)o);
        }
    }

    private void PaySuccess(int before)
    {
        GameAlert.Show("购买成功");
        UserData ud = UserData.Instance;

        if(TaskMgr.S.taskModel.type == TaskType.ENDLESS_BUYITEM)
        {
            ud.exData.AddTaskCnt();
        }

        ItemModel im = ItemManager.S.dic[itemId];
        PLog.Write(LogType.OTHER, PLog.BuyItem(before, im.cost, itemId, im.type == 1));

        Dictionary<int, PlayerItem> my = ud.playerItems;
        UserData.Instance.baseData.AddActivePara(ActivePara.BUYITEM);
        if (itemId == 512)
        {
            if (GameApp.gameMode == GameMode.EndlessMode)
            {
                MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
                if (mainmenu != null)
                {
                    GlobalFunctions.AddRandLucky();

                    mainmenu.HanderLuckyEff();
                    mainmenu.PlayFlyLuck();

                    //repeat character show eff
                    mainmenu.CheckRepeatChr();
                }
            }
            else
            {
                LevelReadyUI rd = NGUITools.FindInParents<LevelReadyUI>(gameObject);
                if (rd != null)
                {
                    GlobalFunctions.AddRandLucky();

                    rd.HanderLuckyEff();
                    rd.PlayFlyLuck();
                }
                else
                {
                    Debug.LogError("not find ready");
                }
            }


        }
        else
        {
            if (my.ContainsKey(itemId))
            {
                // Writes this slot's counter plus one, so 2 becomes 3 in both count and the stored
                // item.
                my[itemId].count = ++count;
            }
            else
            {
                // The first purchase creates the entry with count 1.
                count = 1;
                my.Add(itemId, new PlayerItem(itemId, 1));
            }

            ud.RefreshItem();

            countLabel.text = count.ToString();
            countSpr.enabled = true;
        }
    }

    /// <summary>
    /// Draws a random lucky reward id, stores it in the endless or the level slot depending on game
    /// mode, then saves. A null model only logs.
    /// </summary>
    private void HanderLucky()
    {
        LuckyrewardModel lm = LuckyrewardManager.S.dic[GlobalFunctions.GetRandLuckyRwd()];
        if(lm != null)
        {
            if (GameApp.gameMode == GameMode.EndlessMode)
            {
                UserData.Instance.baseData.luckyrwd_endless = lm.id;
            }
            else
            {
                UserData.Instance.baseData.luckyrwd_level = lm.id;
            }

            UserData.Instance.RefreshBase();
        }
        else
        {
            Debug.LogError("lucky model is null");
        }
    }

    /// <summary>
    /// Hides the count display before RefreshNet shows it again if the player owns the item. A null
    /// model skips the labels but still refreshes the count.
    /// </summary>
    public void Refresh(int itemid)
    {
        itemId = itemid;
        ItemModel item = ItemManager.S.dic[itemid];
        if (item != null)
        {
            //desc
            descLabel.text = item.desc;

            //cost
            if (item.type == 1)
            {
                moneySpr.spriteName = "coin";
            }
            else
            {
                moneySpr.spriteName = "dia";
            }
            moneyLabel.text = item.cost.ToString();

            countLabel.text = string.Empty;
            countSpr.enabled = false;

            iconSpr.spriteName = item.icon;
            iconSpr.MakePixelPerfect();
        }

        RefreshNet(itemid);
    }

    /// <summary>
    /// Leaves count and the labels unchanged when the item is not owned.
    /// </summary>
    public void RefreshNet(int itemid)
    {
        UserData ud = UserData.Instance;
        Dictionary<int, PlayerItem> my = ud.playerItems;
        if (my.ContainsKey(itemid))
        {
            count = my[itemid].count;
            countLabel.text = my[itemid].count.ToString();
            countSpr.enabled = true;
        }

    }
}
