/*
 * Drives one reserve-character button: a radial gauge that fills over time and, when tapped, swaps
 * the active character with the one this slot holds. gaugeType picks the slot. NEXT reads the
 * second deck entry and GamePlayer.switch_gauge1, while NEXT2 reads the third entry and
 * switch_gauge2. Update ticks that shared counter toward cdTime, which the playerChar setter
 * derives from the slot character's level, and a tap before the gauge is full spends one item 513.
 * When the slot's character is down, ShowAlive freezes the gauge and a tap opens the recovery
 * panel instead. The onCharSwitch subscription keeps the slot in step with switches made
 * elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchGauge : MonoBehaviour
{
    public enum GaugeType
    {
        NEXT,
        NEXT2,
    }

    /// <summary>
    /// Time gathered since the last gauge tick. It is reset to 0 on each tick, so any excess over
    /// update_time is dropped.
    /// </summary>
    private float timeDelta;
    [SerializeField]
    private UISprite sp;
    [SerializeField]
    private UISprite graySpr;
    [SerializeField]
    private UISprite bang;
    private GamePlayer player;
    [SerializeField]private GaugeType gaugeType;

    /// <summary>
    /// Item 513 ownership as last seen by Init or CostCDItem. RefreshBang reads it without checking
    /// the inventory again.
    /// </summary>
    private bool hasCDItem;

    /// <summary>
    /// One tick every 1/15 second adds 1 to the gauge, so it gains 15 per second. A cdTime of 100
    /// fills in about 6.7 seconds, and the fallback of 5 in about a third of a second.
    /// </summary>
    private float update_time = 0.06666667f;

    [HideInInspector]
    private float cdTime = 100.0f;

    public PlayerCharacter _playerChar = PlayerCharacter.CHR_DEFAULT;
    public PlayerCharacter playerChar{
        get{
            return _playerChar;
        }
        // Every assignment swaps both icons and recomputes cdTime, so slot changes go through this
        // setter rather than through _playerChar.
        set{
            _playerChar = value;
            CharacterModel charInfo = GlobalFunctions.GetCharInfo(value);
            sp.spriteName = charInfo.icon + "_1";
            graySpr.spriteName = charInfo.grayIcon + "_1";

            //■cd短縮  キャラ召喚までのゲージが溜まるのにかかる時間を短縮していきます。
            float time = 5.0f;
            // A character the user has no record of keeps the 5.0 fallback. Otherwise the cdtime
            // of its level's entry is used.
            if (UserData.Instance.FindCharacter(playerChar) != null)
            {
                time = AddcharacterManager.S.dic[UserData.Instance.FindCharacter(playerChar).characterLevel].cdtime;
            }
            cdTime = time;
        }
    }

	// Use this for initialization
	void Start ()
    {
        timeDelta = 0f;
        player = GlobalObjects.GamePlayer;
        player.switch_gauge = 0;
        player.switch_gauge2 = 0;
        Init();

        GlobalObjects.GameMain.onCharSwitch += CheckLive;
	}

    [ContextMenu("TEST")]
    void test()
    {
        CharacterModel charInfo = GlobalFunctions.GetCharInfo(playerChar);
        Debug.LogError("chr: " + playerChar + " icon: " + charInfo.icon);
    }

    /// <summary>
    /// Acts only when the switched character is the one in this slot. The slot then takes the
    /// character GameMain now reports as current, and is greyed out if the switch came from a death
    /// or shown alive otherwise.
    /// </summary>
    private void CheckLive(PlayerCharacter chr, bool by_dead)
    {
        if (by_dead)
        {
            if (chr == playerChar)
            {
                playerChar = GlobalObjects.GameMain.playerChar;
                ShowAlive(false);
            }
        }
        else
        {
            if (chr == playerChar)
            {
                playerChar = GlobalObjects.GameMain.playerChar;
                ShowAlive(true);
            }
        }
    }

    public void Init()
    {
        List<PlayDeckData> playdeck = GlobalObjects.GameMain.play_deck.deck;

        if (gaugeType == GaugeType.NEXT)
        {
            LevelModel levelModel = LevelManager.S.dic[GameApp.levelId];
            if (playdeck.Count < 2)
            {
                // && binds tighter than ||, so with fewer than 2 deck entries the button hides in
                // endless mode, or in level mode when the level is 101, of type 4 or Difficult.
                if (GameApp.gameMode == GameMode.EndlessMode ||
                    (GameApp.levelId == 101 ||
                    levelModel.type == 4 ||
                    GameApp.levelMode == LevelMode.Difficult) &&
                    GameApp.gameMode == GameMode.LevelModel)
                {
                    gameObject.SetActive(false);
                }
            }
            ShowAlive(playdeck.Count >= 2);
            if (playdeck.Count >= 2)
                playerChar = playdeck[1].chr;

            //■キャラクター・キャラクター召喚：100,CD1  自動復帰機能ゲージ初期値設定
            if (GameApp.gameMode == GameMode.LevelModel ||
                UserData.Instance.baseData.tutorialProgress < 1 ||
                GlobalObjects.GameMain.boss_tutorial_mode)
            {
                // Level mode and both tutorials start this gauge full, so the first switch needs
                // no wait.
                GlobalObjects.GamePlayer.switch_gauge1 = AddcharacterManager.S.dic[UserData.Instance.FindCharacter(playerChar).characterLevel].cdtime;
            }
        }
        else
        {
            ShowAlive(playdeck.Count >= 3);
            if (playdeck.Count >= 3)
                playerChar = playdeck[2].chr;

            // The third slot stays active only in endless mode with at least three deck entries.
            if (GameApp.gameMode == GameMode.EndlessMode && playdeck.Count >= 3)
                gameObject.SetActive(true);
            else
                gameObject.SetActive(false);
        }
        hasCDItem = UserData.Instance.playerItems.ContainsKey(513);
        RefreshBang();
    }

    /// <summary>
    /// Returns false with no change if the slot already holds the active character. Otherwise it
    /// exchanges the deck entry first and then asks GameMain to switch. On success the slot takes
    /// the character that was active, so the button and the field trade places.
    /// </summary>
    private bool Switch()
    {
        PlayerCharacter currchr = GlobalObjects.GameMain.playerChar;
        if(currchr == playerChar)
        {
            // THIS SHOULD NOT HAPPEN, TAKE CARE
            Debug.LogError("switch equal main");
            return false;
        }
        GlobalObjects.GameMain.play_deck.Exchange(playerChar);
        if (GlobalObjects.GameMain.SwitchCharacter(playerChar, false))
        {
            playerChar = currchr;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Brings a downed slot back. It passes its character and 1 to play_deck.Push, restarts ticking
    /// with the colour icon and the gauge at 100, and switches the character in at once.
    /// </summary>
    public void OnRecovery()
    {
        GlobalObjects.GameMain.play_deck.Push(playerChar, 1);
        isUpdate = true;
        sp.spriteName = GlobalFunctions.GetCharInfo(playerChar).icon + "_1";
        if (gaugeType == GaugeType.NEXT)
            GlobalObjects.GamePlayer.switch_gauge1 = 100;
        else
            GlobalObjects.GamePlayer.switch_gauge2 = 100;
        Switch();
    }

    public void OnDiscovery()
    {
        GamePlay.StartScroll();
        GamePlay.Play();
    }

    //■キャラクター・キャラクター召喚
    //キャラクター召喚  チュートリアル中｢ｷｬﾗｸﾀｰ交代ﾎﾞﾀﾝ｣をタップ無効になっています。
    //ボスチュートリアル中もタップ無効になっています。
    private void OnClick()
    {
        // In the tutorial, the boss tutorial and the first-level checks, a tap counts only while
        // the tutorial waits on a step whose button is btnAction. That step is advanced and the
        // tap then goes through.
        if (UserData.Instance.baseData.tutorialProgress < 1 || GlobalObjects.GameMain.boss_tutorial_mode
            || GlobalFunctions.FirstToSndLevel() || GlobalFunctions.FirstToBossLevel())
        {
            if (!TutorialTexts.Instance.wait_enter || TutorialTexts.Instance.next == null)
                return;

            if (TutorialTexts.Instance.next.button == TutorialButtonType.btnAction)
                TutorialTexts.Instance.Continue();
            else
                return;
        }
        OnClickHander();
    }

    private void OnClickHander()
    {
        GameMainFSM gameMain = GlobalObjects.GameMain;
        if (gameMain.isActionMask() || gameMain.isFeverMode() || gameMain.playFSM.in_personal_action || gameMain.playFSM.state == PlayCharacterFSM.PlayState.WarpToSpace || gameMain.playFSM.state == PlayCharacterFSM.PlayState.FadeIN || GameApp.isPaused() || GamePlay.interupt_jump || GlobalObjects.GameManager.GetComponent<GUI_Controller>().isPlayAni)
            return;

        // A downed slot opens the recovery panel for its character, unless the team recovery panel
        // is already open.
        if (!isUpdate)
        {
            if (PanelManager.S.IsOpenPanel(PanelID.GAME_TEAMRECOVERY))
                return;
            GameObject obj = PanelManager.S.Load(PanelID.GAME_CHRRECOVERY, 1, false);
            GameChrRecoveryUI chrRecovery = obj.GetComponent<GameChrRecoveryUI>();
            if (chrRecovery != null)
                chrRecovery.Refresh(playerChar, this);
        }
        else
        {
            if (gaugeType == GaugeType.NEXT)
            {
                // A full gauge switches for free. A partial gauge needs an item, and without one
                // the tap does nothing. Either way, an accepted tap empties the gauge.
                if (GlobalObjects.GamePlayer.switch_gauge1 < cdTime)
                {//ゲージが満タンではない
                    if (!CostCDItem())
                    {////アイテムが足りない
                        return;
                    }
                }
                GlobalObjects.GamePlayer.switch_gauge1 = 0;
            }
            else
            {
                if (GlobalObjects.GamePlayer.switch_gauge2 < cdTime)
                {//ゲージが満タンではない
                    if (!CostCDItem())
                    {////アイテムが足りない
                        return;
                    }
                }
                GlobalObjects.GamePlayer.switch_gauge2 = 0;
            }

            if (!Switch())
                Debug.LogError("switch error!");
        }
        RefreshBang();
    }

    /// <summary>
    /// Spends one item 513 and returns true, or returns false if none is owned. hasCDItem stays
    /// true only if some remain: a count of 2 drops to 1 and keeps it true, while a count of 1
    /// removes the entry and clears it.
    /// </summary>
    private bool CostCDItem()
    {
        Dictionary<int, PlayerItem> playerItem = UserData.Instance.playerItems;
        if (playerItem.ContainsKey(513))
        {
            int cnt = playerItem[513].count;
            hasCDItem = (cnt>1);
            if (cnt > 1)
                playerItem[513].count--;
            else
                playerItem.Remove(513);
            UserData.Instance.RefreshItem();
            PlayUIManager.S.RefreshExchangeItems();
            return true;
        }
        hasCDItem = false;
        return false;
    }

    /// <summary>
    /// The marker shows only while the slot is alive, its gauge is below cdTime and hasCDItem is
    /// set.
    /// </summary>
    private void RefreshBang()
    {
        if (gaugeType == GaugeType.NEXT)
        {
            if (player.switch_gauge1 < cdTime)
                bang.enabled = hasCDItem;
            else
                bang.enabled = false;
        }
        else
        {
            if (player.switch_gauge2 < cdTime)
                bang.enabled = hasCDItem;
            else
                bang.enabled = false;
        }

        if (!isUpdate)
            bang.enabled = false;
    }

    /// <summary>
    /// True while the slot is alive, so Update ticks and taps switch. False after a death, so the
    /// gauge stays at 0 and taps open the recovery panel.
    /// </summary>
    private bool isUpdate = true;
    /// <summary>
    /// A downed slot zeroes its counter, shows the full grey _2 icon and hides the marker. An alive
    /// slot only gets the colour _1 icon back.
    /// </summary>
    private void ShowAlive(bool isShow)
    {
        isUpdate = isShow;
        if (!isShow)
        {
            if (gaugeType == GaugeType.NEXT)
                player.switch_gauge1 = 0;
            else
                player.switch_gauge2 = 0;
            sp.fillAmount = 1;
            sp.spriteName = GlobalFunctions.GetCharInfo(playerChar).grayIcon + "_2";
            bang.enabled = false;
        }
        else
        {
            sp.spriteName = GlobalFunctions.GetCharInfo(playerChar).icon + "_1";
        }
    }

    void Update()
    {
        if (!GameApp.isPaused() && !GamePlay.isGameOver() && isUpdate)
        {
            timeDelta += Time.deltaTime;
            if (timeDelta >= update_time)
            {
                timeDelta = 0;
                RefreshBang();

                if (gaugeType == GaugeType.NEXT)
                {
                    if (player.switch_gauge1 < cdTime)
                    {
                        player.switch_gauge1++;
                        // The clamp keeps the counter at cdTime, since steps of 1 would pass a
                        // fractional cdTime such as 5.5. Example: a cdTime of 100 with the counter
                        // at 40 gives a fill of 0.4.
                        if (player.switch_gauge1 > cdTime)
                        {
                            player.switch_gauge1 = cdTime;
                        }
                    }
                    sp.fillAmount = player.switch_gauge1 / cdTime;
                }
                else
                {
                    if (player.switch_gauge2 < cdTime)
                    {
                        player.switch_gauge2++;
                        if (player.switch_gauge2 > cdTime)
                        {
                            player.switch_gauge2 = cdTime;
                        }
                    }
                    sp.fillAmount = player.switch_gauge2 / cdTime;

                }
            }
        }
    }
}
