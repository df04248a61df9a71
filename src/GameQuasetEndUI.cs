/*
 * Builds the end-of-run results panel for both level and endless play, then drives the popups that
 * follow it. An outside caller invokes Refresh once with the run's outcome. Refresh sets the
 * title, sound and labels, starts counting animations on the score and gold labels, and launches
 * the RefreshStar coroutine that reveals mission stars and pet rewards. When the score counter
 * ends, or the player taps the black background to skip it, PopGameRwdUI opens the mission reward
 * panel. That panel's close callback leads to PopFirstpassUI, which shows one-time gift panels.
 */
using UnityEngine;
using System.Collections;

public class GameQuasetEndUI : IgnoreTimeScale
{
    [SerializeField]
    private UILabel[] questLabels;
    [SerializeField]
    private UILabel[] questStateLabels;
    [SerializeField]
    private UISprite[] questBgs2;
    [SerializeField]
    private UISprite[] starSprs;
    [SerializeField]
    private UILabel scoreLabel;
    [SerializeField]
    private GameObject backObj;
    [SerializeField]
    private GameShareBtn shareObj;
    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UILabel highLabel;
    [SerializeField]
    private Body rightBody;
    [SerializeField]
    private UILabel levelDescLabel;
    [SerializeField]
    private UISprite titleImg;
    [SerializeField]
    private UISprite titleImgBg;
    [SerializeField]
    private UISprite leftBg;
    [SerializeField]
    private GameObject blackBg;
    [SerializeField]
    private UISprite rankIcon;
    [SerializeField]
    private UISprite rotateEffSpr;
    [SerializeField]
    private AudioSource snd_success;
    [SerializeField]
    private AudioSource snd_fail;

