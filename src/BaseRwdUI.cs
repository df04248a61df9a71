/*
 * Grants the basic gift when OK is clicked. GetRwd adds 10 to crayonNum, 100 diamonds and 10 of
 * item 507, sets isGetBasicGift and calls RefreshBase, and only then is the panel removed.
 */
using UnityEngine;

public class BaseRwdUI : MonoBehaviour {

    [SerializeField]
    private GameObject okBtn;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(okBtn.gameObject).onClick += (go) =>
        {
            GetRwd();
            PanelManager.S.Remove(PanelID.PANEL_BASIC_RWD);
        };
	}

    void GetRwd()
    {
        UserData mdata = UserData.Instance;
        mdata.baseData.crayonNum += 10;
        mdata.baseData.sumDiamondNum += 100;
        mdata.exData2.isGetBasicGift = true;
        mdata.AddItemCnt(507, 10);
        mdata.RefreshBase();
    }
}
