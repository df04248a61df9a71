// Liveness, tasks, mail and notices, older message panel, leaderboards and rank
// rewards, exchange codes, social buttons.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using StandInServer;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	// ---- liveness

	[Fact]
	public void LivenessChestSpendsItsPointsOnceAndGrantsARewardOfItsLevel()
	{
		UserData ud = Launch();
		Menu();
		ud.baseData.activePara = "1-7-5-0-0-0-0-0";   // sign 1x20, items 7 (capped at 5)x10, level-ups 5x10

		ActiveUI ui = Open<ActiveUI>(UIBtnClick.BtnType.Btn_Active);
		UISlider slider = (UISlider)Get(ui, "slider");
		// 20 + 50 + 50 = 120 points, out of the 500 that the last chest needs.
		Assert.Equal("120/500", slider.GetComponentInChildren<UILabel>().text);
		GameObject[] chests = (GameObject[])Get(ui, "giftBtns");

		// The first chest spends 100 points, so the label drops from 120 to 20 and costActivePoint
		// records 100. Its reward is either 200 coins or one item 503, and the XOR requires
		// exactly one of them.
		Tap(chests[0]);
		Assert.Equal(100, ud.baseData.costActivePoint);
		Assert.Equal("20/500", slider.GetComponentInChildren<UILabel>().text);
		bool coins = ud.baseData.coinNum == 200, shield = ud.playerItems.ContainsKey(503) && ud.playerItems[503].count == 1;
		Assert.True(coins ^ shield);

		// Tapping the opened chest again spends nothing, and the next chest is refused with the
		// not-enough-points alert. The spent points and the rolled reward both survive the
		// relaunch.
		Tap(chests[0]);
		Tap(chests[1]);
		Assert.Equal("点数不足", Alert);
		Assert.Equal(100, ud.baseData.costActivePoint);
		ud = Relaunch();
		Assert.Equal(100, ud.baseData.costActivePoint);
		Assert.Equal(coins ? 200 : 0, ud.baseData.coinNum);

		ud.baseData.ResetActivePara();   // a new day, then every counter at its cap opens the 500 chest
		ud.baseData.activePara = "1-5-5-5-3-1-3-0";
		Menu();
		// Index 2 is the 500 chest; its reward either unlocks CHR_Masao or gives item 791, and
		// exactly one of these must happen.
		Tap(((GameObject[])Get(Open<ActiveUI>(UIBtnClick.BtnType.Btn_Active), "giftBtns"))[2]);
		Assert.Equal(500, ud.baseData.costActivePoint);
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck ^ ud.playerItems.ContainsKey(791));
	}

	[Fact]
	public void ChestRollsFollowTheRowWeightsOfTheirLevel()
	{
		Launch();
		Menu();
		ActiveUI ui = Open<ActiveUI>(UIBtnClick.BtnType.Btn_Active);
		var picks = new Dictionary<string, int>();
		// There are 4000 rolls per level. Every roll must come back with the level it was asked
		// for. The two share ranges allow about six points either way around the 0.60 and 0.30
		// that the weights give.
		for (int i = 0; i < 4000; i++)
		{
			foreach (int level in new[] { 100, 500 })
			{
				LivenessrewardModel m = (LivenessrewardModel)Call(ui, "RandRwd", level);
				Assert.Equal(level, m.level);
				picks[m.quality] = picks.GetValueOrDefault(m.quality) + 1;
			}
		}
		Assert.InRange(picks["i_102_200"] / 4000.0, 0.55, 0.67);   // weight 60 of 100
		Assert.InRange(picks["c_600"] / 4000.0, 0.25, 0.37);       // weight 30 of 100
	}

	[Fact]
	public void ACharacterChestLendsTheCharacterForTheDayOnly()
	{
		UserData ud = Launch();
		Menu();
		ActiveUI ui = Open<ActiveUI>(UIBtnClick.BtnType.Btn_Active);
		Assert.False(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck);

		// RandRwd is skipped and row 5 is granted directly through reflection, so no points are
		// spent.
		Call(ui, "GetRwd", LivenessrewardManager.S.dic[5]);   // c_600
		ud.baseData.AddActiveChr(PlayerCharacter.CHR_DEFAULT);   // owned: not lent, so never locked again

		// After the relaunch Masao is unlocked and activeChrs holds only "600", so the default
		// character, which was already owned, is not recorded as lent.
		Assert.StartsWith("获得角色", Alert);
		ud = Relaunch();
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck);
		Assert.Equal("600", ud.baseData.activeChrs);

		// ResetActivePara plays the new day: at the next launch the lent Masao is locked again,
		// the owned default stays unlocked and the lent list is empty.
		ud.baseData.ResetActivePara();
		ud = Relaunch();
		Assert.False(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck);
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).unlockCheck);
		Assert.Equal("", ud.baseData.activeChrs);
	}

	// ---- tasks

	[Fact]
	public void ADoneTaskPaysItsRewardOnceAndTheNextScriptedTaskStarts()
	{
		UserData ud = Launch();
		Menu();
		TaskUI ui = Open<TaskUI>(UIBtnClick.BtnType.Btn_Task);
		Assert.Equal("Clear level 1", ((UILabel)Get(ui, "descLabel")).text);

		ud.exData.AddTaskCnt();   // as the results screen counts a pass of level 101; the reward pops up
		// The frame lets the reward panel appear before its OK button is looked up.
		Engine.Frame();
		TaskRwdUI rwd = UnityEngine.Object.FindObjectOfType<TaskRwdUI>();
		Tap((GameObject)Get(rwd, "okBtn"));
		Engine.Frame();

		// OK pays 200 coins, closes the reward panel and moves to the second scripted task. After
		// the relaunch taskProgress is 2 and taskDoneCnt is 0, so the same reward cannot be
		// claimed twice.
		Assert.Equal(200, ud.baseData.coinNum);
		Assert.False(PanelManager.S.IsOpenPanel(PanelID.PANEL_TASK_RWD));
		Assert.Equal("Clear level 2", ((UILabel)Get(ui, "descLabel")).text);
		Assert.False(TaskMgr.S.IsTaskDone());
		ud = Relaunch();
		Assert.Equal(200, ud.baseData.coinNum);
		Assert.Equal(2, ud.exData.taskProgress);
		Assert.Equal(0, ud.exData.taskDoneCnt);
	}

	[Fact]
	public void ScriptedTasksComeInOrderThenRandomOnes()
	{
		UserData ud = Launch();
		// Progress 1 to 5 selects the SingletaskManager row with that key, in SINGLE mode. At 6
		// the mode is RANDOM and the description is one of RandomtaskManager's rows.
		for (int p = 1; p <= 6; p++)
		{
			ud.exData.taskProgress = p;
			TaskMgr.S.RefreshTask();
			if (p <= 5)
			{
				Assert.Equal(TaskMgr.TaskMode.SINGLE, TaskMgr.S.taskMode);
				Assert.Equal(SingletaskManager.S.dic[p].description, TaskMgr.S.taskModel.desc);
			}
			else
			{
				Assert.Equal(TaskMgr.TaskMode.RANDOM, TaskMgr.S.taskMode);
				Assert.Contains(RandomtaskManager.S.dic.Values, r => r.description == TaskMgr.S.taskModel.desc);
			}
		}
	}

	/// <summary>
	/// Each row gives the progress, the starting coins, the coins left and the alert (null when the
	/// reroll goes through). 1500 − 1000 leaves 500. Holding exactly 1000 is still refused for lack
	/// of coins. Progress 3 is a scripted task and cannot be rerolled at all.
	/// </summary>
	[Theory]
	[InlineData(6, 1500, 500, null)]
	[InlineData(6, 1000, 1000, "金币不足")]
	[InlineData(3, 1500, 1500, "当前任务不可刷新，加油完成它吧！")]
	public void ARerollCostsAThousandCoinsInRandomModeOnly(int progress, int coins, int left, string refusal)
	{
		UserData ud = Launch();
		Menu();
		ud.exData.taskProgress = progress;
		ud.baseData.coinNum = coins;
		ud.RefreshBase();
		TaskMgr.S.RefreshTask();
		TaskUI ui = Open<TaskUI>(UIBtnClick.BtnType.Btn_Task);
		int before = ud.exData.taskProgress;

		Tap((GameObject)Get(ui, "refreshBtn"));

		Assert.Equal(left, ud.baseData.coinNum);
		// Only an accepted reroll moves taskProgress on by one.
		Assert.Equal(before + (refusal == null ? 1 : 0), ud.exData.taskProgress);
		if (refusal != null)
		{
			Assert.Equal(refusal, Alert);
		}
		Assert.Equal(left, Relaunch().baseData.coinNum);
	}

	// ---- mail and notices

	[Fact]
	public void MailIsClaimedOneByOneOrAllAtOnceAndCreditedOnce()
	{
		UserData ud = Register();
		string me = ud.baseData.userId;
		server.Store.AddMail(me, "1", "Nene", "hi", "C_0", "100");
		server.Store.AddMail(me, "2", "系统", "gift", "D_0;C_0", "3;50").Time -= 3 * 86400000L;   // sent 3 days ago; with the new-user mail "E_0;I_503" "5;1"
		MainMenuCommon menu = Menu();
		GameObject badge = (GameObject)Get(menu, "mailCntObj");
		// The count of 3 is the two mails added here plus the mail that registration leaves.
		Pump(() => badge.activeSelf && badge.GetComponentInChildren<UILabel>().text == "3", "the unread count");
		// Energy is read after registration so that the new-user mail's +5 is measured from here.
		int energy = ud.baseData.crayonNum;

		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		GameObject grid = (GameObject)Get(ui, "grid");
		Pump(() => Rows(grid).Length == 1, "the friend list");
		// A mail from today is labelled 当天.
		Assert.Equal("当天", ((UILabel)Get(Rows(grid)[0], "timeLabel")).text);
		Tap(Rows(grid)[0].gameObject);
		// Tapping the row claims it through the server: 100 coins are credited, the row goes away
		// and the server marks the mail taken.
		Pump(() => ud.baseData.coinNum == 100, "the claim");
		Assert.Empty(Rows(grid));
		Assert.True(server.Store.Mails.Single(m => m.Type == "1").Taken);

		UITab[] tabs = (UITab[])Get(ui, "tabs");
		Tap(tabs[1].gameObject);
		Engine.Frame();
		// The second tab lists today's new-user mail before the mail backdated by three days,
		// which is labelled 3天前.
		Assert.Equal(new[] { "当天", "3天前" }, Rows(grid).Select(r => ((UILabel)Get(r, "timeLabel")).text));
		Tap((GameObject)Get(ui, "allBtn"));
		Pump(() => server.Store.Mails.All(m => m.Taken), "take all");
		// Take-all credits both remaining mails: 100 + 50 = 150 coins, 3 diamonds, 5 energy and
		// one item 503, following the id and amount lists above.
		Assert.Equal(150, ud.baseData.coinNum);
		Assert.Equal(3, ud.baseData.sumDiamondNum);
		Assert.Equal(energy + 5, ud.baseData.crayonNum);
		Assert.Equal(1, ud.playerItems[503].count);
		Assert.Empty(Rows(grid));

		Tap(tabs[2].gameObject);
		// The third tab shows the notices: two valid ones, with the titles in this order and both
		// dated today.
		Pump(() => Rows(grid).Length == 2, "the valid notices");
		Assert.Equal(new[] { "欢迎来到游戏", "无尽模式周排行奖励" }, Rows(grid).Select(r => ((UILabel)Get(r, "titleLabel")).text));
		Assert.All(Rows(grid), r => Assert.Equal("当天", ((UILabel)Get(r, "timeLabel")).text));

		ud = Relaunch();
		Assert.Equal(150, ud.baseData.coinNum);
		Assert.Equal(3, ud.baseData.sumDiamondNum);
	}

	[Fact]
	public void AClaimTheServerRefusesGrantsNothing()
	{
		UserData ud = Register();
		Mail mail = server.Store.AddMail(ud.baseData.userId, "1", "Nene", "hi", "C_0", "100");
		Menu();
		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		GameObject grid = (GameObject)Get(ui, "grid");
		Pump(() => Rows(grid).Length == 1, "the friend list");
		mail.Taken = true;   // claimed meanwhile on another device

		Tap(Rows(grid)[0].gameObject);
		Pump(() => GameAlert.instance != null, "the refusal");

		// The server's refusal reaches the player as the network alert, and no coins are credited.
		Assert.Equal("网络异常，请确保网络连接正常再试", Alert);
		Assert.Equal(0, ud.baseData.coinNum);
	}

	[Fact]
	public void TakingAllWhileTheServerIsOutOfReachGrantsNothing()
	{
		UserData ud = Register();
		Mail mail = server.Store.AddMail(ud.baseData.userId, "1", "Nene", "hi", "C_0", "100");
		Menu();
		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		GameObject grid = (GameObject)Get(ui, "grid");
		Pump(() => Rows(grid).Length == 1, "the friend list");
		// With HttpClient sent through a proxy on loopback port 9, the server cannot be reached.
		// After a second of frames, neither the coins nor the server's Taken flag have changed.
		System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:9");

		Tap((GameObject)Get(ui, "allBtn"));
		Engine.Run(1f);

		Assert.Equal(0, ud.baseData.coinNum);
		Assert.False(mail.Taken);
	}

	// ---- older message panel

	[Fact]
	public void TheOlderMessagePanelFetchesMessagesAndNotices()
	{
		UserData ud = Register();
		server.Store.AddMail(ud.baseData.userId, "1", "Nene", "hi", "C_0", "100");
		Menu();

		MessageView view = Open<MessageView>(UIBtnClick.BtnType.Btn_Message);
		// The test waits until both the message row and the two notices have arrived from the
		// server.
		Pump(() => view.GetComponentsInChildren<MessageItem>().Length == 1 && MessageData.Instance.allNoticeArray.Count == 2, "messages and notices");

		Assert.Equal("hi", view.GetComponentInChildren<MessageItem>().transform.FindChild("Label_Score").GetComponent<UILabel>().text);
		// The welcome text sits in otherMessageArray, apart from the mail row.
		Assert.Equal("欢迎新玩家！", MessageData.Instance.otherMessageArray.Single().message);
		Tap(view.transform.parent.FindChild("Tab_notice").gameObject);
		Engine.Frame();
		Assert.Equal(2, view.GetComponentsInChildren<MessageItem>().Length);
	}

	// A message gives each item its own amount, also an item not yet owned.
	[Fact]
	public void AMessageGivesANewItemItsWholeAmount()
	{
		UserData ud = Register();
		// Here the item is a bare id "503" with amount "3", not the prefixed form used elsewhere.
		server.Store.AddMail(ud.baseData.userId, "1", "Nene", "hi", "503", "3");
		Menu();
		MessageView view = Open<MessageView>(UIBtnClick.BtnType.Btn_Message);
		Pump(() => view.GetComponentsInChildren<MessageItem>().Length == 1, "the message");

		Tap(view.GetComponentInChildren<MessageItem>().gameObject);

		Assert.Equal(3, ud.playerItems[503].count);
	}

	// ---- leaderboards and rank rewards

	[Fact]
	public void APlayerRankedSecondIsOfferedThatRanksPrizeOnceAndFindsItInTheMail()
	{
		UserData ud = Register();
		// Five players are on the board, with this player in place 2 at 98900.
		Board(ud.baseData.userId, 5, 2);
		PlayerRankView view = RankView();
		Pump(() => server.Store.Prizes.Any(p => p.Taken), "the prize");

		GameObject prize = PanelManager.S.GetPanel(PanelID.PANEL_WORLDRANK_REWARD);
		Assert.True(prize.activeSelf);
		Assert.Equal("第2名！", prize.transform.FindChild("RankNum").GetComponent<UILabel>().text);
		Assert.Equal("钻石 x50", prize.transform.FindChild("rewardLabel").GetComponent<UILabel>().text);
		Tap(prize.transform.FindChild("Btn_WorldReward_Close").gameObject);
		Assert.False(prize.activeSelf);

		List<RankRewardInfo> shown = view.worldRankRewardList;
		view.ShowRankListView();   // the board reloads, as the world tab does after a new score
		// The test waits for the reward list to be replaced by the new search. The prize panel
		// must stay closed, so the same rank is not offered twice.
		Pump(() => view.worldRankRewardList != shown, "the second prize search");
		Assert.False(prize.activeSelf);

		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		Tap(((UITab[])Get(ui, "tabs"))[1].gameObject);
		GameObject grid = (GameObject)Get(ui, "grid");
		Pump(() => Rows(grid).Length == 2, "the system mail");   // with the new-user mail
		Tap(Rows(grid).Single(r => ((UILabel)Get(r, "descLabel")).text == "世界排行第2名奖励").gameObject);
		// Claiming the rank mail credits the 50 diamonds, and they persist across the relaunch.
		Pump(() => ud.baseData.sumDiamondNum == 50, "the claim");
		Assert.Equal(50, Relaunch().baseData.sumDiamondNum);
	}

	/// <summary>
	/// The rows are rank numbers, top to bottom. At rank 3 only the top ten are shown, since 3+5
	/// falls inside them. At rank 12 the list runs on to 17 (12+5). At rank 20 a 0 row follows the
	/// top ten, then 15 to 25 (20±5).
	/// </summary>
	[Theory]
	[InlineData(3, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 })]
	[InlineData(12, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 })]
	[InlineData(20, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 })]
	public void ThePlayersRankDecidesTheTopListAndTheWindow(int rank, int[] rows)
	{
		UserData ud = Register();
		Board(ud.baseData.userId, 25, rank);
		PlayerRankView view = RankView();
		Pump(() => RankRows(view).Length == rows.Length, "the board");
		// A short run after the count matches lets the rows settle before their order is compared.
		Engine.Run(0.2f);

		Assert.Equal(rows, RankRows(view));
		Assert.Equal(rank, view.curUserInfo.rankNum);
		Assert.Equal(ud.baseData.userName, view.curUserInfo.nickName);
		// Place r scores 99000 − (r − 1) × 100, so rank 12 gives 97900.
		Assert.Equal(99000 - (rank - 1) * 100, view.curUserInfo.recordScore);
	}

	// ---- exchange codes

	[Fact]
	public void AValidCodeIsAcceptedAndItsRewardArrivesAsMail()
	{
		UserData ud = Register();
		MainMenuCommon menu = Menu();
		// The one system mail at the start is the new-user mail.
		Pump(() => menu.sysMessageArray.Count == 1, "the mailbox");

		ExchangeCodeUI ui = EnterCode("WELCOME100");

		// The code's reward arrives as a second system mail, so the badge reads 2.
		Pump(() => GameAlert.instance != null && menu.sysMessageArray.Count == 2, "the reward mail");
		Assert.Equal("领取成功,请到邮件查收！", Alert);
		Assert.Equal("2", ((GameObject)Get(menu, "mailCntObj")).GetComponentInChildren<UILabel>().text);
		Assert.Equal("C_0;D_0", menu.sysMessageArray.Single(m => m.message == "兑换码奖励").items);
		Assert.False(ui.gameObject.activeSelf);
		// The server records the use of a code as userId|code.
		Assert.Contains(ud.baseData.userId + "|WELCOME100", server.Store.UsedCodes);
	}

	[Theory]
	[InlineData("NOSUCH", "status: invalid code")]
	[InlineData("", "请选输入激活码！")]
	public void ARefusedCodeShowsTheReasonAndSendsNoMail(string code, string reason)
	{
		Register();
		Menu();

		ExchangeCodeUI ui = EnterCode(code);

		// An empty code is refused on the device with the prompt. An unknown code comes back from
		// the server, and its status text is shown as received.
		Pump(() => GameAlert.instance != null, "the answer");
		Assert.Equal(reason, Alert);
		Assert.Single(server.Store.Mails);   // the new-user mail only
		Assert.Equal(code.Length == 0, ui.gameObject.activeSelf);   // an empty code keeps the box open, unsent
	}

	// ---- social buttons

	[Fact]
	public void WeiboAndWeChatButtonsSayThisVersionDoesNotSupportThem()
	{
		UserData ud = Launch();
		RankView();
		// The rank view's add-friend button answers with the WeChat-unsupported alert, and the
		// settings login button answers with the Weibo one.
		Tap(GameObject.Find("Btn_AddFriend"));
		Assert.Equal("当前版本暂不支持微信！", Alert);
		SettingDlg dlg = Open<SettingDlg>(UIBtnClick.BtnType.Btn_Setting);

		Tap((GameObject)Get(dlg, "loginBtn"));
		Assert.Equal("当前版本暂不支持微博！", Alert);

		// After a frame no Weibo login or token has been stored, and the login button is still
		// shown.
		Engine.Frame();
		Assert.False(ud.baseData.isWeiboLogin);
		Assert.False(PlayerPrefs.HasKey("sina_accessToken"));
		Assert.True(((GameObject)Get(dlg, "loginBtn")).activeSelf);
	}

	// ---- notice images

	[Fact]
	public void ANoticeRowOpensItsImageFromTheNoticeBundles()
	{
		UserData ud = Register();
		// The progress is saved before the relaunch, which then loads the notice images that the
		// next line waits for.
		ud.baseData.uiTutorialProgress = 1;
		ud.RefreshBase();
		Relaunch();
		Pump(() => AssetsManager.S.noticeWall.Length > 0, "the notice images");
		Menu();
		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		GameObject grid = (GameObject)Get(ui, "grid");
		Tap(((UITab[])Get(ui, "tabs"))[2].gameObject);
		Pump(() => Rows(grid).Length == 2, "the valid notices");

		// Row 1 is the weekly-rank notice; its NoticeUI shows the texture named weekly_rank.
		Tap(Rows(grid)[1].gameObject);

		NoticeUI notice = PanelManager.S.GetPanel(PanelID.PANEL_NOTICEUI).GetComponent<NoticeUI>();
		Assert.Equal("weekly_rank", ((UITexture)Get(notice, "txture")).mainTexture.name);
	}

	// ---- helpers: the engine's part

	/// <summary>Frames (with the stand-in server answering in between) until done holds.</summary>
	static void Pump(Func<bool> done, string what = "the job")
	{
		// Each pass runs a frame and sleeps 2 ms so that server replies can arrive. After 10 s the
		// assertion fails and names what was awaited. One more frame runs once done holds.
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(sw.ElapsedMilliseconds < 10000, "timed out waiting for " + what);
			Engine.Frame();
			Thread.Sleep(2);
		}
		Engine.Frame();
	}

	/// <summary>
	/// This reads the current alert's text; with no alert shown, instance is null and the read
	/// throws.
	/// </summary>
	static string Alert { get { return GameAlert.instance.label.text; } }

	/// <summary>Taps the menu scene's button of that type.</summary>
	static T Open<T>(UIBtnClick.BtnType type) where T : Component
	{
		// The button is found by the enum value's name. The frame lets the panel open before
		// FindObjectOfType looks for it.
		Tap(GameObject.Find(type.ToString()));
		Engine.Frame();
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>The main menu scene as the host builds it (past the menu tutorial), started; its top bar.</summary>
	static MainMenuCommon Menu()
	{
		// Progress is set before the scene is built so that the menu starts past its tutorial.
		UserData.Instance.baseData.uiTutorialProgress = 1;
		Program.BuildScene("MainMenu");
		Engine.Frame();
		return MainMenuCommon.S;
	}

	/// <summary>A registered player, as the title scene's login leaves it.</summary>
	UserData Register()
	{
		// The server must be running before Launch. Registration is then driven directly and
		// pumped until isRegister holds.
		StartServer();
		UserData ud = Launch();
		LoginUtils.Instance.IsGoRegister();
		LoginUtils.Instance.OnGoRegister();
		Pump(() => ud.baseData.isRegister, "registration");
		return ud;
	}

	static UIMailDragItem[] Rows(GameObject grid)
	{
		// Passing true includes inactive rows too.
		return grid.GetComponentsInChildren<UIMailDragItem>(true);
	}

	/// <summary>Best scores of players of the whole board; the player holds place mine (scores 99000, 98900, ...).</summary>
	void Board(string me, int players, int mine)
	{
		// Place mine gets the player's id. Every other place gets a user u<r> named P<r>, created
		// if missing. Each place scores 99000 − (r − 1) × 100 with Time r; place 3, for example,
		// scores 98800.
		for (int r = 1; r <= players; r++)
		{
			string id = r == mine ? me : "u" + r;
			User u = server.Store.FindUser(id);
			if (u == null)
			{
				u = new User { Id = id, Name = "P" + r };
				server.Store.Users.Add(u);
			}
			u.LastInformation = "100-" + r;
			server.Store.Scores[id] = new ScoreRecord { UserId = id, Score = 99000 - (r - 1) * 100, Information = "200-3", Time = r };
		}
	}

	/// <summary>The endless setup screen (endless unlocked) opened from the menu; its world board.</summary>
	static PlayerRankView RankView()
	{
		// Endless must be unlocked for BtnEndless to lead to the setup screen.
		UserData.Instance.baseData.endlessUnlock = 1;
		Menu();
		Tap((GameObject)Get(UnityEngine.Object.FindObjectOfType<GameBaseUI>(), "BtnEndless"));
		Engine.Frame();
		return PlayerRankView.instance;
	}

	static int[] RankRows(PlayerRankView view)
	{
		// These are the rank numbers of the shown rows in child order, as the InlineData rows list
		// them.
		return view.GetComponentsInChildren<PlayerRankItem>().Select(i => i.info.rankNum).ToArray();
	}

	/// <summary>Opens the settings, taps the exchange-code button, types the code and taps OK.</summary>
	static ExchangeCodeUI EnterCode(string code)
	{
		SettingDlg dlg = Open<SettingDlg>(UIBtnClick.BtnType.Btn_Setting);
		Tap((GameObject)Get(dlg, "exchangecodeBtn"));
		Engine.Frame();
		ExchangeCodeUI ui = UnityEngine.Object.FindObjectOfType<ExchangeCodeUI>();
		((UIInput)Get(ui, "input")).text = code;
		// The code is written straight into the input before OK is tapped. The caller pumps for
		// the answer.
		Tap((GameObject)Get(ui, "okBtn"));
		return ui;
	}
}
