/*
 * Shows the endless-mode reward panel. Both buttons grant the same fixed item set and close the
 * panel, and the share button also posts a Weixin web-page share quoting the player's percentile
 * from their last world rank.
 */
using UnityEngine;

public class EndlessGiftUI : MonoBehaviour {
    [SerializeField]
    private GameObject shareObj;
    [SerializeField]
    private GameObject okObj;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(shareObj.gameObject).onClick += delegate(GameObject go) {
            GetEndlessRwds();
            PanelManager.S.Remove(PanelID.PANEL_ENDLESSGIFT);
            int totleUser = LoginUtils.Instance.CurrentUserInfo.gameTotalUser;
            int lastRank = UserData.Instance.baseData.lastWorldRank;
            // Percentage of players ranked below the last rank, truncated: with 1000 players and
            // rank 250, (int)(100*750/1000) gives 75.
            int per = (int)(100f*(totleUser - lastRank) / totleUser); 
            string content = string.Format("竟然击败全国{0}%的玩家，我果然是最萌的，快来和我一起玩吧！", per);
            SdkUtils.Instance.WeixinWebPageShare(content);
        };
        UIEventListener.Get(okObj.gameObject).onClick += delegate(GameObject go) { 
            GetEndlessRwds();
            PanelManager.S.Remove(PanelID.PANEL_ENDLESSGIFT); 
        };

	}

    /// <summary>
    /// Adds one unit of each of seven item ids; both buttons call it, so either press grants the
    /// full set.
    /// </summary>
    void GetEndlessRwds()
    {
        UserData uData = UserData.Instance;
        uData.AddItemCnt(507, 1);
        uData.AddItemCnt(508, 1);
        uData.AddItemCnt(509, 1);
        uData.AddItemCnt(510, 1);
        uData.AddItemCnt(511, 1);
        uData.AddItemCnt(513, 1);
        uData.AddItemCnt(503, 1);
    }
}
