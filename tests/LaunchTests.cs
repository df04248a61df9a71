// Title login and routing, asset list, daily rollover and sign-in, energy, settings, analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	/// <summary>
	/// Every scene name passed to the SceneLoader hook set in StartTitle, in load order; the title
	/// scene itself is built directly and never appears here.
	/// </summary>
	readonly List<string> scenes = new List<string>();

	// ---- title, login, routing

	[Fact]
	public void TheTitleRegistersAFirstPlayerAndOpensTheOpeningThenLaterTheMainMenu()
	{
		// The server must run before the title starts so that the registration request reaches it;
		// the test asserts exactly one user with the device-based id.
		StartServer();
		StartTitle();
		RunUntil(() => scenes.Contains("Opening"));

		Assert.Equal(new[] { "Loading", "Opening" }, scenes);
		StandInServer.User user = Assert.Single(server.Store.Users);
		Assert.Equal("mac_" + GlobalFunctions.GetIdentifier(), user.DevId);
		// Relaunch quits and reloads the save, so the assertions read what was stored rather than
		// what is still in memory.
		UserData ud = Relaunch();
		Assert.Equal(user.Id, ud.baseData.userId);
		Assert.True(ud.baseData.isRegister);
		Assert.Equal(0, ud.baseData.firstLogin);
		Assert.Equal(2, ud.exData1.limitPayType);

		// Cleared and saved here; the assertion at the end expects the second title start to have
		// set it true again.
		ud.exData1.isEndlessStartFirst = false;
		ud.RefreshBase();
		scenes.Clear();
		StartTitle();
		RunUntil(() => scenes.Contains("MainMenu"));

		Assert.Equal(new[] { "Loading", "MainMenu" }, scenes);
		// The second start skips the opening: the scene list and Loading's next scene both show
		// MainMenu, and no second user is registered.
		Assert.Equal("MainMenu", Loading.next_load_scene);
		Assert.Single(server.Store.Users);
		Assert.Equal(user.Id, GameServer.Instance.UserID);
		ud = Relaunch();
		Assert.Equal(1, ud.exData1.limitPayType);
		Assert.True(ud.exData1.isEndlessStartFirst);
	}

	/// <summary>
	/// With reachable true no server is started, so the proxy set in the GameTest constructor sends
	/// the request to a port that refuses it.
	/// </summary>
	[Theory]
	[InlineData(false)]	// no network: the activity counters are reset
	[InlineData(true)]	// network, but no server answers the registration
	public void OfflineThePlayerKeepsTheDeviceIdAndStillGetsIn(bool reachable)
	{
		UserData ud = Launch();
		ud.baseData.lastLoginTime = GlobalFunctions.GetFormatTime();	// today's rollover is done
		ud.baseData.costActivePoint = 5;
		ud.RefreshBase();
		if (!reachable)
		{
			Application.internetReachability = NetworkReachability.NotReachable;
		}
		StartTitle();
		RunUntil(() => scenes.Contains("Opening"));

		Assert.Equal(new[] { "Loading", "Opening" }, scenes);
		ud = Relaunch();
		Assert.Equal("mac_" + GlobalFunctions.GetIdentifier(), ud.baseData.userId);
		Assert.False(ud.baseData.isRegister);
		// The counter set to 5 above survives only in the reachable case; with no network it is
		// expected back at 0.
		Assert.Equal(reachable ? 5 : 0, ud.baseData.costActivePoint);
	}

	// ---- asset list

	[Fact]
	public void TheAssetListComesFromTheCdnAndItsNoticeBundlesGiveTheNoticeImages()
	{
		// The CDN serves its own list (here not the project's), with a map, a notice and a pet.
		Directory.CreateDirectory(Path.Combine(dir, "Text"));
		// A header row, a type row and a title row come before the data; the three entries have
		// ids 1, 2 and 1050 and types 0, 2 and 1050.
		File.WriteAllText(Path.Combine(dir, "Text", "assets.txt"),
			"id,path,version,type\nint,string,int,int\nremote assets\n1,map/map1,3,0\n2,notice/notice1,1,2\n1050,pet/pet50,1,1050\n");
		server = new StandInServer.Server(null, dir);
		// Set by hand because StartServer builds a server without the folder that holds this list.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Start());
		UserData ud = Launch();
		ud.baseData.uiTutorialProgress = 1;
		ud.RefreshBase();

		ud = Relaunch();
		// Waits at most 900 frames for the notice images; the assertions below report any timeout.
		RunUntil(() => AssetsManager.S.noticeWall.Length > 0);

		Assert.True(AssetsManager.S.download);
		Assert.Equal(new[] { 1, 2, 1050 }, AssetsManager.S.dic.Keys);
		Assert.Equal("notice/notice1", AssetsManager.S[AssetsManager.S.SearchType(2)].path);
		Assert.Equal(new[] { 1050 }, AssetsManager.S.SearchTypes(1050));
		// Expected to equal the version of the map row, 3.
		Assert.Equal(3, UserData.Instance.exData2.minMapver);
		Assert.Equal("notice1", Assert.Single(AssetsManager.S.noticeWall).name);
		Assert.Equal(string.Empty, AssetsManager.S.map);
	}

	[Fact]
	public void WithoutTheCdnTheListFallsBackToTheResources()
	{
		UserData ud = Launch();
		ud.baseData.uiTutorialProgress = 1;
		ud.RefreshBase();

		Relaunch();
		RunUntil(() => AssetsManager.S.download);

		Assert.True(AssetsManager.S.download);
		Assert.Equal("chr/CHR_Himawari", AssetsManager.S[AssetsManager.S.SearchType(1)].path);
	}

	// ---- daily rollover and sign-in

	[Fact]
	public void ANewDayReopensTheSignInWhichGrantsTheDaysRewardOnce()
	{
		UserData ud = Launch();
		ud.baseData.tutorialProgress = 1;
		ud.baseData.uiTutorialProgress = 1;
		ud.baseData.loginDay = 1;
		ud.baseData.hasSigned = 1;
		// Yesterday's login makes this launch a new day, which reopens the sign-in with hasSigned
		// still 1 from before.
		ud.baseData.lastLoginTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
		ud.RefreshBase();
		int coins = ud.baseData.coinNum;
		StartServer();	// the notices follow the sign-in
		StartTitle();
		RunUntil(() => PanelManager.S != null && PanelManager.S.GetPanel(PanelID.PANEL_SIGN) != null);
		Tap(PanelManager.S.GetPanel(PanelID.PANEL_SIGN).transform.FindChild("inBtn").gameObject);

		ud = Relaunch();
		// One tap moves day 1 to day 2 and adds 800 coins.
		Assert.Equal(2, ud.baseData.loginDay);
		Assert.Equal(1, ud.baseData.hasSigned);
		Assert.Equal(coins + 800, ud.baseData.coinNum);
		// A second title start, offline, must neither reopen the sign-in nor pay again.
		Application.internetReachability = NetworkReachability.NotReachable;
		StartTitle();
		RunUntil(() => PanelManager.S != null);
		Engine.Run(1);
		Assert.Null(PanelManager.S.GetPanel(PanelID.PANEL_SIGN));
		Assert.Equal(coins + 800, UserData.Instance.baseData.coinNum);
	}

	// Online, before the download has given the notice images: the notices that follow the
	// sign-in have none.
	[Theory]
	[InlineData(4, 0, 20, 0, 0)]
	[InlineData(5, 0, 0, 510, 0)]
	[InlineData(7, 0, 0, 0, 4)]
	public void TheSignInRewardFollowsTheDay(int day, int coins, int diamonds, int item, int pets)
	{
		// The cases map a login day to its reward: day 4 gives 20 diamonds, day 5 one item 510,
		// day 7 four pets of id 50.
		UserData ud = Launch();
		ud.baseData.loginDay = day;
		ud.baseData.uiTutorialProgress = 1;
		ud.RefreshBase();
		int coin0 = ud.baseData.coinNum, diamond0 = ud.baseData.sumDiamondNum;
		int item0 = ud.playerItems.ContainsKey(item) ? ud.playerItems[item].count : 0;
		// The main menu is built directly, without the title, so the sign-in panel shows after one
		// frame.
		MainMenu();
		Engine.Frame();
		string log = Logged(() => Tap(PanelManager.S.GetPanel(PanelID.PANEL_SIGN).transform.FindChild("inBtn").gameObject));

		// An exception logged to the console while the tap runs counts as a failure even though
		// nothing is thrown here.
		Assert.DoesNotContain("[Exception]", log);
		Assert.NotNull(PanelManager.S.GetPanel(PanelID.PANEL_NOTICEUI));
		ud = Relaunch();
		Assert.Equal(1, ud.baseData.hasSigned);
		Assert.Equal(coin0 + coins, ud.baseData.coinNum);
		Assert.Equal(diamond0 + diamonds, ud.baseData.sumDiamondNum);
		if (item != 0)
		{
			Assert.Equal(item0 + 1, ud.playerItems[item].count);
		}
		if (pets != 0)
		{
			Assert.Equal(pets, ud.petItems[50].count);
		}
	}

	[Theory]
	[InlineData(-1, 7, 1, 0)]	// the next day after day 7 is day 1
	[InlineData(0, 3, 3, 1)]	// later the same day: nothing changes
	[InlineData(1, 3, 3, 1)]	// a clock set back: nothing changes
	public void TheRolloverMovesTheCalendarOnlyOnANewDay(int lastDays, int day, int nextDay, int signed)
	{
		UserData ud = Launch();
		ud.baseData.loginDay = day;
		ud.baseData.hasSigned = 1;
		ud.baseData.lastLoginTime = DateTime.Now.Date.AddDays(lastDays).ToString("yyyy-MM-dd HH:mm:ss");
		ud.RefreshBase();

		// Checked at noon today: a last login at yesterday's midnight is a new day, so day 7 wraps
		// to 1 and hasSigned drops to 0; a login at today's or tomorrow's midnight leaves both as
		// they were.
		GameApp.CheckRunTime(DateTime.Now.Date.AddHours(12).ToString("yyyy-MM-dd HH:mm:ss"));

		ud = Relaunch();
		Assert.Equal(nextDay, ud.baseData.loginDay);
		Assert.Equal(signed, ud.baseData.hasSigned);
	}

	// ---- energy

	[Theory]
	[InlineData(false)]	// the app is paused and resumed
	[InlineData(true)]	// the app is quit and started again
	public void EnergyRefillsWhileAwayAndTheCountdownCarriesOver(bool quit)
	{
		UserData ud = Launch();
		ud.baseData.crayonNum = 2;
		ud.RefreshBase();
		Engine.Frame();
		ShowFPS.leftTime = 100;
		Notification notification = ud.GetComponent<Notification>();

		string log = Logged(() => Call(notification, quit ? "OnApplicationQuit" : "OnApplicationPause", quit ? new object[0] : new object[] { true }));
		Assert.Contains("NotificationMainActivity.noti(蜡笔小新大冒险, 小新活力十足，继续开始冒险吧, 900, 1)", log);
		BaseData bd = UserData.Instance.baseData;
		// Moving the quit time back stands in for 500 s away: with 100 s left and a 300 s refill,
		// 100 s give the third crayon, 300 more the fourth, and the last 100 s leave about 200 s,
		// which the assertions below expect.
		bd.lastQuitTime = (int.Parse(bd.lastQuitTime) - 500).ToString();	// 500 s away
		UserData.Instance.RefreshBase();
		if (quit)
		{
			// The quit was already played by the call above, so only the PlayerPrefs are saved.
			Relaunch(false);
		}
		else
		{
			Call(notification, "OnApplicationPause", false);
		}

		Assert.Equal(4, UserData.Instance.baseData.crayonNum);
		Assert.InRange(ShowFPS.leftTime, 197, 200);
		ud = Relaunch();	// counted once: a new start without leaving gives nothing more
		Assert.Equal(4, ud.baseData.crayonNum);
	}

	[Fact]
	public void EnergyRefillsInPlayUpToFive()
	{
		UserData ud = Launch();
		ud.baseData.crayonNum = 4;
		ud.RefreshBase();
		ShowFPS.leftTime = 2;

		// Two seconds left refill the fifth crayon and restart the countdown near 300 s; a second
		// run at five adds nothing, which is the cap.
		Engine.Run(3);
		Assert.Equal(5, UserData.Instance.baseData.crayonNum);
		Assert.InRange(ShowFPS.leftTime, 298, 300);
		ShowFPS.leftTime = 2;
		Engine.Run(3);
		Assert.Equal(5, UserData.Instance.baseData.crayonNum);
		Call(ud.GetComponent<Notification>(), "OnApplicationQuit");
		Assert.Equal(5, Relaunch().baseData.crayonNum);
	}

	[Fact]
	public void ARunNeedsEnergy()
	{
		UserData ud = Launch();
		MainMenu();
		Assert.True(GlobalFunctions.CheckCrayEnough());
		Assert.Null(PanelManager.S.GetPanel(PanelID.POPUP_STORE_POWER));

		// Changed in memory only, without RefreshBase; the check reads it at once and opens the
		// energy store popup.
		UserData.Instance.baseData.crayonNum = 0;
		Assert.False(GlobalFunctions.CheckCrayEnough());
		Assert.NotNull(PanelManager.S.GetPanel(PanelID.POPUP_STORE_POWER));
	}

	// ---- settings

	[Fact]
	public void SettingsToggleMusicSoundAndSmoothnessAndShowTheSavedId()
	{
		UserData ud = Launch();
		ud.baseData.userId = "10007";
		ud.RefreshBase();
		GameObject button = MainMenu().transform.FindChild("Camera/Top/Btn_Setting").gameObject;

		Tap(button);
		Engine.Frame();
		GameObject panel = PanelManager.S.GetPanel(PanelID.PANEL_SETTING);
		// The label shows the saved user id with an "ID:" prefix.
		Assert.Equal("ID:10007", ((UILabel)Get(panel.GetComponent<SettingDlg>(), "useridLabel")).text);
		panel.SendMessage("ToggleBGM");
		panel.SendMessage("ToggleSound");
		panel.SendMessage("ToggleSmooth");

		Assert.False(GameApp.enable_bgm);
		Assert.False(GameApp.enable_sound);
		Assert.Equal(30, GameApp.targetFrame);
		Assert.Equal(30, Application.targetFrameRate);
		// Toggles flip: music goes back on and smoothness back to 60 frames, then the third smooth
		// toggle below leaves 30 again, while sound stays off.
		panel.SendMessage("ToggleBGM");
		panel.SendMessage("ToggleSmooth");
		Assert.True(GameApp.enable_bgm);
		Assert.Equal(60, Application.targetFrameRate);
		panel.SendMessage("ToggleSmooth");
		// The close button's tap reaches both its handlers.
		string log = Logged(() => panel.transform.FindChild("Btn_Setting_Close").gameObject.SendMessage("OnClick"));
		Assert.DoesNotContain("[Exception]", log);
		// Closing hides the panel rather than destroying it.
		Assert.False(panel.activeSelf);

		// A new start reads the choices back: music on, sound off, 30 frames.
		Relaunch();
		Assert.True(GameApp.enable_bgm);
		Assert.False(GameApp.enable_sound);
		Assert.Equal(30, GameApp.targetFrame);
	}

	// ---- analytics

	[Fact]
	public void PlayLogsReachTheServerOnceWithZoneAndUser()
	{
		StartServer();
		Launch();
		GameServer.Instance.UserID = "10001";
		// The arguments 30, 10 and 102 appear in the sent record as before, price and level.
		PLog.Write(LogType.BUY, PLog.StarUnlock(30, 10, 102));

		Engine.Run(13);

		// Exactly one request is expected, so a record must not be sent twice across the frames
		// run.
		Dictionary<string, string> sent = Assert.Single(server.Store.Logs);
		Assert.Equal("10001", sent["userID"]);
		Assert.Equal("1", sent["zone"]);
		Assert.Contains("\"1@10001|star_unlock|before=30&price=10&level=102\"", sent["logs"]);
		Assert.Contains("\"type\":\"buy\"", sent["logs"]);
	}

	[Fact]
	public void PlayLogsWaitOutsideTheRunAndWhileTheServerCannotBeReached()
	{
		Launch();
		PLog.Write(LogType.OTHER, PLog.GetTutorInfo(2, 3));
		// No server is running yet, so the send is refused and the record is kept for later.
		Engine.Run(7);	// the send fails: the record stays
		StartServer();
		Application.LoadLevel("Main");
		Engine.Run(7);
		// Inside the Main scene nothing is sent, although the server is now up.
		Assert.Empty(server.Store.Logs);

		Application.LoadLevel("MainMenu");
		Engine.Run(7);
		// Back in the main menu the kept record is sent once.
		Assert.Contains("|tutor|type=2&step=3\"", Assert.Single(server.Store.Logs)["logs"]);
	}

	// ---- the engine's part

	// The title scene as the engine loads it, and every scene the game loads, as the host builds them.
	void StartTitle()
	{
		Engine.SceneLoader = name =>
		{
			scenes.Add(name);
			// The name is recorded before the scene is built, so a scene that loads another at
			// once still appears first.
			Program.BuildScene(name);
		};
		Program.BuildScene("Title");
	}

	// The main-menu scene as the engine loads it.
	static GameObject MainMenu()
	{
		Program.BuildScene("MainMenu");
		return GameObject.Find("UI Root");
	}

	static void RunUntil(Func<bool> done, float seconds = 15f)
	{
		// Runs at most seconds times 60 frames, 900 by default, and returns quietly on timeout;
		// the assertions that follow report it.
		for (int i = 0; i < seconds * 60 && !done(); i++)
		{
			Engine.Frame();
		}
	}

	static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			// Restored in a finally block so that a throwing action does not leave later tests
			// writing into this buffer.
			Console.SetOut(console);
		}
		return log.ToString();
	}
}
