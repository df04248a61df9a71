/*
 * Drives one character card in a selection list. Refresh reads unlock state and level from
 * UserData and shows either a price button or a level bar, and the click handlers either buy the
 * character, open the level-up or info panels, or pick the character for the current game mode.
 * Coin, diamond and gift purchases all end in the same steps: set unlockCheck, record the BUYCHR
 * activity, show the task reward panel when that task is done, then refresh. The click handlers
 * are only meaningful after Refresh has run, because isLocked is set only there.
 */
using UnityEngine;

public class ChrCard : MonoBehaviour {

    /// <summary>
    /// Cached inverse of the character's unlockCheck. Only Refresh updates it, and the buy,
    /// level-up and card click handlers all branch on it.
    /// </summary>
    public bool isLocked = false;

    [SerializeField]
    UISprite lvUpObj;
    [SerializeField]
    UISprite lvPointSpr;
    [SerializeField]
    UILabel descLabel;
    [SerializeField]
    ChrCardBuyBtn moneyObj;
    [SerializeField]
    GameObject infoBtn;
    [SerializeField]
    public Body body;
    [SerializeField]
    UILabel maxLvLabel;
    [SerializeField]
    UISlider slider;
    /// <summary>
    /// Character this card shows; it is set in the inspector or replaced by OnCharGiftPayCall.
    /// </summary>
    [SerializeField]
    public PlayerCharacter playercharacter = PlayerCharacter.CHR_DEFAULT;