    /// <summary>
    /// Set once the player skips the counting animations by tapping the black background, so that
    /// PopNumEffEnd no longer starts the reward chain after that tap.
    /// </summary>
    bool quicklyPop = false;
    private bool success = true;
    /// <summary>
    /// Holds the saved all-time endless best as read in Refresh, before AddAddScoreEff can
    /// overwrite it with this run's score, so RefreshStar shows the previous record.
    /// </summary>
    private int lastWorldScore = 0;
    /// <summary>
    /// These two flags make PopFirstpassUI open each one-time panel at most once per instance, even
    /// if it is reached again through a reward panel's close callback.
    /// </summary>
    private bool hasFirstpass = false;
    private bool hasChrGift = false;
    void Start()
    {
        Init();
        // A successful level 105 while the boss tutorial progress is still below 1 sends the
        // player into the space tutorial, with a fixed two-character deck in endless mode; every
        // other case goes through BackToMenu.
        UIEventListener.Get(backObj.gameObject).onClick += (GameObject go) => {
            if (GameApp.levelId == 105 && UserData.Instance.baseData.bossTutorialProgress < 1 && success)
            {
                GameApp.comeSpaceTutor = true;
                GameApp.player_deck.Clear();
                GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
                GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_Shin_Astronaut));
                GameState.S.mainState = MainState.SPACE;
                GameApp.gameMode = GameMode.EndlessMode;
                GameApp.LoadScene_MainSip();
            }
            else
            {
                BackToMenu();
            }
        };
        // Tapping the black background skips the counters: each AddNumberEff still attached is
        // destroyed and its label jumps straight to the final total.
        UIEventListener.Get(blackBg).onClick += (GameObject go) => {
            // Once the reward panel is open the tap does nothing, so the chain cannot be started
            // again behind it.
            if (PanelManager.S.list.ContainsKey(PanelID.GAME_REWARD)) return;
            SoundManager.S.StopSnd();
            AddNumberEff numEff = scoreLabel.GetComponent<AddNumberEff>();
            if (numEff != null) {
                Destroy(numEff);
                scoreLabel.text = GameTools.GetTotalScore().ToString();
                PopGameRwdUI();
            }
            AddNumberEff numEff2 = goldLabel.GetComponent<AddNumberEff>();
            // The reward chain is only started here if the score effect was still running;
            // otherwise it has already been started or finished.
            if (numEff2 != null) {
                Destroy(numEff2);
                goldLabel.text = GameTools.GetTotalCoin().ToString();
            }

            // The buttons are shown and quicklyPop is set whether or not a counter was still
            // running.
            ShowBackBtn(true);
            quicklyPop = true;
        };
    }

    /// <summary>
    /// Clears the saved first-arrival value for level 102 or 105 when that level was just played
    /// and saves it, sets GamePlay.interupt_jump, and destroys the player character's object if one
    /// still exists.
    /// </summary>
    void Init()
    {
        if (GameApp.levelId == 102)
        {
            UserData.Instance.baseData.firToSndLevel = 0;
            UserData.Instance.RefreshBase();
        }
        else if (GameApp.levelId == 105)
        {
            UserData.Instance.baseData.firToBossLevel = 0;
            UserData.Instance.RefreshBase();
        }
        
        GamePlay.interupt_jump = true;
        if (GlobalObjects.GameMain.playFSM != null)
        {
            Destroy(GlobalObjects.GameMain.playFSM.gameObject);
        }
    }

    /// <summary>
    /// Level mode returns to the map scene. Endless mode targets the endless-ready menu state:
    /// offline it loads the main menu at once, while online it opens the world ranking panel and
    /// removes this panel without a scene load.
    /// </summary>
    public void BackToMenu()
    {
        GlobalFunctions.cancelDiamond = null;
        if (GameApp.gameMode == GameMode.LevelModel)
        {
            GameState.S.mainmuenuState = MainMenuState.MAP;
            GameApp.LoadScene_MainMenu();
        }
        else
        {
            GameState.S.mainmuenuState = MainMenuState.READY_ENDLESS;
            if (GameServer.Instance.connectStatus == GameServer.connectStatusType.offline)
            {
                Debug.LogError("quest end offline");
                GameApp.LoadScene_MainMenu();
            }
            else
            {
                GameObject GO = PanelManager.S.Load(PanelID.GAME_RANK, 5);
                GameRankUI rank = GO.GetComponent<GameRankUI>();
                rank.Refresh(GameRankUI.RankState.WORLD);

                PanelManager.S.Remove(PanelID.GAME_QUESTEND);
            }
        }
    }

    /// <summary>
    /// Entry point for the panel, called once per run after it is loaded. Sound, title and task
    /// counters depend on game mode and isSuccess, and the last four calls start the animations
    /// that later drive the popups.
    /// </summary>
    public void Refresh(bool isSuccess)
    {
        success = isSuccess;

        if (!isSuccess)
        {
            // A failed run offers the super gift panel unless that gift was already taken or
            // isFirstToLevel(102) is true.
            if (UserData.Instance.baseData.getSuperGift != 1 && !GlobalFunctions.isFirstToLevel(102))
            {
                PanelManager.S.Load(PanelID.PANEL_SUPERGIFT, 4, true);
            }
        }

        // Read before RefreshScore runs, because AddAddScoreEff may replace the stored best with
        // this run's score.
        lastWorldScore = UserData.Instance.baseData.lastWorldScore;
        if (GameApp.gameMode == GameMode.EndlessMode)
        {
            if (GameApp.enable_sound)
                snd_success.Play();
            rotateEffSpr.gameObject.SetActive(true);
            SetStateLabelActive(false);
            // Must run before RefreshScore: after AddAddScoreEff a new record would equal the
            // stored best, and the history badge could not show.
            RefreshScoreRankIcon();
            lastWorldScore = UserData.Instance.baseData.lastWorldScore;
            PLog.Write(LogType.OTHER, PLog.GetEndlessInfo(GameTools.GetTotalScore().ToString(), GameTools.GetTeamInfo()));
            if (TaskMgr.S.taskModel.type == TaskType.ENDLESS_PASS)
            {
                UserData.Instance.exData.AddTaskCnt();
            }
        }

        if (GameApp.gameMode == GameMode.LevelModel)
        {
            rotateEffSpr.gameObject.SetActive(isSuccess);
            if (isSuccess)
            {
                string mapInfo = "mapLevel_"+GameApp.levelId;
                if (GameApp.enable_sound)
                    snd_success.Play();
                GlobalFunctions.Log("dev====>map end game: "+ mapInfo);
                SdkUtils.Instance.ShinTDGAMissionOnCompleted(mapInfo);
            }
            else
            {
                if (GameApp.enable_sound)
                    snd_fail.Play();
            }
            if (!GlobalFunctions.isGoldEntrance)
            {
                SetStateLabelActive(true);
                // A success uses red for the title and side backgrounds and a failure uses light
                // blue; the gold entrance path shows the score title in red.
                titleImg.spriteName = isSuccess ? "level_finish" : "level_lose";
                titleImgBg.color = isSuccess ? Color.red : new Color(0.1f, 0.6f, 1.0f);
                leftBg.color = isSuccess ? Color.red : new Color(0.1f, 0.6f, 1.0f);
                if (isSuccess)
                {
                    // Clearing a level that passes IsNextMap unlocks slot index 1 with a popup;
                    // the saved unlock flag keeps the popup from repeating.
                    if (GlobalFunctions.IsNextMap(GameApp.levelId))
                    {
                        if (!UserData.Instance.baseData.GetSlotUnlock(1))
                        {
                            MessagePopup.PopupMessage("无尽跑酷模式下第二卡槽已解锁！", false, null, null, CertainType.NORMAL,-490);
                            UserData.Instance.baseData.UpdateSlotUnlock(1, 1);
                        }
                    }
                }
            }
            else
            {
                titleImg.spriteName = "scoreEnd";
                titleImgBg.color = Color.red;
                leftBg.color = Color.red;
            }
            if (success)
            {
                if (TaskMgr.S.taskModel.type == TaskType.LEVEL_PASS &&
                    TaskMgr.S.taskModel.para2 == GameApp.levelId)
                {
                    UserData.Instance.exData.AddTaskCnt();
                }
            }
        }
        else
        {
            titleImg.spriteName = "scoreEnd";
            titleImgBg.color = Color.red;
            leftBg.color = Color.red;
        }
        // Shows the first deck entry, so player_deck must hold at least one character here.
        rightBody.Refresh(GameApp.player_deck[0].chr);
        levelDescLabel.enabled = GameApp.gameMode == GameMode.LevelModel;
        // After a success, the back and share buttons stay hidden until PopGameRwdUI or a skip tap
        // shows them; after a failure this call leaves them as they are.
        if (isSuccess)
        {
            ShowBackBtn(false);
        }
        RefreshMission();

        RefreshCoin();
        RefreshScore();

        // Star and pet reveals wait with WaitForSeconds, so they finish after this method has
        // returned.
        StartCoroutine(RefreshStar());
    }

    private void ShowBackBtn(bool isShow)
    {
        backObj.SetActive(isShow);
        shareObj.gameObject.SetActive(isShow);
    }

    private void RefreshMission()
    {
        if (GameApp.gameMode == GameMode.LevelModel && !GlobalFunctions.isGoldEntrance)
        {
            LevelModel lvl = LevelManager.S.dic[GameApp.levelId];
            if (lvl != null)
            {
                questLabels[0].text = lvl.des1;
                questLabels[1].text = lvl.des2;
                questLabels[2].text = lvl.des3;

            }
        }
        else
        {
            questLabels[0].text = string.Format("跑酷距离：{0}米", RunningRecorder.S.GetDisplayDist());
            questLabels[1].text = "基础得分： " + RunningRecorder.S.GetBasicScore();
            questLabels[2].text = string.Empty;
        }
    }

    private void SetStarActive(bool show)
    {
        starSprs[0].enabled = show;
        starSprs[1].enabled = show;
        starSprs[2].enabled = show;
    }

    private void SetStateLabelActive(bool show)
    {
        questStateLabels[0].enabled = show;
        questStateLabels[1].enabled = show;
        questStateLabels[2].enabled = show;
    }

    private void RefreshCoin()
    {
        goldLabel.enabled = true;
        AddCoinEff();
    }

    private void RefreshScore()
    {
        scoreLabel.enabled = true;
        scoreLabel.text = RunningRecorder.S.GetBasicScore().ToString();
        AddAddScoreEff();

        if (TaskMgr.S.taskModel.type == TaskType.SCORE_ACC)
        {
            UserData.Instance.exData.AddTaskCntAndRfsh(GameTools.GetTotalScore());
        }
    }

    /// <summary>
    /// Endless only. A score above the all-time best shows the history badge, and a score above
    /// today's best shows the day badge; the badge starts at 180x210 and bounces down to 119x135
    /// over 0.8 seconds. Example: best 5000, today 3000 and score 4000 give the day badge, and
    /// today's best becomes 4000.
    /// </summary>
    private void RefreshScoreRankIcon()
    {
        if (GameApp.gameMode == GameMode.EndlessMode)
        {
            UserData userData = UserData.Instance;
            int score = GameTools.GetTotalScore();
            if (score > userData.baseData.lastWorldScore)
            {
                rankIcon.enabled = true;
                rankIcon.spriteName = "history";
                rankIcon.transform.localScale = new Vector3(180f, 210f, 1f);
                UITweener tween = TweenScale.Begin(rankIcon.gameObject, 0.8f, new Vector3(119f, 135f, 1f));
                tween.method = UITweener.Method.BounceIn;
            }
            else if (score > userData.baseData.todayWorldScore)
            {
                rankIcon.enabled = true;
                rankIcon.spriteName = "day";
                rankIcon.transform.localScale = new Vector3(180f, 210f, 1f);
                UITweener tween = TweenScale.Begin(rankIcon.gameObject, 0.8f, new Vector3(119f, 135f, 1f));
                tween.method = UITweener.Method.BounceIn;
            }
            else
            {
                rankIcon.enabled = false;
            }

            // Today's best is raised whichever badge was chosen, and it is saved only when it
            // changes.
            if (score > userData.baseData.todayWorldScore)
            {
                userData.baseData.todayWorldScore = score;
                userData.RefreshBase();
            }
        }
    }

    /// <summary>
    /// Coroutine started by Refresh. Endless and gold-entrance runs show the previous best and
    /// check pet chips. Level runs reveal the three mission results and their stars with 0.2 second
    /// gaps.
    /// </summary>
    private IEnumerator RefreshStar()
    {
        if (GameApp.gameMode == GameMode.EndlessMode || GlobalFunctions.isGoldEntrance)
        {
            highLabel.enabled = true;
            highLabel.text = "历史最高分：" + lastWorldScore;
            SetStarActive(false);
            shareObj.Refresh(true);

            if (GameApp.gameMode == GameMode.LevelModel && !GlobalFunctions.isGoldEntrance)
            {
                PLog.Write(LogType.OTHER, PLog.GetLevelsInfo(GameApp.levelId, "0_0_0", "0"));
            }

            // After 0.4 seconds, any pet chips collected in the run open the pet reward panel and
            // are saved.
            yield return new WaitForSeconds(0.4f);
            int[] list = RunningRecorder.S.GetPetChips();
            if (list.Length > 0)
            {
                GameObject GO = PanelManager.S.Load(PanelID.GAME_PETRWD, 5);
                GO.GetComponent<GamePetRwd>().Refresh(list);
                GlobalFunctions.SavePetsData(list);
            }
        }
        else
        {
            highLabel.enabled = false;
            // On success the stars start hidden and are revealed one by one below; on failure all
            // three show as empty and the quest state labels are hidden.
            if (success)
            {
                SetStarActive(false);
            }
            else
            {
                SetStarActive(true);
                starSprs[0].spriteName = "star2";
                starSprs[1].spriteName = "star2";
                starSprs[2].spriteName = "star2";
                questStateLabels[0].enabled = false;
                questStateLabels[1].enabled = false;
                questStateLabels[2].enabled = false;
            }

            yield return new WaitForSeconds(0.2f);
            // Quest must be on the GameMain object; its currMission holds each mission's progress
            // and target.
            Quest quest = GlobalObjects.GameMain.GetComponent<Quest>();
            CurrMission currMission = quest.currMission;

            if (success && GameApp.gameMode == GameMode.LevelModel)
            {
                starSprs[0].enabled = true;
                // A mission normally counts as finished when progress reaches the target, but type
                // "D" inverts this to progress at or under the target. Example: with target 3,
                // progress 2 is unfinished normally but finished for type D.
                bool finish1 = currMission.prograss1 >= currMission.mission1.count;
                if (currMission.mission1.type == "D")
                {
                    finish1 = currMission.prograss1 <= currMission.mission1.count;
                }
                SetSlideItem(0, finish1);

                bool finish2 = currMission.prograss2 >= currMission.mission2.count;
                if (currMission.mission2.type == "D")
                {
                    finish2 = currMission.prograss2 <= currMission.mission2.count;
                }
                SetSlideItem(1, finish2);
                if (finish2)
                    AddEffect(starSprs[1].gameObject);

                bool finish3 = currMission.prograss3 >= currMission.mission3.count;
                if (currMission.mission3.type == "D")
                {
                    finish3 = currMission.prograss3 <= currMission.mission3.count;
                }
                SetSlideItem(2, finish3);

                PLog.Write(LogType.OTHER, PLog.GetLevelsInfo(GameApp.levelId, finish1 + "_" + finish2 + "_" + finish3, "1"));
                // Sharing is enabled only when all three missions are finished.
                shareObj.Refresh(finish1 && finish2 && finish3);
                // Stars appear at 0.2 second intervals so that each bounce is seen separately.
                SetStarItem(0, finish1);
                yield return new WaitForSeconds(0.2f);
                SetStarItem(1, finish2);
                yield return new WaitForSeconds(0.2f);
                SetStarItem(2, finish3);

                // A LEVEL_STAR task on this level counts only a full three-mission clear.
                if (finish1 && finish2 && finish3
                   && TaskMgr.S.taskModel.type == TaskType.LEVEL_STAR
                   && TaskMgr.S.taskModel.para2 == GameApp.levelId)
                {
                    UserData.Instance.exData.AddTaskCnt();
                }
            }
            else
            {
                shareObj.Refresh(false);
            }
            
        }
    }

    /// <summary>
    /// Sets the quest frame sprite and the finished or unfinished text for row i.
    /// </summary>
    private void SetSlideItem(int i, bool finish)
    {
        questBgs2[i].spriteName = finish ? "kuang3" : "kuang4";
        questStateLabels[i].text = finish ? "完成" : "未完成";
    }
    
    /// <summary>
    /// MakePixelPerfect resets the sprite to the native size of the chosen image before AddEffect
    /// reads it, so the bounce settles at that size.
    /// </summary>
    private void SetStarItem(int i, bool finish)
    {
        starSprs[i].enabled = true;
        starSprs[i].spriteName = finish ? "star" : "star2";
        starSprs[i].MakePixelPerfect();

        if (finish)
            AddEffect(starSprs[i].gameObject);
    }

    /// <summary>
    /// End callback of the score counter added in AddAddScoreEff; it is ignored after a skip tap,
    /// because the tap handler deals with the chain itself.
    /// </summary>
    void PopNumEffEnd()
    {
        if (quicklyPop) return;
        PopGameRwdUI();
    }

    /// <summary>
    /// Shows the buttons and recomputes the three mission results with the same type D rule as
    /// RefreshStar. The reward panel opens only when all three are finished, the mission reports
    /// success and the run did not come through the gold entrance.
    /// </summary>
    public void PopGameRwdUI()
    {
        ShowBackBtn(true);

        Quest quest = GlobalObjects.GameMain.GetComponent<Quest>();
        CurrMission currMission = quest.currMission;

        bool finish1 = currMission.prograss1 >= currMission.mission1.count;
        if (currMission.mission1.type == "D")
        {
            finish1 = currMission.prograss1 <= currMission.mission1.count;
        }
        bool finish2 = currMission.prograss2 >= currMission.mission2.count;
        if (currMission.mission2.type == "D")
        {
            finish2 = currMission.prograss2 <= currMission.mission2.count;
        }
        bool finish3 = currMission.prograss3 >= currMission.mission3.count;
        if (currMission.mission3.type == "D")
        {
            finish3 = currMission.prograss3 <= currMission.mission3.count;
        }


        if (finish1 && finish2 && finish3 && currMission.isSuccess && !GlobalFunctions.isGoldEntrance)
        {
            GameObject GO = PanelManager.S.Load(PanelID.GAME_REWARD, 3);
            GameRwdUI rwdUI = GO.GetComponent<GameRwdUI>();
            if (rwdUI != null)
            {
                rwdUI.Refresh();
                // PopFirstpassUI runs when the reward panel closes; if the loaded object has no
                // GameRwdUI, PopFirstpassUI is not called on this path.
                rwdUI.close = PopFirstpassUI;

            }
        }
        else
        {
            PopFirstpassUI();
        }
    }

    /// <summary>
    /// Shows at most one panel per call. The first is the first-pass reward, when firToTerminal is
    /// set in level mode outside the gold entrance. Otherwise it is the character gift, when it is
    /// unclaimed and isFirstToLevel(102) is true.
    /// </summary>
    void PopFirstpassUI()
    {
        if (GameApp.firToTerminal
            && GameApp.gameMode == GameMode.LevelModel
            && !hasFirstpass
            && !GlobalFunctions.isGoldEntrance)
        {
            hasFirstpass = true;
            GameObject GO = PanelManager.S.Load(PanelID.PANEL_GETRWD, 20);
            GO.GetComponent<GameLevelRwd>().Refresh();
        }
        else if(UserData.Instance.exData1.getChrGift != 1 && GlobalFunctions.isFirstToLevel(102) && !hasChrGift)
        {
            hasChrGift = true;
            PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 8, true);
        }
    }

    /// <summary>
    /// Pops a sprite by jumping its scale to 6 on every axis and then bouncing back over 0.5
    /// seconds to the scale it had before. That scale must be read first, since it is the tween's
    /// target.
    /// </summary>
    private void AddEffect(GameObject go)
    {
        Vector3 tempSca = go.transform.localScale;
        go.transform.localScale = 6 * Vector3.one;
        UITweener tween = TweenScale.Begin(go, 0.5f, tempSca);
        tween.method = UITweener.Method.BounceIn;
    }

    /// <summary>
    /// Counts the score label from the basic score up to the total, and its end event triggers
    /// PopNumEffEnd. In endless mode, a total above the stored best is saved at once as the new
    /// best.
    /// </summary>
    void AddAddScoreEff()
    {
        int score1 = RunningRecorder.S.GetBasicScore();
        int score2 = GameTools.GetTotalScore();
        AddNumberEff num = scoreLabel.gameObject.AddComponent<AddNumberEff>();
        num.addNumEffEnd += PopNumEffEnd;
        num.Refresh(score1, score2, scoreLabel, 32);
        if (GameApp.gameMode == GameMode.EndlessMode && score2 > UserData.Instance.baseData.lastWorldScore)
        {
            UserData.Instance.baseData.lastWorldScore = score2;
            UserData.Instance.RefreshBase();
        }
    }
    /// <summary>
    /// Counts the gold label from the run's coins up to the total coin figure, with no end
    /// callback. The total is credited to the player at once, not when the count finishes.
    /// </summary>
    void AddCoinEff()
    {
        int coin1 = RunningRecorder.S.GetCoins();
        int coin2 = GameTools.GetTotalCoin();
        AddNumberEff num = goldLabel.gameObject.AddComponent<AddNumberEff>();
        num.Refresh(coin1, coin2, goldLabel, 2);
        OnRefreshData(coin2);
    }

    /// <summary>
    /// Adds the amount to the saved coin count and saves it through RefreshBase.
    /// </summary>
    void OnRefreshData(int coin2)
    {
        UserData.Instance.baseData.coinNum += coin2;
        UserData.Instance.RefreshBase();
    }
}
