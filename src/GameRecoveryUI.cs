/*
 * Offers a paid revive during a level run. It lists each mission's progress, the diamond cost and
 * what is left to do, and runs a five-second countdown slider. Paying through
 * GlobalFunctions.PayDiamond leads to OnPayCall, which resumes play on success or restarts the
 * countdown otherwise. When the countdown runs out, OnDiscovery closes the panel and hands control
 * back to Quest.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameRecoveryUI : MonoBehaviour
{
    [SerializeField]
    private GameObject okBtn;
    [SerializeField]
    private UILabel[] descLabel;
    [SerializeField]
    private UISprite[] starSpr;
    [SerializeField]
    private UISlider slider;
    [SerializeField]
    private UILabel diaLabel;
    [SerializeField]
    private UILabel distLabel;

    /// <summary>
    /// Revive count for this instance. The cost is rvyCnt times price, so 10 diamonds at first and
    /// 20 after one paid revive.
    /// </summary>
    private int rvyCnt = 1;

    const int price = 10;

    void Start()
    {
        UIEventListener.Get(okBtn.gameObject).onClick += (GameObject go) => {

            OnRecovery();

        };
    }

    public void Refresh()
    {
        LevelModel lvl = LevelManager.S.dic[GameApp.levelId];
        string des1 = lvl.sim1;
        string des2 = lvl.sim2;
        string des3 = lvl.sim3;

        Quest quest = GlobalObjects.GameMain.GetComponent<Quest>();
        int count1 = 0;
        int count2 = 0;
        // Each call returns progress and target for one mission; a mission gets the full star and
        // the first color when progress is at or above its target.
        quest.GetMissionPrograss(lvl.mis1, out count1, out count2);

        int count3 = 0;
        int count4 = 0;
        quest.GetMissionPrograss(lvl.mis2, out count3, out count4);

        int count5 = 0;
        int count6 = 0;
        quest.GetMissionPrograss(lvl.mis3, out count5, out count6);

        diaLabel.text = (rvyCnt * price).ToString();

        des1 += " " + count1 + "/" + count2;
        des2 += " " + count3 + "/" + count4;
        des3 += " " + count5 + "/" + count6;

        descLabel[0].text = des1;
        descLabel[1].text = des2;
        descLabel[2].text = des3;

        Color colorG = new Color(0.4f, 0f, 0f); ;
        Color colorR = new Color(0.15f, 0.48f, 0.65f);
        descLabel[0].color = count1 >= count2 ? colorG : colorR;
        descLabel[1].color = count3 >= count4 ? colorG : colorR;
        descLabel[2].color = count5 >= count6 ? colorG : colorR;

        starSpr[0].spriteName = count1 >= count2 ? "star" : "star2";
        starSpr[1].spriteName = count3 >= count4 ? "star" : "star2";
        starSpr[2].spriteName = count5 >= count6 ? "star" : "star2";

        // Levels other than type 2 show the remaining distance, and type 2 shows the hits that
        // remain. Example: a health percent of 0.45 gives 45, and with damage 10 that is 45/10
        // rounded up, or 5 hits.
        if (lvl.type != 2)
        {
            distLabel.text = "距离终点还有" + (lvl.distance - RunningRecorder.S.GetDisplayDist()) + "米";
        }
        else
        {
            int dist = (int)(BloodUI.S.GetPercent() * 100f);
            int damage = LevelManager.S.dic[GameApp.levelId].damage;
            int step = (dist % damage == 0) ? (dist / damage) : (dist / damage + 1);

            distLabel.text = "在打" + step + "下，BOSS就挂了！";
        }

        slider.sliderValue = 1f;
        // The countdown tween follows scaled time, so it halts while time is stopped; when it ends
        // it calls OnDiscovery.
        UITweener tween = TweenSlider.Begin(slider, 5f, 0f);
        tween.ignoreTimeScale = false;
        tween.onFinished = (UITweener u) => {
            OnDiscovery();
        };
    }

    /// <summary>
    /// Payment callback, which resumes time for every result. Result 0 restores the run and raises
    /// rvyCnt so the next revive costs more; in space mode it re-enables gravity, otherwise it sets
    /// the character to FadeIN. Results 1 and 2 restart the countdown.
    /// </summary>
    void OnPayCall(int para, object pa)
    {
        GameApp.Resume();
        GameApp.ResumeTime();
        if (para == 0)
        {
            GamePlay.StartScroll();
            PanelManager.S.Remove(PanelID.GAME_RECOVERY);
            GameMainFSM mainFsm = GlobalObjects.GameMain;
            mainFsm.Recovery();
            MusicPlayer.enable_play = true;
            PlayUIManager.S.ResetSwitchGauges();
            // The log receives the current diamond balance plus the amount just charged, and the
            // charge itself.
            PLog.Write(LogType.OTHER, PLog.AllAlive(UserData.Instance.baseData.sumDiamondNum+price* rvyCnt , price* rvyCnt));
            rvyCnt++;

            PlayCharacterFSM py = GlobalObjects.GameMain.playFSM;
            if (py != null)
            {
                if (GamePlay.space_mode)
                {
                    py.SetUseGravity(true);
                    GamePlay.SetGlobalGravity(GamePlay.skin.GetGravityPreset());
                }
                else
                {
                    py.state = PlayCharacterFSM.PlayState.FadeIN;
                }
            }
        }
        else if (para == 1)
        {
            ResetSlider();
        }
        else if (para == 2)
        {
            ResetSlider();
        }
    }

    void ResetSlider()
    {
        slider.sliderValue = 1f;
        UITweener tween = TweenSlider.Begin(slider, 5f, 0f);
        tween.ignoreTimeScale = false;
        tween.onFinished = (UITweener u) => {
            OnDiscovery();
        };
    }

    /// <summary>
    /// Time and scrolling stay stopped while the payment runs; OnPayCall restarts them.
    /// </summary>
    void OnRecovery()
    {
        GameApp.StopTime();
        GamePlay.StopScroll();
        GlobalFunctions.PayDiamond(rvyCnt * price, OnPayCall, null);
    }

    /// <summary>
    /// A countdown that ends while a payment is in progress is ignored, which leaves the outcome to
    /// OnPayCall.
    /// </summary>
    void OnDiscovery()
    {
        Debug.Log("pay utils ispaying " + PayUtils.Instance.isPaying);
        if (PayUtils.Instance.isPaying)
        {
            return;
        }
        GameApp.ResumeTime();
        PanelManager.S.Remove(PanelID.GAME_RECOVERY);
        GlobalObjects.GameMain.GetComponent<Quest>().QuestMisson(0f, false);
    }

}