	/// <summary>
	/// Refresh runs before the listeners are attached, so isLocked is current before any of them
	/// can fire.
	/// </summary>
	void Start () {
        Refresh();

        // Buy button, which acts only while the card is locked. CHR_Shin_Astronaut and CHR_Kazama
        // go through GlobalFunctions.DKPay with fixed arguments; every other character reads a
        // "type_amount" price string from CharacterManager.
        UIEventListener.Get(moneyObj.gameObject).onClick += delegate(GameObject go) {
            if (isLocked)
            {
                if (playercharacter == PlayerCharacter.CHR_Shin_Astronaut) {
                    GlobalFunctions.DKPay(30, 3338, "太空小新", 0);
                }
                else if (playercharacter == PlayerCharacter.CHR_Kazama) {
                    GlobalFunctions.DKPay(12, 3337, "风间", 0);
                }
                else {
                    UserData data = UserData.Instance;

                    // The price is split on '_', so "c_500" gives type "c" and amount 500. The
                    // string must contain '_' for price[1] to exist, and an amount that fails to
                    // parse leaves unitPrice at 0.
                    string[] price = CharacterManager.S.dic[(int)playercharacter].price.Split('_');
                    int unitPrice = 0;
                    int.TryParse(price[1], out unitPrice);

                    // Only the lowercase type "c" is paid in coins here; any other type goes to
                    // GlobalFunctions.PayDiamond with OnPayCall as the callback.
                    if (price[0] == "c")
                    {

                        // With too few coins the card shows an alert and opens the coin store
                        // instead of buying.
                        if (data.baseData.coinNum < unitPrice)
                        {
                            GameAlert.Show("金币不足");
                            PanelManager.S.Load(PanelID.POPUP_STORE_COIN, 10);
                        }
                        else
                        {
                            // Coins are deducted and the base data saved first. The unlock steps
                            // below run only if UserData has an entry for this character.
                            data.baseData.coinNum -= unitPrice;
                            data.RefreshBase();
                            if (data.FindCharacter(playercharacter) != null)
                            {
                                data.FindCharacter(playercharacter).unlockCheck = true;
                                data.baseData.AddActivePara(ActivePara.BUYCHR);
                                data.RefreshChrInfo(playercharacter);

                                // The log receives the balance before the purchase by adding
                                // unitPrice back: 1200 coins left after a 500 buy logs 1700. The
                                // last argument is true here, where OnPayCall passes false.
                                PLog.Write(LogType.OTHER, PLog.BuyChar(data.baseData.coinNum + unitPrice, unitPrice, playercharacter, true));

                                // The task reward panel opens only when the current task is a
                                // character-buy task and TaskMgr reports it done.
                                if (TaskMgr.S.taskModel.type == TaskType.CHR_BUY && TaskMgr.S.IsTaskDone())
                                {
                                    GameObject g = PanelManager.S.Load(PanelID.PANEL_TASK_RWD);
                                    TaskRwdUI ui = g.GetComponent<TaskRwdUI>();
                                    ui.Refresh();
                                }

                                // Refresh switches the card to its unlocked layout, and LoadChrUI
                                // then opens the reward panel for this character.
                                Refresh();
                                LoadChrUI();
                            }
                        }
                    }
                    else
                    {
                        //钻石购买
                        GlobalFunctions.PayDiamond(unitPrice, OnPayCall);
                    }
                }
            }
        };

        // Level-up button. It opens the culture panel only for unlocked characters, and calls
        // Refresh on it only if the panel carries CultureUI.
        UIEventListener.Get(lvUpObj.gameObject).onClick += delegate(GameObject go) {
            if (!isLocked)
            {
                GameObject g = PanelManager.S.Load(PanelID.PANEL_LEVEL_CULTURE, 10);
                CultureUI level_culture = g.GetComponent<CultureUI>();
                if (level_culture != null)
                {
                    level_culture.Refresh(playercharacter);
                }
            }
        };

        // The info button works whether the card is locked or not; the intro sound plays only when
        // the loaded panel has a CharInfoUI.
        UIEventListener.Get(infoBtn.gameObject).onClick += delegate(GameObject go) {
            
            GameObject g = PanelManager.S.Load(PanelID.PANEL_CHRINFO, 10);
            CharInfoUI char_info = g.GetComponent<CharInfoUI>();
            if (char_info != null)
            {
                ChrSoundManager.S.Play(playercharacter, ChrSndType.SND_INTRO);
                char_info.Refresh(playercharacter);
            }
        };
	}

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so the card refreshes twice then.
    /// Later re-enables pick up purchases or level changes made elsewhere.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Payment callback: para 0 is treated as success, and any other value does nothing. No
    /// currency is deducted here, and FindCharacter must return an entry for the unlock line.
    /// </summary>
    public void OnPayCall(int para, object o)
    {
        if (para == 0)
        {
            UserData data = UserData.Instance;

            // The two DKPay characters are skipped for logging. The others log sumDiamondNum plus
            // unitPrice as the balance before the purchase.
            if (playercharacter != PlayerCharacter.CHR_Shin_Astronaut && playercharacter != PlayerCharacter.CHR_Kazama) {
                string[] price = CharacterManager.S.dic[(int)playercharacter].price.Split('_');
                int unitPrice = 0;
                int.TryParse(price[1], out unitPrice);
                PLog.Write(LogType.OTHER, PLog.BuyChar(data.baseData.sumDiamondNum + unitPrice, unitPrice, playercharacter, false));
            }
            
            data.FindCharacter(playercharacter).unlockCheck = true;
            data.baseData.AddActivePara(ActivePara.BUYCHR);

            if (TaskMgr.S.taskModel.type == TaskType.CHR_BUY && TaskMgr.S.IsTaskDone())
            {
                GameObject g = PanelManager.S.Load(PanelID.PANEL_TASK_RWD);
                TaskRwdUI ui = g.GetComponent<TaskRwdUI>();
                ui.Refresh();
            }
            data.RefreshChrInfo(playercharacter);
            Refresh();
            LoadChrUI();

            // Buying CHR_Himawari also refreshes any LimitTimePayUI currently found in the scene.
            if (playercharacter == PlayerCharacter.CHR_Himawari)
            {
                LimitTimePayUI limitTimePayUI = (LimitTimePayUI)GameObject.FindObjectOfType(typeof(LimitTimePayUI));
                if (limitTimePayUI != null)
                {
                    limitTimePayUI.RefreshUI();
                }
            }
        }
    }

    /// <summary>
    /// Unlocks rwdChar rather than the card's current character, then retargets this card to it
    /// before refreshing. Unlike OnPayCall, it logs nothing and does not call LoadChrUI.
    /// </summary>
    public void OnCharGiftPayCall(PlayerCharacter rwdChar)
    {
        UserData data = UserData.Instance;
        data.FindCharacter(rwdChar).unlockCheck = true;
        data.baseData.AddActivePara(ActivePara.BUYCHR);

        if (TaskMgr.S.taskModel.type == TaskType.CHR_BUY && TaskMgr.S.IsTaskDone())
        {
            GameObject g = PanelManager.S.Load(PanelID.PANEL_TASK_RWD);
            TaskRwdUI ui = g.GetComponent<TaskRwdUI>();
            ui.Refresh();
        }
        data.RefreshChrInfo(rwdChar);
        playercharacter = rwdChar;
        Refresh();
    }

