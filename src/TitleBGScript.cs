/*
 * Runs the title screen. A chain of logos fades in turn, then a loading label and spinner appear
 * and a login coroutine starts. After the connection check, LoadNext waits for the asset download,
 * picks the opening scene or the main menu based on tutorial progress, and resets several
 * first-time flags in the save data. ShowLogo objects reach TitleBGScript by searching up their
 * parents.
 */
using UnityEngine;
using System.Collections;

public class ShowLogo : MonoBehaviour {
	[SerializeField]
	private TweenColor tc;
	[SerializeField]
	private ShowLogo next;
	[SerializeField]
	private bool isFirst;


	void Awake() {
		this.renderer.enabled = false;
		// Each logo's Awake already calls ShowShin, so the status label and the login start before
		// any fade ends.
		NGUITools.FindInParents<TitleBGScript>(this.gameObject).ShowShin();
	}
	
	public void Show() {
		tc.Play(true);
		// When the fade ends, this logo hides and the next one activates and fades in. The last
		// logo calls ShowShin instead.
		tc.onFinished = (UITweener ui) => {
			this.renderer.enabled = false;
			if (next != null) {
				next.gameObject.SetActive(true);
				next.Show();
			} else {
				NGUITools.FindInParents<TitleBGScript>(this.gameObject).ShowShin();
			}
			return;
		};

	}
}

public class TitleBGScript : MonoBehaviour {
	[SerializeField]
	private SDKChannel sdk_chanel = SDKChannel.BAIDU13744;
    [SerializeField]
    private UISprite sp_shin, sp_rotate;
    [SerializeField]
	private UILabel lab_state;
	private bool check_v, load;
	private int cnt = 1;

	// Use this for initialization
	void Start () {
        Application.targetFrameRate = GameApp.targetFrame;
        GamePlay.TITLE_STARTED = true;
        UserData userdata = UserData.Instance;
	}

	string point {
		get {
			// Cycles every 24 frames: frames 0-7 give one dot, 8-15 give two and 16-23 give three.
			// Frame 50 gives 50 % 24 = 2, so one dot.
			cnt = Time.frameCount % 24;
			if (cnt < 8) {
				return ".";
			} else if (cnt < 16) {
				return "..";
			} else {
				return "...";
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (lab_state.enabled) {
			lab_state.text = AssetsManager.S.state + point;
		}
	}

    public void ShowShin()
	{
        lab_state.enabled = true;
        sp_rotate.gameObject.SetActive(true);
        sp_shin.gameObject.SetActive(true);

		StartCoroutine(Login_GameServer());
	}

    private IEnumerator Login_GameServer()
    {
        GlobalFunctions.Log("step1 login");
        yield return new WaitForEndOfFrame();
        GlobalFunctions.Log("step2 yield login");

		// The online and offline paths both continue to LoadNext. The offline path resets the
		// active parameters first.
		if (GameServer.checkConnection())
		{
			GlobalFunctions.Log("step6 check end" + UserData.Instance.baseData.isRegister);
			if (LoginUtils.Instance.IsGoRegister())
			{
				LoginUtils.Instance.OnGoRegister();
			}

            StartCoroutine(LoadNext());
        }
        else
        {
			Debug.LogError("............offline..................");
			UserData.Instance.baseData.ResetActivePara();
            StartCoroutine(LoadNext());
        }
    }

	private IEnumerator LoadNext() {
		Debug.Log("load next");
		// Polls every 0.1 seconds and updates the label until the download finishes.
		while (!AssetsManager.S.download) {
			lab_state.text = AssetsManager.S.state + point;
			yield return new WaitForSeconds(0.1f);
		}
		
		// Only the first coroutine past the wait goes on, because ShowShin can be called more than
		// once and each call starts a login.
		if (load) {
			yield break;
		}
		load = true;
		SdkUtils.Instance.ShinSetTDGAAccount();
		GameApp.CheckRunTime(GlobalFunctions.GetFormatTime());
		PLog.Write(LogType.OTHER, PLog.OnLoginGame());
		
		yield return new WaitForEndOfFrame();
		
		UserData userdata = UserData.Instance;
		// A player before the first tutorial step gets a two-character default deck if the deck is
		// empty. They see the opening scene only on first login, and that flag is cleared and
		// saved before the scene loads.
		if(userdata.baseData.tutorialProgress < 1)
        {
            GameApp.isTutor = true;
			if (GameApp.player_deck == null || GameApp.player_deck.Count <= 0)
			{
				GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
				GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_Nene));
			}
			if (userdata.baseData.firstLogin == 1)
			{
				userdata.baseData.firstLogin = 0;
				userdata.RefreshBase();
				GameApp.LoadScene_Opening();
			}
			else
			{
            	GameApp.LoadScene_MainMenu();
			}
        } else
        {
			if (userdata.baseData.uiTutorialProgress < 1)
			{
				GameApp.isTutor = true;
			}
			GameApp.LoadScene_MainMenu();
        }

		PayUtils.Instance.sdkInfoReq();


		//! 切换限时物品类型
		if (userdata.exData1.limitPayType == 1)
		{
			userdata.exData1.limitPayType = 2;
		}
		else
		{
			userdata.exData1.limitPayType = 1;
		}

		// These first-time flags are set back to true here and saved together with RefreshBase.
		userdata.exData1.isEndlessStartFirst = true;
		userdata.exData1.isLevelStartFirst = true;
		userdata.exData1.isLvupFirst = true;
		userdata.exData1.isChrSelectFirst_level = true;
		userdata.exData1.isChrSelectFirst_endless = true;
		userdata.exData1.isChrSelectFirst_endless2 = true;
		userdata.RefreshBase();
	}
}
