using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Run state shared by every scene (deck, mode, level, settings), the pause flag and time scale,
/// scene changes through the loading scene, and the daily rollover of the save.
/// </summary>
public static class GameApp
{
	private const string LOADING_SCENE = "Loading";
	private const string POPUP_SCENE = "Popup";
	/// <summary>
	/// The sign-in calendar has 7 days; day 7 is followed by day 1.
	/// </summary>
	private const int SIGN_DAYS = 7;

	public static List<PlayDeckData> player_deck = new List<PlayDeckData>();
	public static GameMode gameMode = GameMode.LevelModel;
	public static LevelMode levelMode = LevelMode.General;
	// The first level row, so screens that read the level table before any choice find one.
	public static int levelId = 101;
	public static int lastLevelId = 101;
	public static bool addStar;
	public static bool firToTerminal;
	public static int extScoreAdd;
	public static bool isTutor;
	public static bool isBase;
	public static bool comeSpaceTutor;

	// The settings are kept in PlayerPrefs, so each start reads back the player's last choice.
	public static bool enable_sound
	{
		get { return PlayerPrefs.GetString("enable_sound") != "0"; }
		set { PlayerPrefs.SetString("enable_sound", value ? "1" : "0"); }
	}
	public static bool enable_bgm
	{
		get { return PlayerPrefs.GetString("enable_bgm") != "0"; }
		set { PlayerPrefs.SetString("enable_bgm", value ? "1" : "0"); }
	}
	public static int targetFrame
	{
		get { return PlayerPrefs.GetString("targetFrame") == "30" ? 30 : 60; }
		set { PlayerPrefs.SetString("targetFrame", value.ToString()); }
	}

	// Filled by the SDK reply (NativeCallBack.sdkInfoRespond); empty until then, so the channel
	// lookup falls through to its default column.
	public static string payMode = string.Empty;
	public static string payChannel = string.Empty;

	public static bool popup_loaded;

	private static bool paused;

	public static bool isPaused()
	{
		return paused;
	}

	/// <summary>
	/// Only the flag: time keeps running until StopTime.
	/// </summary>
	public static void Pause()
	{
		paused = true;
	}

	public static void Resume()
	{
		paused = false;
	}

	public static void StopTime()
	{
		Time.timeScale = 0f;
	}

	public static void ResumeTime()
	{
		Time.timeScale = 1f;
	}

	public static void LoadScene_Opening()
	{
		LoadScene("Opening");
	}

	public static void LoadScene_MainMenu()
	{
		LoadScene("MainMenu");
	}

	public static void LoadScene_Main()
	{
		LoadScene("Main");
	}

	public static void LoadScene_MainSip()
	{
		LoadScene("MainSip");
	}

	/// <summary>
	/// Goes through the loading scene, whose Loading script loads next_load_scene after its
	/// minimum display time.
	/// </summary>
	private static void LoadScene(string scene)
	{
		Loading.next_load_scene = scene;
		Application.LoadLevel(LOADING_SCENE);
	}

	/// <summary>
	/// Adds the popup scene once; PopupManager clears popup_loaded when that scene goes away.
	/// </summary>
	public static void ShowPopup()
	{
		if (popup_loaded)
		{
			return;
		}
		popup_loaded = true;
		Application.LoadLevelAdditive(POPUP_SCENE);
	}

	public static void SwapChr(int a, int b)
	{
		PlayDeckData tmp = player_deck[a];
		player_deck[a] = player_deck[b];
		player_deck[b] = tmp;
	}

	/// <summary>
	/// Daily rollover, called at login with "yyyy-MM-dd HH:mm:ss". On the first login after the
	/// stored day, the sign-in day moves on, the day's sign-in, free entry, gold entries, VIP gift,
	/// world score and activity counters start over. The very first login ("0") stays on day 1.
	/// A clock set back keeps the stored (later) time, so it gives no extra day.
	/// </summary>
	public static void CheckRunTime(string now)
	{
		UserData ud = UserData.Instance;
		BaseData bd = ud.baseData;
		string last = bd.lastLoginTime;
		bool firstLogin = string.IsNullOrEmpty(last) || last == "0";
		if (!firstLogin && string.CompareOrdinal(now, last) <= 0)
		{
			return;
		}
		bd.lastLoginTime = now;
		if (!firstLogin && string.CompareOrdinal(DayOf(now), DayOf(last)) <= 0)
		{
			ud.RefreshBase();
			return;
		}

		if (!firstLogin)
		{
			bd.loginDay = bd.loginDay % SIGN_DAYS + 1;
		}
		bd.hasSigned = 0;
		bd.freeDayEntrance = 1;
		bd.todayWorldScore = -1;
		ud.exData.goldEntrance = new ExterData().goldEntrance;
		ud.exData1.hasGetVipRwd = false;
		// Clears the activity counters and points, re-locks characters lent for the day, and saves
		// every block (including the changes above).
		bd.ResetActivePara();
	}

	private static string DayOf(string time)
	{
		return time.Length > 10 ? time.Substring(0, 10) : time;
	}
}
