/*
 * Scores a finished stage against its three level missions, writes stars and the high score into
 * the user's level records, then opens the end-of-quest panel after a delay. QuestMisson reads the
 * current level's three mission strings. It turns each one into a MissionNode with ParseMission,
 * measures it with GetMissionPrograss and decides it with JudgeRwd, and keeps all three results in
 * the public currMission. Progress values are read from RunningRecorder and the live stage
 * objects, so the call has to come while the run's data is still in place. GetLevelItemRwd
 * separately draws this level's reward entries at random.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mission的方式，会被记录，玩完当前stage的时候会mission统计
/// </summary>
public class Quest : MonoBehaviour {

    /// <summary>
    /// Replaced by each QuestMisson run with the three parsed missions, their progress values and
    /// the success flag.
    /// </summary>
    public CurrMission currMission;
    /// <summary>
    /// Set by the first QuestMisson call and never cleared here, so one component scores at most
    /// one stage and later calls return at once.
    /// </summary>
    private bool hasMission = false;

    /// <summary>
    /// delay is the wait in seconds before the end panel opens. With isSuccess false, currMission
    /// is still filled, but no star, high score or new record is stored.
    /// </summary>
    public void QuestMisson(float delay = 0.5f, bool isSuccess = true)
    {
        if (!hasMission)
        {
            hasMission = true;
        }
        else
        {
            return;
        }

        GamePlay.StopScroll();
        currMission = new CurrMission();

        int levelId = GameApp.levelId;
        // A null entry logs an error and returns before anything is stored. hasMission is already
        // set, so a later call on this component does not retry.
        LevelModel li = LevelManager.S.dic[GameApp.levelId];
        if (li == null)
        {
            Debug.LogError("quest mission error!");
            return;
        }

        MissionNode missionNode1 = ParseMission(li.mis1);
        bool isClear1 = JudgeRwd(missionNode1);
        currMission.prograss1 = GetMissionPrograss(missionNode1);
        currMission.mission1 = missionNode1;
        MissionNode missionNode2 = ParseMission(li.mis2);
        bool isClear2 = JudgeRwd(missionNode2);
        currMission.prograss2 = GetMissionPrograss(missionNode2);
        currMission.mission2 = missionNode2;
        MissionNode missionNode3 = ParseMission(li.mis3);
        bool isClear3 = JudgeRwd(missionNode3);
        currMission.prograss3 = GetMissionPrograss(missionNode3);
        currMission.mission3 = missionNode3;

        int basicScore = RunningRecorder.S.GetBasicScore();

        currMission.isSuccess = isSuccess;

        UserData user_data = UserData.Instance;

        GameApp.lastLevelId = GameApp.levelId;
        // For an existing record on success, each star only moves from not 1 to 1 and never back.
        // addStar is raised only when a star is newly earned, and the high score only rises.
        if (user_data.levelItems.ContainsKey(levelId) && isSuccess)
        {
            LevelData li_data = user_data.levelItems[levelId];
            if (isClear1 && li_data.star1 != 1)
            {
                GameApp.addStar = true;
                li_data.star1 = 1;
            }
            if (isClear2 && li_data.star2 != 1)
            {
                GameApp.addStar = true;
                li_data.star2 = 1;
            }
            if (isClear3 && li_data.star3 != 1)
            {
                GameApp.addStar = true;
                li_data.star3 = 1;
            }
            if (basicScore > li_data.highscore)
            {
                li_data.highscore = basicScore;
            }
        }
        else
        {
            // Reached on a first clear and on every failure. On failure the record built here is
            // dropped. Example: a first success with missions 1 and 3 cleared stores stars 1, 0, 1
            // with the run's basic score and sets addStar.
            LevelData newLevelData = new LevelData(GameApp.levelId, (isClear1 ? 1 : 0), (isClear2 ? 1 : 0), (isClear3 ? 1 : 0), basicScore);
            if (isSuccess)
            {
                GameApp.firToTerminal = isSuccess;
                user_data.levelItems.Add(GameApp.levelId, newLevelData);
            }
            if (isSuccess)
            {
                if (isClear1 || isClear2 || isClear3)
                {
                    GameApp.addStar = true;//紀念品表示フラグ
                }
            }
        }

        if (isSuccess)
        {
            user_data.RefreshLevel();
        }

        // The panel opens from the coroutine only after currMission and the records are complete.
        StartCoroutine(LoadEndUI(delay, isSuccess));
    }

    IEnumerator LoadEndUI(float delay, bool isSuccess)
    {
        GamePlay.StopScroll();
        // WaitForSeconds counts scaled time, so a time scale of 0 holds the panel back until time
        // runs again.
        yield return new WaitForSeconds(delay);
        GameObject go = PanelManager.S.Load(PanelID.GAME_QUESTEND, 2, false);
        GameQuasetEndUI quest = go.GetComponent<GameQuasetEndUI>();
        if (quest != null)
        {
            quest.Refresh(isSuccess);
        }
    }

    /// <summary>
    /// A type D mission is cleared by staying at or under the target, and every other type by
    /// reaching at least the target. Example: D_500 with a displayed distance of 480 is cleared,
    /// while S_500 with a score of 480 is not.
    /// </summary>
    private bool JudgeRwd(MissionNode mn)
    {
        if (mn.type == "D")
        {
            return GetMissionPrograss(mn) <= mn.count;
        }
        else
        {
            return GetMissionPrograss(mn) >= mn.count;
        }
    }

    //■ミッション進捗表示
    //現在の進捗数値、目標数値を返します
    public void GetMissionPrograss(string str,out int curr,out int need)
    {
        MissionNode mn = ParseMission(str);
        need = mn.count;
        curr = GetMissionPrograss(mn);
    }

    //クリアミッション進捗表示
    public int GetMissionPrograss(MissionNode mn)
    {
        int ret = 0;
        switch (mn.type)
        {
            case "S":
                ret = GameTools.GetTotalScore();
                break;
            case "1000":
                // With except set, each pickup case calls the matching Except getter instead.
                // characterId is cast to PlayerCharacter either way and is 0 when the string had
                // no third part. Unknown type codes report 0.
                if (!mn.except)
                    ret = RunningRecorder.S.GetCandy((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetCandyExcept((PlayerCharacter)mn.characterId);
                break;
            case "237":
                if (!mn.except)
                    ret = RunningRecorder.S.GetGoldStar((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetGoldStarExcept((PlayerCharacter)mn.characterId);
                break;
            case "238":
                if (!mn.except)
                    ret = RunningRecorder.S.GetSilverStar((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetSilverStarExcept((PlayerCharacter)mn.characterId);
                break;
            case "236":
                if (!mn.except)
                    ret = RunningRecorder.S.GetFloatStar((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetFloatStarExcept((PlayerCharacter)mn.characterId);
                break;
            case "RK":
                ret = RunningRecorder.S.astronaut_bullet;
                break;
            case "1001":
                if (!mn.except)
                    ret = RunningRecorder.S.GetSweet((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetSweetExcept((PlayerCharacter)mn.characterId);
                break;
            case "R":
                if (!mn.except)
                    ret = RunningRecorder.S.GetSkill((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetSkillExcept((PlayerCharacter)mn.characterId);
                break;
            case "K":
                ret = RunningRecorder.S.robo_destroy_cnt;
                break;
            case "D":
                ret = RunningRecorder.S.GetDisplayDist();
                break;
            case "ND":
                // While ferver_cnt is above 0 this case reports a fixed 9 instead of the deck
                // size. Case 240 does the same instead of counting bonus letters.
                if (RunningRecorder.S.ferver_cnt > 0)
                    ret = 9;
                else
                    ret = GlobalObjects.GameMain.play_deck.deck.Count;
                break;
            case "NT":
                if (!mn.except)
                    ret = RunningRecorder.S.GetRoll((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetRollExcept((PlayerCharacter)mn.characterId);
                break;
            case "102":
                ret = RunningRecorder.S.GetCoins();
                break;
            case "230":
                if (!mn.except)
                    ret = RunningRecorder.S.GetStrawberry((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetStrawberryExcept((PlayerCharacter)mn.characterId);
                break;
            case "235":
                ret = RunningRecorder.S.shin_cloth;
                break;
            case "231":
                if (!mn.except)
                    ret = RunningRecorder.S.GetChocolate((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetChocolateExcept((PlayerCharacter)mn.characterId);
                break;
            case "240":
                if (RunningRecorder.S.ferver_cnt > 0)
                    ret = 9;
                else
                    ret = GetBoundsCnt();
                break;
            case "503":
                if (!mn.except)
                    ret = RunningRecorder.S.GetBarrier((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetBarrierExcept((PlayerCharacter)mn.characterId);
                break;
            case "504":
                if (!mn.except)
                    ret = RunningRecorder.S.GetActions((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetActionsExcept((PlayerCharacter)mn.characterId);
                break;
            case "705":
                if (!mn.except)
                    ret = RunningRecorder.S.GetMotor((PlayerCharacter)mn.characterId);
                else
                    ret = RunningRecorder.S.GetMotorExcept((PlayerCharacter)mn.characterId);
                break;
        }
        return ret;
    }

    private int GetBoundsCnt()
    {
        int cnt = 0;
        // Counts the bonus letters whose status is true, so three true entries out of five return
        // 3.
        List<StageObjectType> keys = new List<StageObjectType>(GlobalObjects.GameStage.bonus_letter_status.Keys);
        foreach (StageObjectType key in keys)
        {
            if (GlobalObjects.GameStage.bonus_letter_status[key])
            {
                cnt++;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Splits on underscores into type, count and an optional character part. Example: S_3000_N2
    /// gives type S, count 3000, characterId 2 and except true. 1000_20_3 gives characterId 3 with
    /// except false, and D_500 gives characterId 0. The count must parse as an int, or int.Parse
    /// throws.
    /// </summary>
    private MissionNode ParseMission(string str)
    {
        string[] mis2 = str.Split('_');
        MissionNode res;
        res = new MissionNode();
        if (mis2.Length > 2)
        {
            if (mis2[2][0].Equals('N'))
            {
                res.characterId = int.Parse(mis2[2].Substring(1));
                res.except = true;
            }
            else
            {
                res.characterId = int.Parse(mis2[2]);
                res.except = false;
            }
        }
        else
        {
            res.characterId = 0;
            res.except = false;
        }
        res.count = int.Parse(mis2[1]);
        res.type = mis2[0];
        return res;
    }

    public List<RewardModel> GetLevelItemRwd()
    {
        Dictionary<int, RewardModel>.Enumerator iter = RewardManager.S.dic.GetEnumerator();

        List<RewardModel> ret = new List<RewardModel>();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.levelid == GameApp.levelId)
            {
                // Integer Random.Range excludes its upper bound, so num runs from 0 to 99. An
                // entry is kept when num exceeds its probability, so a probability of 30 keeps it
                // on 69 rolls out of 100.
                int num = Random.Range(0, 100);
                if (num > iter.Current.Value.probability)
                {
                    ret.Add(iter.Current.Value);
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Returns 0 in level mode and 12 in every other game mode.
    /// </summary>
    public static int axi
    {
        get
        {
            if (GameApp.gameMode == GameMode.LevelModel)
            {
                return 0;
            }
            return 12;
        }
    }
    private static Dictionary<string, int> fs;

    
}
