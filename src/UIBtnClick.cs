/*
 * Performs the action for one button, chosen by the btnType set on the component. OnClick opens or
 * closes panels through PanelManager.S and starts purchases through PayUtils.Instance. For energy
 * and entrance purchases it first logs the player's current diamond and crayon totals with PLog.
 * Start hides the super gift and VIP buttons once they no longer apply. The store and task buttons
 * call CloseTitleWindow first, so that among those popups only the requested one is left open.
 */
using UnityEngine;

public class UIBtnClick : MonoBehaviour
{
    /// <summary>
    /// Unity stores the chosen member in scenes and prefabs as its integer value, so inserting or
    /// reordering members changes the action of buttons already set up.
    /// </summary>
    public enum BtnType
    {
        Btn_Setting,
        Btn_Setting_Close,
        Btn_Message,
        Btn_Message_Close,
        Btn_Buy,
        Btn_Buy_Close,
        Btn_Char,
        Btn_Char_Close,
        Btn_Levelup,
        Btn_LevelUp_Close,
        Btn_Diamond,
        Btn_Coin,
        Btn_Crayon,
        Btn_Entrance,
        Btn_Store_Coin_Close,
        Btn_Store_Coin_item1,
        Btn_Store_Coin_item2,
        Btn_Store_Coin_item3,
        Btn_Store_Coin_item4,
        Btn_Store_Coin_item5,
        Btn_Store_Coin_item6,
        Btn_Store_Diamond_Close,
        Btn_Store_Diamond_item1,
        Btn_Store_Diamond_item2,
        Btn_Store_Diamond_item3,
        Btn_Store_Diamond_item4,
        Btn_Store_Power_Close,
        Btn_Store_Power_item1,
        Btn_Store_Power_item2,
        Btn_Store_Power_item3,
        Btn_Store_Power_item4,
        Btn_Store_Power_item5,
        Btn_Store_Power_item6,
        Btn_Store_Entrance_Close,
        Btn_Store_Entrance_item1,
        Btn_Store_Entrance_item2,
        Btn_Store_Entrance_item3,
        Btn_Store_Entrance_item4,
        Btn_Store_Entrance_item5,
        Btn_Player_Info_Close,
        Btn_Mail,
        Btn_Active,
        Btn_SuperGift,
        Btn_NewGift,
        Btn_WorldReward_Close,
        Btn_Store_Diamond_item5,
        Btn_Store_Diamond_item6,
        Btn_Task,
        Btn_vip,
        Btn_discount,
        Btn_pet,
        Btn_None,
    }
    /// <summary>
    /// Btn_None, and any other type without a case below, makes the button do nothing.
    /// </summary>
    public BtnType btnType = BtnType.Btn_None;
    void Start()
    {
        switch (btnType)
        {
            case BtnType.Btn_SuperGift:
                // Hidden once getSuperGift is 1; any other value keeps it visible.
                gameObject.SetActive(UserData.Instance.baseData.getSuperGift!=1);
                break;
            case BtnType.Btn_vip:
                // Hidden for players who already have gold VIP.
                gameObject.SetActive(!UserData.Instance.exData1.isGoldVip);
                break;
        }
    }

