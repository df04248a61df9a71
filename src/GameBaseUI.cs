/*
 * Controls the main menu's base screen. Start wires the level and endless buttons and copies the
 * animation library of the current level's character onto a runner animator. It then reopens the
 * menu panel named by GameState.mainmuenuState, and finally updates the endless lock and shows a
 * gift or sign-in popup. Entering level or endless mode sets GameApp.gameMode, loads the mode's
 * panel through PanelManager and hides the base through MainMenuCommon. Endless mode opens only
 * when baseData.endlessUnlock equals 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBaseUI : MonoBehaviour {

    [SerializeField]
    GameObject BtnLevel;
    [SerializeField]
    GameObject BtnEndless;

    [SerializeField]
    tk2dSpriteAnimator ani;
    [SerializeField]
    tk2dSpriteAnimator base_ani;
    [SerializeField]
    GameObject lockObj;
    [SerializeField]
    UISpriteAnimation lockAni;

	void Start ()
    {
        StopAllCoroutines();

        // InitBase runs first, so the advert init and tutorial progress are settled before any
        // panel loads.
        InitBase();

        UIEventListener.Get(BtnEndless.gameObject).onClick += delegate(GameObject go)
        {
            OnEndlessMode();
        };

        UIEventListener.Get(BtnLevel.gameObject).onClick += delegate(GameObject go)
        {
            OnLevelMode();
        };

        int l, id;

        // Looks up the stage for the current level. Its character's org field names a scene object
        // whose animation library is copied, so ani runs as that character; GameObject.Find must
        // locate an object with that name that carries a tk2dSpriteAnimator.
        GlobalFunctions.GetCurrLevel(out l, out id);
        StageModel lm = StageManager.S.dic[l];

        PlayerCharacter chr = (PlayerCharacter)lm.character;

        string cur_org = GlobalFunctions.GetCharInfo(chr).org;
        tk2dSpriteAnimator org_ani = GameObject.Find(cur_org).GetComponent<tk2dSpriteAnimator>();
        ani.Library = org_ani.Library;
        ani.Play("Run");

        // Each state reopens the panel the player last left from. MAP also plays the star flight
        // when GameApp.addStar is set.
        if (GameState.S.mainmuenuState == MainMenuState.MAP)
        {
            OnLevelMode();
            OnBackMapHander();
        }
        else if (GameState.S.mainmuenuState == MainMenuState.MAP_CHRSEL)
        {
            OnLevelMode();

            PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR, 8);

            // The character gift panel shows once, on the first visit after a level-up while the
            // gift is unclaimed; isLvupFirst is then cleared and saved.
            if (UserData.Instance.exData1.getChrGift != 1 && UserData.Instance.exData1.isLvupFirst)
            {
                PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 10, true);
                UserData.Instance.exData1.isLvupFirst = false;
                UserData.Instance.RefreshBase();
            }
        }
        else if (GameState.S.mainmuenuState == MainMenuState.MAP_READY)
        {
            OnLevelMode();
            GameObject panel_level_ready = PanelManager.S.Load(PanelID.PANEL_LEVEL_READY);
            LevelReadyUI level_ready = panel_level_ready.GetComponent<LevelReadyUI>();
            if (level_ready != null)
                level_ready.Refresh(LevelManager.S.dic[GameApp.levelId]);

            // Removes the map panel that OnLevelMode just loaded, so only the ready panel remains.
            PanelManager.S.Remove(PanelID.PANEL_LEVEL_MAP);
        }
        else if (GameState.S.mainmuenuState == MainMenuState.READY_LEVEL)
        {
            OnLevelReadyMode();
        }
        else if (GameState.S.mainmuenuState == MainMenuState.READY_ENDLESS)
        {
            OnEndlessRadyMode();
        }
        else if (GameState.S.mainmuenuState == MainMenuState.READY_ENDLESS_ITEMS)
        {
            OnEndlessReadyModelItems();
        }

        RefreshBase();
        RefreshSignUI();
	}

    void InitBase() {
        // The advert SDK is initialised only while GameApp.isBase is false, and the flag is set
        // right after.
        if (!GameApp.isBase) {
            SdkUtils.Instance.InitAdvert(string.Empty);            
        }
        GameApp.isBase = true;
        UserData data = UserData.Instance;
        // Raises tutorial progress to at least 1, and saves only when it changes.
        if (data.baseData.tutorialProgress < 1) {
            data.baseData.tutorialProgress = 1;
            data.RefreshBase();
        }
    }

    /// <summary>
    /// Gets the map panel that OnLevelMode loads just before this is called.
    /// </summary>
    void OnBackMapHander()
    {
        if (GameApp.addStar)
        {
            GameObject g = PanelManager.S.Get(PanelID.PANEL_LEVEL_MAP);
            g.GetComponent<GameMap>().FlyStar();
        }
    }
	void Update () {

	}

    #region 测试用

    public void OnWorldRank(WWW www) {
        Debug.Log("on world rank " + www.text);
    }

    #endregion

    #region 无尽跑酷 & 冒险之旅

    void OnEndlessMode()
    {
        // While endless mode is locked, a popup is shown and gameMode is left unchanged.
        if (UserData.Instance.baseData.endlessUnlock != 1)
        {
            MessagePopup.PopupMessage("完成冒险之旅第五关解锁无尽跑酷", false, null, null, CertainType.NORMAL, -490);
            return;
        }

        GameApp.gameMode = GameMode.EndlessMode;

        GameState.S.mainState = MainState.NORMAL;

        GameObject g = PanelManager.S.Load(PanelID.PANEL_MAIN);
        MainMenu menu = g.GetComponent<MainMenu>();
        menu.Refresh();

        g.transform.localPosition = Vector3.zero;

        MainMenuCommon.S.ShowBase(false);
    }

	void OnLevelMode()
    {
        GameApp.gameMode = GameMode.LevelModel;

        GameObject panel_level_map = PanelManager.S.Load(PanelID.PANEL_LEVEL_MAP);

        MainMenuCommon.S.ShowBase(false);
    }

    /// <summary>
    /// Sets the same mode and loads the same panel as OnLevelMode.
    /// </summary>
    void OnLevelReadyMode()
    {
        GameApp.gameMode = GameMode.LevelModel;

        GameObject panel_level_map = PanelManager.S.Load(PanelID.PANEL_LEVEL_MAP);

        MainMenuCommon.S.ShowBase(false);
    }

    void OnEndlessRadyMode()
    {
        GameApp.gameMode = GameMode.EndlessMode;

        GameObject g = PanelManager.S.Load(PanelID.PANEL_MAIN);
        MainMenu menu = g.GetComponent<MainMenu>();
        menu.Refresh();

        MainMenuCommon.S.ShowBase(false);

        GameState.S.mainState = MainState.NORMAL;
    }

    void OnEndlessReadyModelItems()
    {
        GameApp.gameMode = GameMode.EndlessMode;

        GameObject g = PanelManager.S.Load(PanelID.PANEL_MAIN);
        MainMenu menu = g.GetComponent<MainMenu>();
        menu.Refresh();
        // Same as OnEndlessRadyMode, except the menu is switched to its ITEM state after Refresh.
        menu.menuState = MainMenu.MenuState.ITEM;

        MainMenuCommon.S.ShowBase(false);

        GameState.S.mainState = MainState.NORMAL;
    }

    #endregion

    public void RefreshBase()
    {
        // The lock overlay and the base animation are shown exclusively of each other.
        bool isUnlock = UserData.Instance.baseData.endlessUnlock == 1;
        lockObj.SetActive(!isUnlock);
        base_ani.gameObject.SetActive(isUnlock);
    }

    void RefreshSignUI()
    {
        BaseData data = UserData.Instance.baseData;
        // Popups appear only after both tutorial counters reach 1 and outside tutorial. An
        // unclaimed gold VIP reward takes precedence over sign-in; once the player has signed, the
        // notice is refreshed instead.
        if (data.uiTutorialProgress >= 1 && data.tutorialProgress >= 1 && !GameApp.isTutor)
        {
            //需要显示vip礼包
            if (UserData.Instance.exData1.isGoldVip && !UserData.Instance.exData1.hasGetVipRwd)
            {
                PanelManager.S.Load(PanelID.PANEL_GOLDVIP, 12, true);
            }
            else
            {
                if (data.hasSigned == 0)
                {
                    GameObject g = PanelManager.S.Load(PanelID.PANEL_SIGN, 12);
                    g.GetComponent<SignUI>().showNotice = true;
                }
                else
                {
                    MainMenuCommon.S.RefreshNotice();
                }
            }
        }        
    }

    /// <summary>
    /// Plays the unlock animation once; when it ends, the effect is hidden and the endless gift
    /// panel opens.
    /// </summary>
    public void ShowLockEff() {
        lockAni.transform.parent.gameObject.SetActive(true);
        lockAni.PlaySingle();
        lockAni.playComeEnd = delegate()
        {
            lockAni.transform.parent.gameObject.SetActive(false);
            PanelManager.S.Load(PanelID.PANEL_ENDLESSGIFT, 10);
        };
    }
}
