/*
 * Drives the in-game pause panel. Update shows it while GameApp reports paused and hides it
 * otherwise. Show picks an endless layout or a level layout, whose three quest lines Refresh fills
 * from mission progress. OnPauseClick toggles: pausing stops gameplay and time, while resuming
 * clears the pause at once but restores time and scrolling only after a countdown animation. The
 * menu buttons set a main-menu state and load the main-menu scene.
 */
using UnityEngine;

public class PauseMenu : IgnoreTimeScale
{
    Vector3 init_pos;
    [SerializeField]
    GameObject btnContinue;
    [SerializeField]
    GameObject btnGoMainMenu;
    [SerializeField]
    GameObject btnGoReady;

	[SerializeField]
	GameObject btnContinue2;
	[SerializeField]
	GameObject btnGoMainMenu2;
	[SerializeField]
	GameObject btnGoReady2;

    /// <summary>
    /// descLabel, questBgs2 and starSpr are indexed together by quest slot 0 to 2, so each needs at
    /// least three entries.
    /// </summary>
    [SerializeField] UILabel[] descLabel;
	[SerializeField] UISprite[] questBgs2;
	[SerializeField] UISprite[] starSpr;

    [SerializeField] GameObject endlessObj;
    [SerializeField] GameObject levelObj;
    [SerializeField] GameObject offsetObj;
    [SerializeField] public UISpriteAnimation timerAni;

    /// <summary>
    /// Label colors: col for finished quests, col2 for unfinished ones.
    /// </summary>
    Color col = new Color( 0.4f, 0f, 0f );
    Color col2 = new Color( 0.15f, 0.48f, 0.65f );

    GUI_Controller gui_ctrl;
    BaseData bd;

    // Use this for initialization
    void Start()
    {
        bd = UserData.Instance.baseData;
        init_pos = transform.localPosition;
        gui_ctrl = GlobalObjects.GameManager.GetComponent<GUI_Controller>();

        UIEventListener.Get( btnContinue.gameObject ).onClick += ( GameObject go ) =>
        {
            // Pause runs before OnPauseClick, which checks GameApp.isPaused to choose between
            // resuming and pausing.
            GameApp.Pause();
            OnPauseClick();
        };

        // From the gold entrance, both exit buttons lead to the map; otherwise they go to the
        // endless item screen or the endless ready screen.
        UIEventListener.Get(btnGoMainMenu.gameObject).onClick += (GameObject go) =>
        {
			if (GlobalFunctions.isGoldEntrance) {
				GameState.S.mainmuenuState = MainMenuState.MAP_READY;
				GameApp.LoadScene_MainMenu ();
            }
            else
            {
                GameState.S.mainmuenuState = MainMenuState.READY_ENDLESS_ITEMS;
                GameApp.LoadScene_MainMenu();
			}
        };

        UIEventListener.Get(btnGoReady.gameObject).onClick += (GameObject go) =>
        {
			if (GlobalFunctions.isGoldEntrance) {
				GameState.S.mainmuenuState = MainMenuState.MAP_READY;
				GameApp.LoadScene_MainMenu ();
			}
			else {
				GameState.S.mainmuenuState = MainMenuState.READY_ENDLESS;
				GameApp.LoadScene_MainMenu ();
			}
        };




		UIEventListener.Get( btnContinue2.gameObject ).onClick += ( GameObject go ) =>
		{
			GameApp.Pause();
			OnPauseClick();
		};

		UIEventListener.Get( btnGoMainMenu2.gameObject ).onClick += ( GameObject go ) =>
		{
			GameState.S.mainmuenuState = MainMenuState.MAP_READY;
			GameApp.LoadScene_MainMenu();
		};

		UIEventListener.Get( btnGoReady2.gameObject ).onClick += ( GameObject go ) =>
		{
			GameState.S.mainmuenuState = MainMenuState.READY_LEVEL;
			GameApp.LoadScene_MainMenu();
		};
    }

