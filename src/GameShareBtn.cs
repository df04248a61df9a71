/*
 * End-of-game button that either shares to WeChat or opens character selection for levelling up.
 * Refresh picks SHARE when all stars were earned and UP otherwise. The state setter swaps the
 * caption sprite and shows the point sprite only in UP, and only when EnoughToLvUp finds an
 * affordable upgrade.
 */
using UnityEngine;

/// <summary>
/// 游戏中分享按钮，分享。。
/// </summary>
public class GameShareBtn : MonoBehaviour
{
    public enum BtnState
    {
        SHARE,
        UP,
    }

    [SerializeField]
    private UISprite fontSpr;

    [SerializeField]
    private UISprite pointSpr;

    private BtnState _state = BtnState.UP;
    public BtnState state
    {
        get { return _state; }
        set
        {
            _state = value;
            fontSpr.spriteName = value == BtnState.UP ? "level_up" : "level_share";
            fontSpr.MakePixelPerfect();
            pointSpr.enabled = value == BtnState.UP && EnoughToLvUp();
        }
    }

    public void Refresh(bool isAllStar)
    {
        if (isAllStar)
        {
            state = BtnState.SHARE;
        }
        else
        {
            state = BtnState.UP;
        }
    }

    void OnClick()
    {
        if (state == BtnState.SHARE)
        {
            string strShare = "";
            // Level mode shares a fixed invitation, while other modes share the displayed distance
            // in metres, e.g. 1500 fills the {0} slot.
            if (GameApp.gameMode == GameMode.LevelModel)
            {
                strShare = "我是小新,我最爱的娜娜子姐姐被邪恶的博士抓走了，快来和我一起踏上冒险之旅吧！";
            }
            else
            {
                int gameScore = RunningRecorder.S.GetDisplayDist();
                strShare = string.Format("我跑了{0}米，你跑得赢我吗？快来和我一起玩吧！", gameScore);
            }
            SdkUtils.Instance.WeixinWebPageShare(strShare);
        }
        else if (GameApp.gameMode == GameMode.LevelModel)
        {
            // In the UP state, only level mode leads to the character-selection map. Endless mode
            // is expected to show SHARE only and just logs an error.
            GameState.S.mainmuenuState = MainMenuState.MAP_CHRSEL;
            GameApp.LoadScene_MainMenu();
        }
        else
        {
            Debug.LogError("无尽模式只显示分享按钮");
        }
    }

    private bool EnoughToBuy()
    {
        UserData dat = UserData.Instance;
        foreach (CharacterData cd in UserData.Instance.allCharacterArray)
        {
            if (!cd.unlockCheck)
            {
                // Prices are strings of the form prefix_amount, and a "c" prefix is checked
                // against coins. TryParse leaves 0 for a non-numeric amount, and a string without
                // '_' throws.
                string[] priceStr = CharacterManager.S.dic[(int)cd.characterID].price.Split('_');
                int price = 0;
                int.TryParse(priceStr[1], out price);
                if (priceStr[0].Equals("c"))
                {
                    if (dat.baseData.coinNum >= price)
                        return true;
                }
                else
                {
                    if (dat.baseData.sumDiamondNum >= price)
                        return false;
                }
            }
        }
        return false;
    }

    private bool EnoughToLvUp()
    {
        UserData dat = UserData.Instance;
        foreach (PlayDeckData pdd in GameApp.player_deck)
        {
            // Skips empty deck slots and the character the current stage itself uses, looked up by
            // stage id levelId / 100 (level 1203 gives stage 12).
            if (pdd.chr != PlayerCharacter.NONE && pdd.chr != (PlayerCharacter)StageManager.S.dic[GameApp.levelId / 100].character)
            {
                int level = dat.FindCharacter(pdd.chr).characterLevel;
                int diamond = CharacterManager.S.dic[(int)pdd.chr].max_diamond;
                bool stop = level >= CharacterManager.S.dic[(int)pdd.chr].max_level;
                string consume = "C_100";

                // The upgrade cost depends only on the character's current level. The "C_100"
                // default is always replaced by the table entry, and a level missing from the
                // table throws.
                AddcharacterModel cache = AddcharacterManager.S.dic[level];
                consume = cache.consume;

                string[] priceStr = consume.Split('_');
                int price = 0;
                int.TryParse(priceStr[1], out price);
                // Here an upper-case "C" means coins. The method returns true as soon as one
                // eligible character below its max level can be paid for.
                if (priceStr[0] == "C")
                {
                    if (dat.baseData.coinNum >= price && !stop)
                        return true;
                }
                else
                {
                    if (dat.baseData.sumDiamondNum >= price && !stop)
                        return true;
                }
            }
        }
        return false;
    }
}
