/*
 * Shows how many more stars on a map are needed to earn that stage's reward character, and closes
 * on the close button. Difficult mode always reads stage 3, whatever map is passed in.
 */
using UnityEngine;

public class LevelRwdNotice : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private Body body;

    [SerializeField]
    private GameObject closeObj;

    private void Start()
    {
        UIEventListener uIEventListener = UIEventListener.Get(this.closeObj);
        uIEventListener.onClick = (UIEventListener.VoidDelegate)System.Delegate.Combine(uIEventListener.onClick, new UIEventListener.VoidDelegate(delegate (GameObject g)
        {
            this.CloseRwdUI();
        }));
    }

    private void CloseRwdUI()
    {
        PanelManager.S.Remove(PanelID.PANEL_LEVEL_RWD_NOTICE);
    }

    public void Refresh(int map)
    {
        if (GameApp.levelMode == LevelMode.Difficult)
        {
            map = 3;
        }
        PlayerCharacter playerCharacter = (PlayerCharacter)StageManager.S.dic[map].giveChr;
        this.body.Refresh(playerCharacter);
        int num = StageManager.S.dic[map].starCnt;
        int mapStarsCnt = UserData.Instance.GetMapStarsCnt(map);
        // The remaining count is the stage's star total minus the stars collected, for example 30
        // - 22 = 8. It is not clamped, so it can be zero or negative.
        this.titleLabel.text = "当前你还差" + (num - mapStarsCnt) + "个星星你就可以获得：";
    }
}