    public void OnPauseClick()
    {
        UserData ud = UserData.Instance;
        // Ignored until both tutorial counters reach 1, while the countdown plays, or while the
        // action banner panel is active.
        if (ud.baseData.tutorialProgress < 1 || ud.baseData.uiTutorialProgress < 1 || gui_ctrl.isPlayAni 
            || PanelManager.S.ContainActive( PanelID.GAME_ACTION ) )
            return;
        if (GameApp.isPaused())
        {
            Hide();
            // isPlayAni blocks further clicks until the playComeEnd callback clears it.
            gui_ctrl.isPlayAni = true;
            timerAni.enabled = true;
            timerAni.GetComponent<UISprite>().enabled = true;
            timerAni.gameObject.SetActive(true);
            timerAni.PlaySingle();
            // Resume clears the pause right away, so Update hides the menu, but time and scrolling
            // stay stopped until the countdown ends.
            GameApp.Resume();
            timerAni.playComeEnd = () =>
            {
                gui_ctrl.isPlayAni = false;
                timerAni.GetComponent<UISprite>().enabled = false;
                timerAni.enabled = false;
                timerAni.gameObject.SetActive(false);
                GamePlay.StartScroll();
                GameApp.ResumeTime();
                GlobalObjects.GameMain.playFSM.pushed_jump = false;
            };
        }
        else
        {
            GamePlay.Stop();
            GameApp.StopTime();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // After game over the panel is left as it is.
        if (GamePlay.isGameOver())
            return;
        if (GameApp.isPaused())
        {
            Show();
        }
        else if ( !GameApp.isPaused())
        {
            Hide();
        }

    }

    public void Refresh()
    {
        if (GameApp.levelId <= 0)
            return;
        LevelModel md = LevelManager.S.dic[GameApp.levelId];
        string desc1 = md.sim1;
        string desc2 = md.sim2;
        string desc3 = md.sim3;

        Quest quest = GlobalObjects.GameMain.GetComponent<Quest>();
        int currProgress, maxProgress;
        quest.GetMissionPrograss( md.mis1, out currProgress, out maxProgress );

		int currProgress2, maxProgress2;
		quest.GetMissionPrograss( md.mis2, out currProgress2, out maxProgress2 );

		int currProgress3, maxProgress3;
		quest.GetMissionPrograss( md.mis3, out currProgress3, out maxProgress3 );

        // Shown progress is capped at the maximum, so 7 of 5 reads 5/5; completion uses the raw
        // values.
        desc1 += " " + Mathf.Min(currProgress, maxProgress) + "/" + maxProgress;
        desc2 += " " + Mathf.Min(currProgress2, maxProgress2) + "/" + maxProgress2;
        desc3 += " " + Mathf.Min(currProgress3, maxProgress3) + "/" + maxProgress3;

        descLabel[0].text = desc1;
        descLabel[1].text = desc2;
        descLabel[2].text = desc3;

		SetQuestUI( 0, currProgress >= maxProgress);
		SetQuestUI( 1, currProgress2 >= maxProgress2);
		SetQuestUI( 2, currProgress3 >= maxProgress3);
    }
    void SetQuestUI(int i, bool finish)
	{
		descLabel [i].color = finish ? col : col2;
		starSpr [i].spriteName = finish ? "star" : "star2";
		questBgs2 [i].spriteName = finish ? "kuang3" : "kuang4";

	}
    public void Show()
    {
        if (!offsetObj.active)
            offsetObj.SetActive(true);
        // Show runs every frame while paused, so quest progress is read again each frame.
        if (GameApp.gameMode == GameMode.LevelModel
            && !GlobalFunctions.isGoldEntrance)
        {
            Refresh();
        }

        // The gold entrance always uses the endless layout, even in level mode.
        endlessObj.SetActive( GameApp.gameMode == GameMode.EndlessMode || GlobalFunctions.isGoldEntrance );
		levelObj.SetActive( GameApp.gameMode == GameMode.LevelModel && !GlobalFunctions.isGoldEntrance);
	}

    public void Hide()
    {
        if (offsetObj.active)
            offsetObj.gameObject.SetActive(false);
        
    }



}