    /// <summary>
    /// Opens the level reward panel and points its MapRwdUI at this card's character; the loaded
    /// panel must carry that component.
    /// </summary>
    void LoadChrUI()
    {
        GameObject go2 = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 20);
        go2.GetComponent<MapRwdUI>().Refresh(playercharacter);
    }

    /// <summary>
    /// Editor context-menu action that logs this character's lock state, level and skill level.
    /// </summary>
    [ContextMenu("Chr Att")]
    void TestChr()
    {
        CharacterData charData = UserData.Instance.FindCharacter(playercharacter);
        bool isLocked = !charData.unlockCheck;
        Debug.Log("lock: " + isLocked + " lv: " + charData.characterLevel + " skill: " + charData.skillLevel);
    }

    public void Refresh()
    {
        // Unity overloads == so that a destroyed component compares equal to null. This check
        // stops calls that arrive after the card is destroyed, such as from payment callbacks.
        if (this == null) return;
        isLocked = !UserData.Instance.FindCharacter(playercharacter).unlockCheck;
        // Locked cards show the price button and the max-level label; unlocked cards show the
        // level-up control and the level slider.
        lvUpObj.transform.parent.gameObject.SetActive(!isLocked);
        moneyObj.gameObject.SetActive(isLocked);
        slider.gameObject.SetActive(!isLocked);
        maxLvLabel.enabled = isLocked;
        int charMaxLv = CharacterManager.S.dic[(int)playercharacter].max_level;
        if (isLocked)
        {
            maxLvLabel.text = "最大等级" + charMaxLv + "级";
            // The two DKPay characters show a fixed "yuan" price equal to the first amount passed
            // to DKPay in Start.
            if (playercharacter == PlayerCharacter.CHR_Shin_Astronaut) {
                moneyObj.Refresh("yuan", 30);
            }
            else if (playercharacter == PlayerCharacter.CHR_Kazama) {
                moneyObj.Refresh("yuan", 12);
            }
            else {
                string[] price = CharacterManager.S.dic[(int)playercharacter].price.Split('_');
                int unitPrice = 0;
                int.TryParse(price[1], out unitPrice);
                moneyObj.Refresh(price[0], unitPrice);
            }
        }
        else
        {
            int charLv = UserData.Instance.FindCharacter(playercharacter).characterLevel;
            // The slider fill is current level over max level, so level 6 of 20 gives 0.3. The
            // float casts prevent integer division to 0.
            slider.sliderValue = (float)charLv / (float)charMaxLv;
            slider.GetComponentInChildren<UILabel>().text = "LV" + charLv;
        }
        CharacterModel charInfo = GlobalFunctions.GetCharInfo(playercharacter);
        descLabel.text = charInfo.desc;
        body.Refresh(playercharacter);
        RefreshLvUpPoint();
    }

    /// <summary>
    /// Shows the level-up hint dot only when the next level's cost is affordable and the character
    /// is below max level.
    /// </summary>
    public void RefreshLvUpPoint()
    {
        if (!isLocked)
        {
            UserData data = UserData.Instance;
            int sumDia = data.baseData.sumDiamondNum;
            int charLv = data.FindCharacter(playercharacter).characterLevel;
            int charMaxDia = CharacterManager.S.dic[(int)playercharacter].max_diamond;


            bool isMax = charLv >= CharacterManager.S.dic[(int)playercharacter].max_level;

            // The default value is always overwritten by the lookup below. That lookup runs before
            // isMax is used, so AddcharacterManager must hold an entry for charLv + 1 even at max
            // level.
            string consume = "C_100";
            AddcharacterModel lvData = AddcharacterManager.S.dic[charLv + 1];
            consume = lvData.consume;
            
            string[] consumeType = consume.Split('_');

            int consumeCost = 0;
            int.TryParse(consumeType[1], out consumeCost);

            // Uppercase "C" means coins in this table, unlike the lowercase "c" in character
            // prices. For example, "C_800" with 1000 coins at below max level turns the dot on.
            if (consumeType[0] == "C")
            {
                lvPointSpr.enabled = data.baseData.coinNum >= consumeCost && !isMax;
            }
            else
            {
                lvPointSpr.enabled = data.baseData.sumDiamondNum >= consumeCost && !isMax;
            }
        }
    }

    /// <summary>
    /// In endless mode the click places the character into the deck slot selected in MainMenu. In
    /// level mode it records the choice in exData2. Locked cards only show an alert.
    /// </summary>
    void OnClick()
    {
        if (!isLocked)
        {
            if (GameApp.gameMode == GameMode.EndlessMode)
            {
                MainMenu main = GameObject.FindObjectOfType<MainMenu>();
                PlayerCharacter originChr = main.selChr.getChr();

                // If the character is not in the deck yet, it overwrites the selected slot. If it
                // already sits in another slot, the two slots are swapped.
                if (originChr != playercharacter)
                {
                    int chrPos = GetChrPos();
                    if (chrPos == -1)
                    {
                        GameApp.player_deck[GetSelPos()] = new PlayDeckData(playercharacter);
                    }
                    else
                    {
                        // The swap is refused, with an alert, when the selected slot holds the
                        // character whose enum value is 0.
                        if ((int)main.selChr.getChr() == 0)
                        {
                            GameAlert.Show("不能重复选择角色");
                            return;
                        }
                        int selPos = GetSelPos();
                        GameApp.SwapChr(chrPos, selPos);
                        main.RefreshChrs();
                    }

                    ChrSelUI chrUI = NGUITools.FindInParents<ChrSelUI>(gameObject);
                    chrUI.playChr = playercharacter;
                }
                else
                {
                    GameApp.player_deck[GetSelPos()] = new PlayDeckData(playercharacter);

                    ChrSelUI chrUI = NGUITools.FindInParents<ChrSelUI>(gameObject);
                    chrUI.playChr = playercharacter;
                }

                // Every ChrCardStyle under the same parent is refreshed so that all sibling cards
                // redraw against the new deck.
                ChrCardStyle[] styles = transform.parent.GetComponentsInChildren<ChrCardStyle>();
                foreach (ChrCardStyle s in styles)
                {
                    s.Refresh();
                }
            }
            else
            {
                ChrSelUI charSelUI = NGUITools.FindInParents<ChrSelUI>(gameObject);
                if (GameApp.levelMode == LevelMode.General) {
                    // In general level mode, the character assigned to the stage by its character
                    // field cannot be picked, and a popup is shown instead.
                    if (StageManager.S.dic[GameMap.rotateMapID].character == (int)playercharacter)
                    {
                        MessagePopup.PopupMessage(TextResManager.instance.Get("UI_CURRCHR"), false, null, null, CertainType.NORMAL, -490);
                        return;
                    }
                    charSelUI.playChr = playercharacter;
                    UserData.Instance.exData2.selChr_Level_General = (int)playercharacter;
                }
                else {
                    if (GameObject.FindObjectOfType<LevelReadyUI>() != null)
                    {
                        LevelReadyUI levelReary = GameObject.FindObjectOfType<LevelReadyUI>();
                        // Difficulty mode keeps two picks, main (selChr_Level_Diff) and co
                        // (selChr_Level_Diff2). Picking for one slot the character already held by
                        // the other swaps them: main=3, co=5, picking 5 for main gives main=5,
                        // co=3.
                        if (levelReary.curSelTag == "RoleSelBtn")
                        {
                            charSelUI.playChr = playercharacter;
                            if ((int)playercharacter == UserData.Instance.exData2.selChr_Level_Diff2)
                            {
                                UserData.Instance.exData2.selChr_Level_Diff2 = UserData.Instance.exData2.selChr_Level_Diff;
                            }
                            UserData.Instance.exData2.selChr_Level_Diff = (int)playercharacter;
                        }
                        else
                        {
                            charSelUI.playChr_co = playercharacter;
                            if ((int)playercharacter == UserData.Instance.exData2.selChr_Level_Diff)
                            {
                                UserData.Instance.exData2.selChr_Level_Diff = UserData.Instance.exData2.selChr_Level_Diff2;
                            }
                            UserData.Instance.exData2.selChr_Level_Diff2 = (int)playercharacter;
                        }
                    }
                }
                // Saves the selection and updates this card's style. Both steps also run when no
                // LevelReadyUI exists and nothing was changed.
                UserData.Instance.RefreshBase();
                ChrCardStyle chrCardStyle = transform.GetComponent<ChrCardStyle>();
                chrCardStyle.SetLevelSelChr();
            }
        }
        else
        {
            GameAlert.Show("还未购买此角色");
        }
    }

    int GetSelPos()
    {
        MainMenu main = GameObject.FindObjectOfType<MainMenu>();
        return main.GetSelPos();
    }

    /// <summary>
    /// Scans the whole deck and returns the last index that holds this character, or -1 if no slot
    /// does.
    /// </summary>
    int GetChrPos()
    {
        int chrPos = -1;
        for (int i = 0; i < GameApp.player_deck.Count; i++)
        {
            if (GameApp.player_deck[i].chr == playercharacter)
            {
                chrPos = i;
            }
        }
        return chrPos;
    }
}
