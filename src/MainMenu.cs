/*
 * Drives the main menu: a three-slot character carousel, the switch between the rank view and the
 * item view, and the launch of a run. Start builds GameApp.player_deck from the characters'
 * chrPos, then OnStart wires the button and drag handlers, and Update animates the carousel while
 * a rotate flag is set. Clicks and drags only set rotate or rotate_revise plus a target angle.
 * OnUpdate then moves the angle ten degrees a frame until it reaches the target, while SetSelChr
 * changes the selection at once. The start button first moves RANK to ITEM, and only a press in
 * ITEM spends a crayon and opens the loading popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private Transform ranksObj;
    [SerializeField]
    private Transform itemsObj;
    [SerializeField]
    private LuckyBtnUI lucky;
    [SerializeField]
    private GameObject mailCntObj;
    [SerializeField]
    private UISprite[] flyLucky;
    [SerializeField]
    private LevelSelChrItem[] chrObj;
    [SerializeField]
    private GameObject roleSelBtn;
    [SerializeField]
    private UISprite roleRedPoint;
    [SerializeField]
    private GameObject petBtn;
    [SerializeField]
    private GameObject rideBtn;
    [SerializeField]
    private GameObject startGameBtn;
    [SerializeField]
    private UISpriteAnimation startAni;
    [SerializeField]
    private UISprite flyEnergy;
    [SerializeField]
    private UILabel addScoreLabel;
    [SerializeField]
    private UILabel addGoldLabel;
    [SerializeField]
    private GameObject colli;
    [HideInInspector]
    public LevelSelChrItem selChr;

    [SerializeField]
    private UISpriteAnimation lockAni;

    [SerializeField]
    private UISprite chrMaxPoint;
    [SerializeField]
    private GameObject chrMaxObj;
    /// <summary>
    /// Set by the first launch from the item view and cleared only by ResetStartPlay, so repeated
    /// presses cannot start a second run meanwhile.
    /// </summary>
    private bool start = false;
    /// <summary>
    /// rotate and rotate_revise mark a forward or backward carousel turn in progress; while either
    /// is set, clicks and drags are ignored.
    /// </summary>
    private bool rotate = false;
    private bool rotate_revise = false;
    /// <summary>
    /// Selected carousel position, 1 to 3, mapped to chrObj[index - 1]; a forward turn steps
    /// 1→3→2→1, a backward turn 1→2→3→1.
    /// </summary>
    private int index = 1;
    /// <summary>
    /// Carousel angle in degrees for chrObj[0]; -90 places it at the front, centre bottom of the
    /// ellipse. angule_next is the target one 120-degree turn away.
    /// </summary>
    private int angule = -90;
    private int angule_next = 30;
    /// <summary>
    /// Deck slot of the selected character, equal to index - 1 after SetSelChr; read by GetSelPos.
    /// </summary>
    private int selIndex;

    /// <summary>
    /// Set when CheckRepeatChr replaces a deck entry with a fresh PlayDeckData.
    /// </summary>
    private bool checkRepeat = false;
    #region Rank
    public MenuState menuState
    {
        get { return _menuState; }
        // In ITEM the rank panel turns to 90 degrees over 0.2 s and is then shrunk to zero scale
        // while items appear; in RANK the item panel turns away, is hidden, and the rank panel
        // returns to full scale. Each panel is reset to zero rotation before its turn.
        set
        {
            _menuState = value;
            MainMenuCommon.S.closeBtn.SetActive(value == MenuState.RANK);
            closeBtn.SetActive(value == MenuState.ITEM);
            lucky.gameObject.SetActive(value == MenuState.ITEM);
            if (value == MenuState.ITEM)
            {
                RefreshItemList();
                // Overrides the visibility set above: in ITEM the lucky button shows only while a
                // lucky reward id above zero is held.
                lucky.gameObject.SetActive(UserData.Instance.baseData.luckyrwd_endless > 0);
                startGameBtn.GetComponent<UISprite>().spriteName = "bt_go";
                ranksObj.localEulerAngles = Vector3.zero;

                Vector3 finalLocalRotation = new Vector3(0, 90, 0);

                TweenRotation tw = TweenRotation.Begin(ranksObj.gameObject, 0.2f, Quaternion.Euler(finalLocalRotation));
                tw.onFinished = (ut) =>
                {
                    ranksObj.transform.localScale = new Vector3(0, 0, 0);
                    ranksObj.gameObject.SetActive(true);
                    itemsObj.gameObject.SetActive(true);
                    itemsObj.localEulerAngles = Vector3.zero;
                };
            }
            else
            {
                startGameBtn.GetComponent<UISprite>().spriteName = "btn_items";
                itemsObj.localEulerAngles = Vector3.zero;

                Vector3 finalLocalRotation = new Vector3(0, 90, 0);

                TweenRotation tw = TweenRotation.Begin(itemsObj.gameObject, 0.2f, Quaternion.Euler(finalLocalRotation));
                tw.onFinished = (ut) =>
                {
                    itemsObj.gameObject.SetActive(false);
                    ranksObj.transform.localScale = new Vector3(1, 1, 1);
                    ranksObj.gameObject.SetActive(true);
                    ranksObj.localEulerAngles = Vector3.zero;
                };
            }
        }

    }
    #endregion

    #region Init

    /// <summary>
    /// InitChr must run before OnStart, whose CheckChrValid and RefreshChrs read the deck it
    /// builds.
    /// </summary>
    void Start()
    {
        InitChr();
        OnStart();
        OnInitItem();
    }


    void Update()
    {
        OnUpdate();

        // F4 replays the unlock animation, which ends by opening the role selection panel.
        if (Input.GetKeyUp(KeyCode.F4))
        {
            ShowLockEff();
        }

    }
    public void Refresh()
    {
        InitChr();
        HanderLuckyUI();
        RefreshChrs();
        RefreshSnd();
        RefreshItemList();
        RefreshMailCnt();
    }
    /// <summary>
    /// Rebuilds the deck with exactly three entries, one per chrPos 0 to 2; a position with no
    /// character gets PlayerCharacter.NONE.
    /// </summary>
    private void InitChr()
    {
        GameApp.player_deck.Clear();
        GameApp.player_deck.Add(GetChr(0));
        PlayDeckData data1 = GetChr(0);
        GameApp.player_deck.Add(GetChr(1));
        GameApp.player_deck.Add(GetChr(2));
        PlayerCharacter chr = GetChr(0).chr;
    }
    private void RefreshSnd()
    {
        PlayerCharacter chr = GameApp.player_deck[0].chr;
        if (chr == PlayerCharacter.NONE)
            chr = PlayerCharacter.CHR_DEFAULT;
        ChrSoundManager.S.Play(chr, ChrSndType.SND_INTRO);
    }
    /// <summary>
    /// Returns the first character whose chrPos equals index, or a NONE entry when none matches.
    /// </summary>
    public PlayDeckData GetChr(int index)
    {
        UserData userData = UserData.Instance;
        for (int i = 0; i < UserData.Instance.allCharacterArray.Count; i++)
        {
            if (UserData.Instance.allCharacterArray[i].chrPos == index)
            {
                return new PlayDeckData(UserData.Instance.allCharacterArray[i].characterID);
            }
        }
        return new PlayDeckData(PlayerCharacter.NONE);
    }
    #endregion



    #region ItemButton

    public void OnAddPlayClick()
    {
        GameApp.ShowPopup();
    }


    #endregion

    #region Lucky
    public void HanderLuckyEff()
    {
        lucky.gameObject.SetActive(true);
        HanderLuckyUI();
    }

    /// <summary>
    /// Refreshes the lucky button only when luckyrwd_endless is above zero; zero leaves the
    /// button's content as it is.
    /// </summary>
    public void HanderLuckyUI()
    {
        LuckyrewardModel model = null;
        UserData userData = UserData.Instance;
        if (userData.baseData.luckyrwd_endless > 0)
            model = LuckyrewardManager.S.dic[userData.baseData.luckyrwd_endless];
        if (model != null)
            lucky.Refresh(model);
    }
    #endregion
    /// <summary>
    /// The badge counts system plus friend messages and is hidden when the sum is zero.
    /// </summary>
    public void RefreshMailCnt()
    {
        int cnt = MainMenuCommon.S.sysMessageArray.Count + MainMenuCommon.S.friendMessagerArray.Count;
        if (cnt <= 0)
            mailCntObj.SetActive(false);
        else
        {
            mailCntObj.SetActive(true);
            UILabel lbl = mailCntObj.GetComponentInChildren<UILabel>();
            if (lbl != null)
                lbl.text = cnt.ToString();
        }
    }

    #region FlyLucky
    /// <summary>
    /// Two sprites start from fixed corners and ease to the start animation over 0.4 s; the first
    /// tween's finish hides both and plays the animation, as both share one duration.
    /// </summary>
    [ContextMenu("FlyLucky")]
    public void PlayFlyLuck()
    {
        flyLucky[0].enabled = true;
        flyLucky[1].enabled = true;
        flyLucky[0].transform.localPosition = new Vector3(-380, 320, -1);
        flyLucky[1].transform.localPosition = new Vector3(280, 280, -1);
        UITweener tween = TweenPosition.Begin(flyLucky[0].gameObject, 0.4f, startAni.transform.localPosition);
        tween.method = UITweener.Method.EaseOut;
        UITweener tween1 = TweenPosition.Begin(flyLucky[1].gameObject, 0.4f, startAni.transform.localPosition);
        tween1.method = UITweener.Method.EaseOut;
        tween.onFinished = (u) =>
        {
            flyLucky[0].enabled = false;
            flyLucky[1].enabled = false;
            startAni.GetComponent<UISprite>().enabled = true;
            startAni.PlaySingle();
        };
    }

    #endregion


    private void OnStart()
    {
        UIEventListener.Get(colli).onClick += (go) =>
        {
            GlobalFunctions.Log("calratra====>testCollide Click");
            // Ignored while a turn is in progress, so angule_next is not moved mid-turn.
            if (rotate || rotate_revise)
                return;
            Rotate();
            PlayChrSnd();
        };
        UIEventListener.Get(colli).onDrag += (go, delta) =>
        {
            GlobalFunctions.Log("calratra====>testCollide Drag" + delta);
            if (rotate || rotate_revise)
                return;
            GlobalFunctions.Log("calratra====>test Rotate" + delta);
            // A rightward drag (positive x) turns forward; any other drag, zero x included, turns
            // backward. Each drag event that arrives when no turn is running starts a full
            // 120-degree turn.
            if (delta.x > 0)
                Rotate();
            else
                RotateRevise();
            PlayChrSnd();
        };

        for (int i = 0; i < 3; i++)
        {
            GameObject go = chrObj[i].body.transform.parent.gameObject;
            UIEventListener.Get(go).onDrag += (g, delta) =>
            {
                GlobalFunctions.Log("calratra====>selChr Drag" + delta);
                if (rotate || rotate_revise)
                    return;

                if (delta.x > 0)
                    Rotate();
                else
                    RotateRevise();
                PlayChrSnd();
            };
        }


        UIEventListener.Get(startGameBtn).onClick += (go) =>
        {
            // A press in RANK only switches to ITEM; when getItemGift is 0 and isEndlessStartFirst
            // is set, that flag is cleared and saved and the item gift panel opens, so it shows
            // once.
            if (menuState == MenuState.RANK)
            {
                menuState = MenuState.ITEM;
                if (UserData.Instance.baseData.getItemGift == 0 && UserData.Instance.exData1.isEndlessStartFirst)
                {
                    UserData.Instance.exData1.isEndlessStartFirst = false;
                    UserData.Instance.RefreshBase();
                    PanelManager.S.Load(PanelID.PANEL_ITEMGIFT, 5, true);
                }
                return;
            }

            // Launch steps: enough crayons, then the start flag, then a 1.6 s flight of the energy
            // sprite; when the start animation ends, the lucky reward, one crayon and the deck
            // check are applied, data is saved and the loading popup opens.
            if (!GlobalFunctions.CheckCrayEnough())
                return;
            if (!start)
                start = true;
            else
                return;
            flyEnergy.transform.localPosition = new Vector3(-680, 240, -1);
            UITweener tween = TweenPosition.Begin(flyEnergy.gameObject, 1.6f, startAni.transform.localPosition);
            tween.method = UITweener.Method.EaseOut;
            tween.onFinished = (u) =>
            {
                flyEnergy.enabled = false;
                startAni.GetComponent<UISprite>().enabled = true;
                startAni.PlaySingle();
                startAni.playComeEnd = () =>
                {

                    GlobalFunctions.HanderLucky();
                    HanderCray();
                    CheckChrValid();

                    UserData.Instance.RefreshBase();
                    MusicPlayer.enable_play = false;
                    PopLoadUI.Pop();
                };
            };

        };
        UIEventListener.Get(roleSelBtn.gameObject).onClick += (go) =>
        {
            OnRoleBtnClick();
        };
        UIEventListener.Get(petBtn.gameObject).onClick += (go) =>
        {
            PanelManager.S.Load(PanelID.PANEL_UI_PET, 3);

        };
        UIEventListener.Get(rideBtn.gameObject).onClick += (go) =>
        {
            GameAlert.Show("敬请期待！");
        };
        // Prices the one-tap max level by the selected character's max_level: 60 costs para 10, 80
        // costs 20, 100 or 120 cost 30; any other cap sends para 0 with event 0 and an empty
        // label.
        UIEventListener.Get(chrMaxObj).onClick += (go) =>
        {
            PlayerCharacter chr = selChr.getChr();
            CharacterModel model = CharacterManager.S.dic[(int)chr];
            int para = 0;
            int eventID=0;
            string info=string.Empty;
            if (model.max_level == 60)
            {
                para = 10;
                eventID=3346;
                info = "一键满级（60级）";
            }
            else if (model.max_level == 80)
            {
                para = 20;
                eventID = 3347;
                info = "一键满级（80级）";
            }
            else if (model.max_level == 100 || model.max_level == 120)
            {
                para = 30;
                eventID = 3348;
                info = "一键满级（100级）";
            }
            GlobalFunctions.DKPay(para,eventID,info,0);
        };
        // Initial selection is chrObj[0], matching index 1 and the front position at angle -90.
        if (selChr == null)
            selChr = chrObj[0];
        chrObj[1].body.SetColor(Color.gray);
        chrObj[0].body.SetColor(Color.white);
        chrObj[2].body.SetColor(Color.gray);
        CheckChrValid();
    }
    public void ResetStartPlay()
    {
        start = false;
    }
    void OnUpdate()
    {
        UpdateRedPoint();
        // Each frame moves 10 degrees, so a 120-degree turn takes 12 frames; the flag clears on
        // the frame that reaches angule_next, which is still drawn. Example: a forward turn from
        // -90 runs to 30.
        if (rotate)
        {
            GlobalFunctions.Log("calratra====>angule=" + angule);
            angule += 10;
            if (angule >= angule_next)
                rotate = false;
            // Characters sit 120 degrees apart on an ellipse with radii 160 across and 20 up.
            // Scale falls with distance from centre: at -90, x is 0 and scale 1; at 30, x ≈ 138.6
            // and scale ≈ 1 - 138.6*3/700 ≈ 0.41. The % keeps the sign for negative angles, which
            // cos and sin accept.
            int temp1 = angule % 360;

            float x1 = Mathf.Cos(temp1 * Mathf.PI / 180) * 160;
            float y1 = Mathf.Sin(temp1 * Mathf.PI / 180) * 20;
            chrObj[0].transform.localPosition = new Vector3(x1, y1, 0f);
            chrObj[0].transform.localScale = (1 - Mathf.Abs(x1) * 3 / 700) * Vector3.one;

            temp1 += 120;
            x1 = Mathf.Cos(temp1 * Mathf.PI / 180) * 160;
            y1 = Mathf.Sin(temp1 * Mathf.PI / 180) * 20;
            chrObj[1].transform.localPosition = new Vector3(x1, y1, 0f);
            chrObj[1].transform.localScale = (1 - Mathf.Abs(x1) * 3 / 700) * Vector3.one;

            temp1 += 120;
            x1 = Mathf.Cos(temp1 * Mathf.PI / 180) * 160;
            y1 = Mathf.Sin(temp1 * Mathf.PI / 180) * 20;
            chrObj[2].transform.localPosition = new Vector3(x1, y1, 0f);
            chrObj[2].transform.localScale = (1 - Mathf.Abs(x1) * 3 / 700) * Vector3.one;
        }
        if (rotate_revise)
        {
            angule -= 10;
            if (angule <= angule_next)
                rotate_revise = false;
            // Backward placement puts chrObj[2] at angle - 120 and chrObj[1] at angle - 240, the
            // same layout as angle + 240 and angle + 120 in the forward branch.
            int temp2 = angule;

            float x2 = Mathf.Cos(temp2 * Mathf.PI / 180) * 160;
            float y2 = Mathf.Sin(temp2 * Mathf.PI / 180) * 20;
            chrObj[0].transform.localPosition = new Vector3(x2, y2, 0f);
            chrObj[0].transform.localScale = (1 - Mathf.Abs(x2) * 3 / 700) * Vector3.one;

            temp2 -= 120;
            x2 = Mathf.Cos(temp2 * Mathf.PI / 180) * 160;
            y2 = Mathf.Sin(temp2 * Mathf.PI / 180) * 20;
            chrObj[2].transform.localPosition = new Vector3(x2, y2, 0f);
            chrObj[2].transform.localScale = (1 - Mathf.Abs(x2) * 3 / 700) * Vector3.one;

            temp2 -= 120;
            x2 = Mathf.Cos(temp2 * Mathf.PI / 180) * 160;
            y2 = Mathf.Sin(temp2 * Mathf.PI / 180) * 20;
            chrObj[1].transform.localPosition = new Vector3(x2, y2, 0f);
            chrObj[1].transform.localScale = (1 - Mathf.Abs(x2) * 3 / 700) * Vector3.one;
        }

    }

    void UpdateRedPoint()
    {
        // Red point and max button are polled every 20th frame rather than each frame.
        if (Time.frameCount % 20 == 0)
        {
            RefreshRedPoint();
            RefreshMaxChr();
        }
    }
    void CheckChrValid()
    {
        // If no deck slot holds a character, slot 0 gets the default one so a run has at least one
        // character.
        bool bad = true;
        for (int i = 0; i < GameApp.player_deck.Count; i++)
        {
            if (GameApp.player_deck[i].chr != PlayerCharacter.NONE)
            {
                bad = false;
            }
        }
        if (bad)
        {
            GameApp.player_deck[0].chr = PlayerCharacter.CHR_DEFAULT;
        }
        RefreshChrs();
    }
    void PlayChrSnd()
    {
        ChrSoundManager.S.Play(selChr.getChr(), ChrSndType.SND_INTRO);
    }

    /// <summary>
    /// Spends one crayon; reaching exactly 4 sets ShowFPS.leftTime to 300.
    /// </summary>
    void HanderCray()
    {
        UserData userData = UserData.Instance;
        userData.baseData.crayonNum--;
        if (userData.baseData.crayonNum == 4)
        {
            ShowFPS.leftTime = 300;
        }
    }
    public void RefreshChrs()
    {
        // Slots past the deck's length, up to 3, are shown as empty, each with its own unlock
        // state.
        for (int i = 0; i < GameApp.player_deck.Count; i++)
        {
            chrObj[i].Refresh(GameApp.player_deck[i].chr, UserData.Instance.baseData.GetSlotUnlock(i));
        }

        for (int i = GameApp.player_deck.Count; i < 3; i++)
        {
            chrObj[i].Refresh(PlayerCharacter.NONE, UserData.Instance.baseData.GetSlotUnlock(i));
        }
        RefreshAddChr();
    }

    /// <summary>
    /// When the lucky card matches a deck character type, a new lucky reward is drawn and saved; if
    /// that new reward is kind 3, deck entries equal to the old card's quality are rebuilt as fresh
    /// PlayDeckData.
    /// </summary>
    public void CheckRepeatChr()
    {
        if (lucky.luckyModel != null)
        {
            //重置幸运卡片
            if (GlobalFunctions.JudgeSameChrType(lucky.luckyModel))
            {
                // Captured before lucky.Refresh, so it keeps the old card's quality.
                PlayerCharacter suc = (PlayerCharacter)lucky.luckyModel.quality;
                int luckyid = GlobalFunctions.GetLuckyChrRwd();
                UserData userData = UserData.Instance;
                userData.baseData.luckyrwd_endless = luckyid;
                userData.RefreshBase();
                LuckyrewardModel model = LuckyrewardManager.S.dic[luckyid];
                lucky.Refresh(model);
                for (int i = 0; i < GameApp.player_deck.Count; i++)
                {
                    if (model.kind == 3 && GameApp.player_deck[i].chr == suc)
                    {
                        checkRepeat = true;
                        GameApp.player_deck[i] = new PlayDeckData(suc);
                    }
                }

            }
        }

    }
    public void OnRoleBtnClick()
    {
        // Opens character selection for the selected slot only when that slot is unlocked; the
        // character gift panel opens the first time, while getChrGift is not 1.
        int i = GetSelPos();
        if (UserData.Instance.baseData.GetSlotUnlock(i))
        {
            GameObject go = PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR, 5);
            ChrSelUI chr = go.GetComponent<ChrSelUI>();
            if (chr != null)
            {
                chr.Refresh();
                if (UserData.Instance.exData1.getChrGift != 1 )
                {
                    if(UserData.Instance.exData1.isChrSelectFirst_endless2)
                    {
                        PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 8, true);
                        UserData.Instance.exData1.isChrSelectFirst_endless2 = false;
                        UserData.Instance.RefreshBase();
                    }
                }
            }
        }
        else
            MessagePopup.PopupMessage("请先解锁此卡槽！",false, null,null,CertainType.NORMAL,-490);
    }
    void RefreshRedPoint()
    {
        // Unity's overloaded == makes this true once the component is destroyed, which can happen
        // between polls.
        if (this == null)
            return;
        bool have = false;
        UserData userData = UserData.Instance;
        foreach (var c in UserData.Instance.allCharacterArray)
        {
            if (!c.unlockCheck)
            {
                // Price reads kind_amount: kind c compares coins, any other kind compares
                // sumDiamondNum; e.g. c_500 needs 500 coins. Any affordable locked character, or
                // EnoughLvup while checking a locked one, lights the red point.
                string str = CharacterManager.S.dic[(int)c.characterID].price;
                string[] strArr = str.Split('_');
                int price = 0;
                int.TryParse(strArr[1], out price);
                if (strArr[0].Equals("c"))
                {
                    if (userData.baseData.coinNum >= price)
                    {
                        have = true;
                        break;
                    }
                }
                else
                {
                    if (userData.baseData.sumDiamondNum >= price)
                    {
                        have = true;
                        break;
                    }
                }
                if (GlobalFunctions.EnoughLvup())
                {
                    have = true;
                }
            }
        }
        // Assigns only on change, so the sprite is not touched each poll.
        if (roleRedPoint.enabled != have)
            roleRedPoint.enabled = have;
    }
    void RefreshMaxChr()
    {
        UserData userData = UserData.Instance;
        PlayerCharacter player = selChr.getChr();
        // The max-level button shows only when a character is selected and below its level cap; an
        // unowned character counts as below the cap.
        if (player != PlayerCharacter.NONE && !MaxLevel(player))
        {
            if (!chrMaxObj.active)
                chrMaxObj.SetActive(true);
        }
        else
        {
            if (chrMaxObj.active)
                chrMaxObj.SetActive(false);
        }
    }
    public void OnMaxPayCall(int para, object pa)
    {
        // para 0 counts as paid: level and skill level both jump to the cap, the activity counter
        // records a level up, and a finished level-up task opens its reward panel.
        if (para == 0)
        {
            PlayerCharacter chr = selChr.getChr();
            UserData userData = UserData.Instance;
            if (userData.FindCharacter(chr) != null)
            {
                CharacterData cd = userData.FindCharacter(chr);
                int maxlevel = CharacterManager.S.dic[(int)chr].max_level;
                cd.SetLv(maxlevel);
                cd.skillLevel = maxlevel;
                userData.RefreshChrInfo(chr);

                userData.baseData.AddActivePara(ActivePara.LVUP);
                if (TaskMgr.S.taskModel.type == TaskType.CHR_LVUP
                    && TaskMgr.S.IsTaskDone())
                {

                    GameObject go = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, 20);
                    go.GetComponent<TaskRwdUI>().Refresh();
                }
            }
        }
    }
    bool MaxLevel(PlayerCharacter chr)
    {
        UserData userData = UserData.Instance;
        CharacterData cd = userData.FindCharacter(chr);
        if (cd == null)
            return false;
        return cd.characterLevel >= CharacterManager.S.dic[(int)chr].max_level;
    }
    /// <summary>
    /// Bonuses are summed in tenths of a percent: per-level table values for each deck character
    /// plus pet bonuses times 10. Example: score 55 shows +5.5%; with gold VIP 100 is added, so
    /// +15.5%.
    /// </summary>
    void RefreshAddChr()
    {
        int score = 0;
        int reward = 0;
        for (int i = 0; i < GameApp.player_deck.Count; i++)
        {
            PlayerCharacter chr = GameApp.player_deck[i].chr;
            if (chr == PlayerCharacter.NONE)
                continue;

            CharacterData cd = UserData.Instance.FindCharacter(chr);
            int level = cd.characterLevel;
            AddcharacterModel model = AddcharacterManager.S.dic[level];
            if (model != null)
            {
                score += model.score;
                reward += model.coin;
            }
        }
        score += GameTools.GetPetsAddScore() * 10;
        reward += GameTools.GetPetsAddCoin() * 10;
        string addGold;
        string addScore;
        if (UserData.Instance.exData1.isGoldVip)
        {
            addGold =  "金币  [ffff00]+" + (reward + 100) / 10f+"%[-]";
            addScore =  "得分  [ffff00]+" + (score + 100) / 10f+"%[-]";
        }
        else
        {
            addGold =  "金币  [ffff00]+" + reward / 10f+"%[-]";
            addScore =  "得分  [ffff00]+" + score / 10f +"%[-]";
        }
        addGoldLabel.text = addGold;
        addScoreLabel.text = addScore;
    }
    public void RefreshPetUI()
    {
        RefreshAddChr();
    }
    #region 角色显示
    public void Rotate()
    {
        // Target is set before SetSelChr, so the selection changes as soon as the turn starts, not
        // when it ends.
        angule_next = angule + 120;
        rotate = true;
        SetSelChr();
    }
    public void RotateRevise()
    {
        rotate_revise = true;
        angule_next = angule - 120;
        SetSelChr();
    }
    /// <summary>
    /// Relies on the rotate flag being set first; then disables every collider and body, greys all
    /// three, and re-enables only the new selection in white.
    /// </summary>
    void SetSelChr()
    {
        if (rotate)
        {
            if (index == 1)
                index = 3;
            else
                index--;
        }
        else if (rotate_revise)
        {
            if (index == 3)
                index = 1;
            else
                index++;
        }
        DisCollider();
        DisColor();
        if (index == 3)
        {
            selIndex = 2;
            selChr = chrObj[2];
            chrObj[2].body.SetColor(Color.white);
            chrObj[2].body.SetActive(true);
            chrObj[2].GetComponent<BoxCollider>().enabled = true;

        }
        else if (index == 2)
        {
            selIndex = 1;
            selChr = chrObj[1];
            chrObj[1].body.SetColor(Color.white);
            chrObj[1].body.SetActive(true);
            chrObj[1].GetComponent<BoxCollider>().enabled = true;
        }
        else if (index == 1)
        {
            selIndex = 0;
            selChr = chrObj[0];
            chrObj[0].body.SetColor(Color.white);
            chrObj[0].body.SetActive(true);
            chrObj[0].GetComponent<BoxCollider>().enabled = true;
        }

    }

    public int GetSelPos()
    {
        return selIndex;
    }

    void DisColor()
    {
        chrObj[1].body.SetColor(Color.gray);
        chrObj[0].body.SetColor(Color.gray);
        chrObj[2].body.SetColor(Color.gray);
    }
    void DisCollider()
    {
        chrObj[0].GetComponent<BoxCollider>().enabled = false;
        chrObj[1].GetComponent<BoxCollider>().enabled = false;
        chrObj[2].GetComponent<BoxCollider>().enabled = false;
        chrObj[0].body.SetActive(false);
        chrObj[1].body.SetActive(false);
        chrObj[2].body.SetActive(false);
    }
    #endregion
    [ContextMenu("showlock eff")]
    public void ShowLockEff()
    {
        lockAni.transform.parent.gameObject.SetActive(true);
        lockAni.PlaySingle();
        // When the animation finishes the effect hides and role selection opens for the selected
        // slot.
        lockAni.playComeEnd = () =>
        {
            lockAni.transform.parent.gameObject.SetActive(false);
            OnRoleBtnClick();
        };
    }

    #region Item
    public enum MenuState
    {
        ITEM,
        RANK
    }
    void OnInitItem()
    {
        UIEventListener.Get(closeBtn).onClick += (go) =>
        {
            menuState = MenuState.RANK;
        };
        // Copies the shared close button's world position; the Vector2 drops z, so closeBtn's z
        // becomes 0.
        Vector2 pos = MainMenuCommon.S.closeBtn.transform.position;
        closeBtn.transform.position = pos;
    }
    [SerializeField]
    private GameObject itemTempObj;
    [SerializeField]
    private GameObject itemsParentObj;
    [SerializeField]
    private GameObject closeBtn;

    private List<GameObject> itemList = new List<GameObject>();
    public void RefreshItemList()
    {
        // Items stack 85 units apart from y = 115: the first at 115, the second at 30, the third
        // at -55. Existing item objects are destroyed first.
        int no = 0;
        ClearItems();
        foreach (var pair in ItemManager.S.dic)
        {
            if (pair.Value.place == 0 || pair.Value.place == 3)
                continue;//商城类道具，不出现幸运物品栏显示
            GameObject item = NGUITools.AddChild(itemsParentObj, itemTempObj);
            item.transform.localPosition = new Vector3(0f, (115 - 85 * no), -6f);
            ItemSlot slot = item.GetComponent<ItemSlot>();
            if (slot != null)
            {
                slot.Refresh(pair.Key);
            }
            itemList.Add(item);
            no++;
        }
    }
    void ClearItems()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            Destroy(itemList[i]);
        }
        itemList.Clear();
    }
    #endregion
    /// <summary>
    /// Starts in RANK, so the first start button press switches to the item view.
    /// </summary>
    private MenuState _menuState = MenuState.RANK;
}
