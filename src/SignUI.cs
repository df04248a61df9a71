/*
 * Daily sign-in window. RefreshUI marks the item for the stored loginDay as active. The sign
 * button adds the SIGN active parameter, grants that day's reward and closes the window, then sets
 * hasSigned and calls RefreshBase.
 */
using UnityEngine;

public class SignUI : GameWindow {
    [SerializeField]
    private GameObject inBtn;
    [SerializeField]
    private SignItem[] items;

    public bool showNotice = true;

    protected override void Start()
    {
        base.Start();
        RefreshUI();

        UIEventListener.Get(inBtn).onClick += (g) =>
        {
            UserData.Instance.baseData.AddActivePara(ActivePara.SIGN);
            RefreshRwd();
            CloseSelf();
            UserData.Instance.baseData.hasSigned = 1;
            UserData.Instance.RefreshBase();
        };
    }

    private void CloseSelf()
    {
        PanelManager.S.Remove(PanelID.PANEL_SIGN);
        // After removing itself, the window unloads all loaded panels and shows the main menu
        // base; the notice refresh runs only when showNotice is true.
        PanelManager.S.UnLoadAll();
        MainMenuCommon.S.ShowBase(true);
        if (showNotice)
        {
            MainMenuCommon.S.RefreshNotice();
        }
    }

    private void RefreshUI()
    {
        int day = UserData.Instance.baseData.loginDay;
        // items[i] stands for day i + 1, so with loginDay 3 only items[2] is active. A day outside
        // 1 to items.Length activates none.
        for (int i = 0; i < items.Length; i++)
        {
            if (i == day - 1)
            {
                items[i].Set(day, true);
            }
            else
            {
                items[i].Set(day, false);
            }
        }
    }

    private void RefreshRwd()
    {
        // Days 1 to 3 add 500, 800 and 1000 coins, and day 4 adds 20 diamonds, each followed by
        // RefreshBase. Days 5 and 6 add one of an item, day 7 calls SavePetsData, and any other
        // day grants nothing.
        int day = UserData.Instance.baseData.loginDay;
        if (day == 1)
        {
            UserData.Instance.baseData.coinNum += 500;
            UserData.Instance.RefreshBase();
        }
        else
            if (day == 2)
            {
                UserData.Instance.baseData.coinNum += 800;
                UserData.Instance.RefreshBase();
            }
            else
                if (day == 3)
                {
                    UserData.Instance.baseData.coinNum += 1000;
                    UserData.Instance.RefreshBase();
                }
                else
                    if (day == 4)
                    {
                        UserData.Instance.baseData.sumDiamondNum += 20;
                        UserData.Instance.RefreshBase();
                    }
                    else
                        if (day == 5)
                        {
                            UserData.Instance.AddItemCnt(510, 1);
                        }
                        else
                            if (day == 6)
                            {
                                UserData.Instance.AddItemCnt(508, 1);
                            }
                            else
                                if (day == 7)
                                {
                                    GlobalFunctions.SavePetsData(50,4);
                                }
    }


}
