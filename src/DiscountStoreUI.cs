/*
 * Runs a three-tab discount gift store: each tab button hides every panel, shows its own panel,
 * records the choice in tabSel and refreshes getBtn, and Init applies the first tab when the store
 * opens. The buy button reads tabSel to pick which gift pack to charge for. It refuses with an
 * alert when that pack's claim flag in user data is non-zero. The payment callback IosPay reads
 * tabSel again to grant the pack through NativeCallBack, so the tab selected at purchase time must
 * still be selected when the callback fires.
 */
using UnityEngine;

public class DiscountStoreUI : MonoBehaviour {
    public enum TabSel
    {
        SUPER, ITEM, CHR
    }
    /// <summary>
    /// Shared by BuyRwd and IosPay; only the tab handlers and Init change it.
    /// </summary>
    private TabSel tabSel;

    [SerializeField]
    private GameObject closeBtn;

    [SerializeField]
    private UITab[] tabs;

    [SerializeField]
    private GameObject[] tabPanels;

    [SerializeField]
    private DiscountBtn getBtn;

    void Start()
    {
        UIEventListener.Get(closeBtn.gameObject).onClick += delegate(GameObject go) {
            PanelManager.S.Remove(PanelID.PANEL_DISCOUNT_STORE);
        };

        UIEventListener.Get(getBtn.gameObject).onClick += delegate(GameObject go)
        {
            BuyRwd();
        };

        // tabs[i] is paired with tabPanels[i] by index, so both arrays need at least three
        // entries, in the same order as TabSel.
        UIEventListener.Get(tabs[0].gameObject).onClick += delegate(GameObject go) { 
            CloseAll();
            tabPanels[0].SetActive(true);
            tabSel = TabSel.SUPER;
            getBtn.Refresh(tabSel);
        };
        UIEventListener.Get(tabs[1].gameObject).onClick += delegate(GameObject go) { 
            CloseAll();
            tabPanels[1].SetActive(true);
            tabSel = TabSel.ITEM;
            getBtn.Refresh(tabSel);
        };
        UIEventListener.Get(tabs[2].gameObject).onClick += delegate(GameObject go) { 
            CloseAll();
            tabPanels[2].SetActive(true);
            tabSel = TabSel.CHR;
            getBtn.Refresh(tabSel);
        };
        Init();
    }
    void Init()
    {
        tabSel = TabSel.SUPER;
        // Hiding every panel before enabling one leaves only the chosen panel visible.
        CloseAll();
        tabPanels[0].SetActive(true);
        getBtn.Refresh(tabSel);
    }
    void CloseAll()
    {
        for (int i = 0; i < tabPanels.Length; i++)
        {
           tabPanels[i].SetActive(false);
        }
    }
    void BuyRwd()
    {
        UserData data = UserData.Instance;
        // Each pack can be bought once: a zero flag allows the payment, and any other value shows
        // an already-claimed alert. The character pack's flag lives in exData1 rather than
        // baseData.
        if (tabSel == TabSel.SUPER)
        {
            if (data.baseData.getSuperGift == 0)
                GlobalFunctions.DKPay(30f, 2161,"超值大礼包", 180,IosPay);
            else GameAlert.Show("已经领取过超值大礼包");
        }
        else if (tabSel == TabSel.ITEM)
        {
            if (data.baseData.getItemGift == 0)
                 GlobalFunctions.DKPay(18f, 2166, "道具大礼包", 220, IosPay);
            else GameAlert.Show("已经领取过道具大礼包");

        }
        else if (tabSel == TabSel.CHR)
        {
            if (data.exData1.getChrGift == 0)
                GlobalFunctions.DKPay(30f, 3208, "角色大礼包", 380, IosPay);
            else GameAlert.Show("已经领取过角色大礼包");
        }
    }
    void IosPay(bool success) 
    {
        // A failed payment grants nothing and leaves the claim flags untouched.
        if (!success) return;
        if (tabSel == TabSel.SUPER)
        {

            UserData.Instance.GetComponent<NativeCallBack>().DKOnPaySupergiftSuccess(PayWay.DISCOUNT, "180");
        }
        else if (tabSel == TabSel.ITEM)
        {
            UserData.Instance.GetComponent<NativeCallBack>().DKOnPayItemgiftSuccess(PayWay.DISCOUNT, "270");

        }
        else if (tabSel == TabSel.CHR)
        {
            UserData.Instance.GetComponent<NativeCallBack>().DKOnPayCharGiftSuccess();
        }
    }
}