    void OnClick()
    {
        // Called by NGUI when this object is clicked.
        switch (btnType)
        {
            case BtnType.Btn_Setting:
                GameObject setting = PanelManager.S.Load(PanelID.PANEL_SETTING, 5);
                setting.transform.localPosition = new Vector3(0, -50, -50);
                break;
            case BtnType.Btn_Setting_Close:
                PanelManager.S.Remove(PanelID.PANEL_SETTING);
                break;
            case BtnType.Btn_Message:
                PanelManager.S.Load(PanelID.PANEL_MESSAGE, 4);
                break;
            case BtnType.Btn_Message_Close:
                PanelManager.S.Remove(PanelID.PANEL_MESSAGE);
                break;
            case BtnType.Btn_Buy:
                PanelManager.S.Load(PanelID.PANEL_BUY, 1);
                break;
            case BtnType.Btn_Buy_Close:
                PanelManager.S.Remove(PanelID.PANEL_BUY);
                break;
            case BtnType.Btn_Char:
                GameObject obj = PanelManager.S.Load(PanelID.PANEL_CHAR, 1);
                PanelCharacterSelectPopUp charSel = obj.GetComponent<PanelCharacterSelectPopUp>();
                // The character panel fills its selection list and is then moved to z -70.
                charSel.ShowCharaSelect();
                charSel.transform.localPosition = new Vector3(0, 0, -70);
                break;
            case BtnType.Btn_Char_Close:
                PanelManager.S.Remove(PanelID.PANEL_CHAR);
                break;
            case BtnType.Btn_Diamond:
                CloseTitleWindow();
                // A player whose getSuperGift is 0 sees the super gift first; cancelling it closes
                // the gift and opens the diamond store in its place. Any other value, including 1,
                // goes straight to the store.
                if (UserData.Instance.baseData.getSuperGift == 0)
                {
                    GameObject superGift = PanelManager.S.Load(PanelID.PANEL_SUPERGIFT, 6, true);
                    superGift.GetComponent<SuperGiftUI>().cancelSupergift = delegate {
                        PanelManager.S.Remove(PanelID.PANEL_SUPERGIFT);
                        PanelManager.S.Load(PanelID.POPUP_STORE_DIAMOND, 6, true);
                    };
                }
                else
                {
                    // This is the same load as in the cancel callback above, so both paths end on
                    // the diamond store.
                    PanelManager.S.Load(PanelID.POPUP_STORE_DIAMOND, 6, true);
                }
                break;
            case BtnType.Btn_Coin:
                // The coin, crayon and entrance buttons each close the other title popups and then
                // open their own store.
                CloseTitleWindow();
                PanelManager.S.Load(PanelID.POPUP_STORE_COIN, 6, true);
                break;
            case BtnType.Btn_Crayon:
                CloseTitleWindow();
                PanelManager.S.Load(PanelID.POPUP_STORE_POWER, 6, true);
                break;
            case BtnType.Btn_Entrance:
                CloseTitleWindow();
                PanelManager.S.Load(PanelID.POPUP_STORE_ENTRANCE, 6, true);
                break;
            case BtnType.Btn_Task:
                CloseTitleWindow();
                // The task panel refreshes its contents each time it is opened.
                GameObject taskObj = PanelManager.S.Load(PanelID.PANEL_TASK, 16, true);
                taskObj.GetComponent<TaskUI>().Refresh();
                break;
            case BtnType.Btn_Store_Coin_Close:
                // Each store close button removes only its own popup.
                PanelManager.S.Remove(PanelID.POPUP_STORE_COIN);
                break;
            case BtnType.Btn_Store_Coin_item1:
                // Each coin tier passes its own pair of numbers to buyCoin; the tiers differ only
                // in these values.
                PayUtils.Instance.buyCoin(10, 500);
                break;
            case BtnType.Btn_Store_Coin_item2:
                PayUtils.Instance.buyCoin(50, 2500);
                break;
            case BtnType.Btn_Store_Coin_item3:
                PayUtils.Instance.buyCoin(100, 5200);
                break;
            case BtnType.Btn_Store_Coin_item4:
                PayUtils.Instance.buyCoin(200, 11000);
                break;
            case BtnType.Btn_Store_Coin_item5:
                PayUtils.Instance.buyCoin(500, 28000);
                break;
            case BtnType.Btn_Store_Coin_item6:
                PayUtils.Instance.buyCoin(1500, 88000);
                break;
            case BtnType.Btn_Store_Diamond_Close:
                // cancelDiamond is an optional callback, so it is null-checked; closing the store
                // reports false to it.
                if(GlobalFunctions.cancelDiamond!=null)
                    GlobalFunctions.cancelDiamond(false);
                PanelManager.S.Remove(PanelID.POPUP_STORE_DIAMOND);
                break;
            case BtnType.Btn_Store_Diamond_item1:
                // Each diamond tier reports true to cancelDiamond before starting its purchase.
                if(GlobalFunctions.cancelDiamond!=null)
                    GlobalFunctions.cancelDiamond(true);
                PayUtils.Instance.buyDiamond(2, 21);
                break;
            case BtnType.Btn_Store_Diamond_item2:
                if (GlobalFunctions.cancelDiamond != null)
                    GlobalFunctions.cancelDiamond(true);
                PayUtils.Instance.buyDiamond(6, 66);
                break;
            case BtnType.Btn_Store_Diamond_item3:
                if (GlobalFunctions.cancelDiamond != null)
                    GlobalFunctions.cancelDiamond(true);
                PayUtils.Instance.buyDiamond(18, 220);
                break;
            case BtnType.Btn_Store_Diamond_item4:
                if (GlobalFunctions.cancelDiamond != null)
                    GlobalFunctions.cancelDiamond(true);
                PayUtils.Instance.buyDiamond(30, 370);
                break;
            case BtnType.Btn_Store_Diamond_item5:
                if (GlobalFunctions.cancelDiamond != null)
                    GlobalFunctions.cancelDiamond(true);
                PayUtils.Instance.buyDiamond(68, 900);
                break;
            case BtnType.Btn_Store_Diamond_item6:
                if (GlobalFunctions.cancelDiamond != null)
                    GlobalFunctions.cancelDiamond(true);
                PayUtils.Instance.buyDiamond(168, 2400);
                break;
            case BtnType.Btn_Store_Power_Close:
                PanelManager.S.Remove(PanelID.POPUP_STORE_POWER);
                break;
            case BtnType.Btn_Store_Power_item1:
                // The log reads the diamond and crayon totals before buyPower is called, and takes
                // the same two numbers as buyPower in the same order: 10 and 3 here.
                PLog.Write(LogType.OTHER, PLog.BuyEnergy(UserData.Instance.baseData.sumDiamondNum, 10, UserData.Instance.baseData.crayonNum, 3));
                PayUtils.Instance.buyPower(10, 3);
                break;
            case BtnType.Btn_Store_Power_item2:
                PLog.Write(LogType.OTHER, PLog.BuyEnergy(UserData.Instance.baseData.sumDiamondNum, 30, UserData.Instance.baseData.crayonNum, 10));
                PayUtils.Instance.buyPower(30, 10);
                break;
            case BtnType.Btn_Store_Power_item3:
                PLog.Write(LogType.OTHER, PLog.BuyEnergy(UserData.Instance.baseData.sumDiamondNum, 58, UserData.Instance.baseData.crayonNum, 20));
                PayUtils.Instance.buyPower(58, 20);
                break;
            case BtnType.Btn_Store_Power_item4:
                PLog.Write(LogType.OTHER, PLog.BuyEnergy(UserData.Instance.baseData.sumDiamondNum, 140, UserData.Instance.baseData.crayonNum, 50));
                PayUtils.Instance.buyPower(140, 50);
                break;
            case BtnType.Btn_Store_Power_item5:
                PLog.Write(LogType.OTHER, PLog.BuyEnergy(UserData.Instance.baseData.sumDiamondNum, 270, UserData.Instance.baseData.crayonNum, 100));
                PayUtils.Instance.buyPower(270, 100);
                break;
            case BtnType.Btn_Store_Power_item6:
                PLog.Write(LogType.OTHER, PLog.BuyEnergy(UserData.Instance.baseData.sumDiamondNum, 500, UserData.Instance.baseData.crayonNum, 200));
                PayUtils.Instance.buyPower(500, 200);
                break;
            case BtnType.Btn_Store_Entrance_Close:
                PanelManager.S.Remove(PanelID.POPUP_STORE_ENTRANCE);
                break;
            case BtnType.Btn_Store_Entrance_item1:
                // BuyEntrace takes this tier's numbers in the opposite order from buyEntrance: 10
                // then 4 for the log, 4 then 10 for the purchase. A change to a tier must update
                // both calls.
                PLog.Write(LogType.OTHER, PLog.BuyEntrace(UserData.Instance.baseData.sumDiamondNum, 10, UserData.Instance.baseData.crayonNum, 4));
                PayUtils.Instance.buyEntrance(4, 10);
                break;
            case BtnType.Btn_Store_Entrance_item2:
                PLog.Write(LogType.OTHER, PLog.BuyEntrace(UserData.Instance.baseData.sumDiamondNum, 30, UserData.Instance.baseData.crayonNum, 10));
                PayUtils.Instance.buyEntrance(10, 30);
                break;
            case BtnType.Btn_Store_Entrance_item3:
                PLog.Write(LogType.OTHER, PLog.BuyEntrace(UserData.Instance.baseData.sumDiamondNum, 160, UserData.Instance.baseData.crayonNum, 50));
                PayUtils.Instance.buyEntrance(50, 160);
                break;
            case BtnType.Btn_Store_Entrance_item4:
                PLog.Write(LogType.OTHER, PLog.BuyEntrace(UserData.Instance.baseData.sumDiamondNum, 700, UserData.Instance.baseData.crayonNum, 200));
                PayUtils.Instance.buyEntrance(200, 700);
                break;
            case BtnType.Btn_Store_Entrance_item5:
                PLog.Write(LogType.OTHER, PLog.BuyEntrace(UserData.Instance.baseData.sumDiamondNum, 1950, UserData.Instance.baseData.crayonNum, 500));
                PayUtils.Instance.buyEntrance(500, 1950);
                break;
            case BtnType.Btn_Player_Info_Close:
                PanelManager.S.Remove(PanelID.POPUP_PLAYER_INFO);
                break;
            case BtnType.Btn_Mail:
                GameObject mailObj = PanelManager.S.Load(PanelID.PANEL_MAIL,1);
                mailObj.transform.localPosition = new Vector3(0, -50, -50);
                UIMailUI mailUI = mailObj.GetComponent<UIMailUI>();
                // The mail panel is placed and then refreshed, so it shows current mail each time
                // it opens.
                mailUI.Refresh();
                break;
            case BtnType.Btn_Active:
                GameObject activeObj = PanelManager.S.Load(PanelID.PANEL_ACTIVE, 5);
                ActiveUI activeUI = activeObj.GetComponent<ActiveUI>();
                // The activity panel is likewise refreshed each time it opens.
                activeUI.Refresh();
                break;
            case BtnType.Btn_SuperGift:
                // When getSuperGift is already 1, the click hides this button instead of opening
                // the gift panel.
                if(UserData.Instance.baseData.getSuperGift!=1)
                    PanelManager.S.Load(PanelID.PANEL_SUPERGIFT,4);
                else
                    gameObject.SetActive(UserData.Instance.baseData.getSuperGift != 1);
                break;
            case BtnType.Btn_NewGift:
                PanelManager.S.Load(PanelID.PANEL_ITEMGIFT, 5);
                break;
            case BtnType.Btn_WorldReward_Close:
                PanelManager.S.Remove(PanelID.PANEL_WORLDRANK_REWARD);
                // After the world reward panel closes, the rank view is asked to show its reward
                // view.
                PlayerRankView.instance.ShowRewardView();
                break;
            case BtnType.Btn_vip:
                // The VIP panel opens until the VIP reward has been taken; after that only an
                // alert is shown.
                if (!UserData.Instance.exData1.hasGetVipRwd)
                {
                    PanelManager.S.Load(PanelID.PANEL_GOLDVIP, 10);
                }
                else
                {
                    GameAlert.Show("您已成为终身VIP，可每日额外获得丰厚奖励！");
                }
                break;
            case BtnType.Btn_discount:
                PanelManager.S.Load(PanelID.PANEL_DISCOUNT_STORE, 10);
                break;
            case BtnType.Btn_pet:
                PanelManager.S.Load(PanelID.PANEL_PET_LOTTERY, 5);
                break;
        }
    }
    void CloseTitleWindow()
    {
        // Removes all six panels that the store, gift and task buttons open, so opening one of
        // them replaces any of the others.
        PanelManager.S.Remove(PanelID.PANEL_SUPERGIFT);
        PanelManager.S.Remove(PanelID.POPUP_STORE_POWER);
        PanelManager.S.Remove(PanelID.POPUP_STORE_COIN);
        PanelManager.S.Remove(PanelID.POPUP_STORE_ENTRANCE);
        PanelManager.S.Remove(PanelID.PANEL_TASK);
        PanelManager.S.Remove(PanelID.POPUP_STORE_DIAMOND);
    }
}
