/*
 * Static reward popup: Show and ShowEntrance load the panel through PanelManager, then fill its
 * labels and icon through the S instance that Awake stores. Both buttons only close the panel.
 */
using UnityEngine;

public class GetItemUI : MonoBehaviour {

    [SerializeField] 
    private GameObject btn_OK;
    [SerializeField]
    private GameObject btn_cancel;

    [SerializeField]
    public UILabel label;
    [SerializeField]
    public UILabel titleLabel;
    [SerializeField]
    public UISprite iconSpr;
    /// <summary>
    /// Set only in Awake, so the static methods depend on the freshly loaded panel having run Awake
    /// before they touch it.
    /// </summary>
    public static GetItemUI S = null;

    void Awake()
    {
        S = this;
    }

    void OnDestro()
    {
        S = null;
    }

    void Start()
    {
        UIEventListener.Get(btn_cancel).onClick += delegate(GameObject g)
        {
            CloseUI();
        };
        UIEventListener.Get(btn_OK).onClick += delegate(GameObject g)
        {
            CloseUI();
        };
    }
    void CloseUI()
    {
        PanelManager.S.Remove(PanelID.PANEL_GETITEM);
    }
    public static void Show(int itemid, int cnt)
    {
        PanelManager.S.Load(PanelID.PANEL_GETITEM, 20);
        ItemModel item = ItemManager.S.dic[itemid];

        S.titleLabel.text = "恭喜你获得：";
        // The title is already set above, so a missing item still leaves a titled panel with its
        // icon and label unchanged.
        if (item == null)
        {
            Debug.LogError("item modle is null "+itemid);
            return;
        }
        S.iconSpr.spriteName = item.icon;
        S.iconSpr.MakePixelPerfect();
        S.label.text = item.name + "x" + cnt;
    }
    public static void ShowEntrance(int cnt)
    {
        PanelManager.S.Load(PanelID.PANEL_GETITEM, 10);
        S.iconSpr.spriteName = "item_entrance";
        S.iconSpr.MakePixelPerfect();
        S.titleLabel.text = "系统赠送你：";
        S.label.text = "系统门票 x" +cnt;
    }
}
