// J25 liveness, J26 tasks, J27 mail and notices, J28 older message panel, J17 leaderboards and rank
// rewards, J31 exchange codes, J34 social buttons.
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
	// ---- J25 liveness

	[Fact]
	public void LivenessChestSpendsItsPointsOnceAndGrantsARewardOfItsLevel()
	{
		UserData ud = Launch();
		Panels();
		ActivePanel();
		ud.baseData.activePara = "1-7-5-0-0-0-0-0";   // sign 1x20, items 7 (capped at 5)x10, level-ups 5x10

		ActiveUI ui = Open<ActiveUI>(UIBtnClick.BtnType.Btn_Active);
		UISlider slider = (UISlider)Get(ui, "slider");
		Assert.Equal("120/500", slider.GetComponentInChildren<UILabel>().text);
		GameObject[] chests = (GameObject[])Get(ui, "giftBtns");

		Tap(chests[0]);
		Assert.Equal(100, ud.baseData.costActivePoint);
		Assert.Equal("20/500", slider.GetComponentInChildren<UILabel>().text);
		bool coins = ud.baseData.coinNum == 200, shield = ud.playerItems.ContainsKey(503) && ud.playerItems[503].count == 1;
		Assert.True(coins ^ shield);

		Tap(chests[0]);
		Tap(chests[1]);
		Assert.Equal("点数不足", Alert);
		Assert.Equal(100, ud.baseData.costActivePoint);
		ud = Relaunch();
		Assert.Equal(100, ud.baseData.costActivePoint);
		Assert.Equal(coins ? 200 : 0, ud.baseData.coinNum);

		ud.baseData.ResetActivePara();   // a new day, then every counter at its cap opens the 500 chest
		ud.baseData.activePara = "1-5-5-5-3-1-3-0";
		Panels();
		ActivePanel();
		Tap(((GameObject[])Get(Open<ActiveUI>(UIBtnClick.BtnType.Btn_Active), "giftBtns"))[2]);
		Assert.Equal(500, ud.baseData.costActivePoint);
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck ^ ud.playerItems.ContainsKey(791));
	}

	[Fact]
	public void ChestRollsFollowTheRowWeightsOfTheirLevel()
	{
		Launch();
		GameObject go = new GameObject("Panel_Active");
		go.SetActive(false);
		ActiveUI ui = go.AddComponent<ActiveUI>();
		var picks = new Dictionary<string, int>();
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
		Panels();
		GameObject go = new GameObject("Panel_Active");
		go.SetActive(false);
		ActiveUI ui = go.AddComponent<ActiveUI>();
		Assert.False(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck);

		Call(ui, "GetRwd", LivenessrewardManager.S.dic[5]);   // c_600
		ud.baseData.AddActiveChr(PlayerCharacter.CHR_DEFAULT);   // owned: not lent, so never locked again

		Assert.StartsWith("获得角色", Alert);
		ud = Relaunch();
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck);
		Assert.Equal("600", ud.baseData.activeChrs);

		ud.baseData.ResetActivePara();
		ud = Relaunch();
		Assert.False(ud.FindCharacter(PlayerCharacter.CHR_Masao).unlockCheck);
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).unlockCheck);
		Assert.Equal("", ud.baseData.activeChrs);
	}

	// ---- J26 tasks

	[Fact]
	public void ADoneTaskPaysItsRewardOnceAndTheNextScriptedTaskStarts()
	{
		UserData ud = Launch();
		Panels();
		TaskPanels();
		ud.baseData.uiTutorialProgress = 1;
		TaskUI ui = Open<TaskUI>(UIBtnClick.BtnType.Btn_Task);
		Assert.Equal("Clear level 1", ((UILabel)Get(ui, "descLabel")).text);

		ud.exData.AddTaskCnt();   // as the results screen counts a pass of level 101; the reward pops up
		Engine.Frame();
		TaskRwdUI rwd = UnityEngine.Object.FindObjectOfType<TaskRwdUI>();
		Tap((GameObject)Get(rwd, "okBtn"));
		Engine.Frame();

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

	[Theory]
	[InlineData(6, 1500, 500, null)]
	[InlineData(6, 1000, 1000, "金币不足")]
	[InlineData(3, 1500, 1500, "当前任务不可刷新，加油完成它吧！")]
	public void ARerollCostsAThousandCoinsInRandomModeOnly(int progress, int coins, int left, string refusal)
	{
		UserData ud = Launch();
		Panels();
		TaskPanels();
		ud.exData.taskProgress = progress;
		ud.baseData.coinNum = coins;
		ud.RefreshBase();
		TaskMgr.S.RefreshTask();
		TaskUI ui = Open<TaskUI>(UIBtnClick.BtnType.Btn_Task);
		int before = ud.exData.taskProgress;

		Tap((GameObject)Get(ui, "refreshBtn"));

		Assert.Equal(left, ud.baseData.coinNum);
		Assert.Equal(before + (refusal == null ? 1 : 0), ud.exData.taskProgress);
		if (refusal != null)
		{
			Assert.Equal(refusal, Alert);
		}
		Assert.Equal(left, Relaunch().baseData.coinNum);
	}

	// ---- J27 mail and notices

	[Fact]
	public void MailIsClaimedOneByOneOrAllAtOnceAndCreditedOnce()
	{
		UserData ud = Register();
		string me = ud.baseData.userId;
		server.Store.AddMail(me, "1", "Nene", "hi", "C_0", "100");
		server.Store.AddMail(me, "2", "系统", "gift", "D_0;C_0", "3;50");   // with the new-user mail "E_0;I_503" "5;1"
		MainMenuCommon menu = Menu();
		GameObject badge = (GameObject)Get(menu, "mailCntObj");
		Pump(() => badge.activeSelf && badge.GetComponentInChildren<UILabel>().text == "3", "the unread count");
		int energy = ud.baseData.crayonNum;

		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		GameObject grid = (GameObject)Get(ui, "grid");
		Pump(() => Rows(grid).Length == 1, "the friend list");
		Tap(Rows(grid)[0].gameObject);
		Pump(() => ud.baseData.coinNum == 100, "the claim");
		Assert.Empty(Rows(grid));
		Assert.True(server.Store.Mails.Single(m => m.Type == "1").Taken);

		UITab[] tabs = (UITab[])Get(ui, "tabs");
		Tap(tabs[1].gameObject);
		Engine.Frame();
		Assert.Equal(2, Rows(grid).Length);
		Tap((GameObject)Get(ui, "allBtn"));
		Pump(() => server.Store.Mails.All(m => m.Taken), "take all");
		Assert.Equal(150, ud.baseData.coinNum);
		Assert.Equal(3, ud.baseData.sumDiamondNum);
		Assert.Equal(energy + 5, ud.baseData.crayonNum);
		Assert.Equal(1, ud.playerItems[503].count);
		Assert.Empty(Rows(grid));

		Tap(tabs[2].gameObject);
		Pump(() => Rows(grid).Length == 2, "the valid notices");
		Assert.Equal(new[] { "欢迎来到游戏", "无尽模式周排行奖励" }, Rows(grid).Select(r => ((UILabel)Get(r, "titleLabel")).text));

		ud = Relaunch();
		Assert.Equal(150, ud.baseData.coinNum);
		Assert.Equal(3, ud.baseData.sumDiamondNum);
	}

	[Fact]
	public void AClaimTheServerRefusesGrantsNothing()
	{
		UserData ud = Register();
		Mail mail = server.Store.AddMail(ud.baseData.userId, "1", "Nene", "hi", "C_0", "100");
		Panels();
		Menu();
		MailPanel();
		UIMailUI ui = Open<UIMailUI>(UIBtnClick.BtnType.Btn_Mail);
		GameObject grid = (GameObject)Get(ui, "grid");
		Pump(() => Rows(grid).Length == 1, "the friend list");
		mail.Taken = true;   // claimed meanwhile on another device

		Tap(Rows(grid)[0].gameObject);
		Pump(() => GameAlert.instance != null, "the refusal");

		Assert.Equal("网络异常，请确保网络连接正常再试", Alert);
		Assert.Equal(0, ud.baseData.coinNum);
	}

	// ---- J28 older message panel

	[Fact]
	public void TheOlderMessagePanelFetchesMessagesAndNotices()
	{
		UserData ud = Register();
		server.Store.AddMail(ud.baseData.userId, "1", "Nene", "hi", "C_0", "100");
		Scene("TextRes", r => r.AddComponent<TextResManager>().csvFile = Text("Text/textres"));
		Panels();
		Prefab("Panel_Message_Or_Friend", r =>
		{
			MessageItem item = W<MessageItem>(r, "Item_Template");
			foreach (string f in new[] { "Label_Nick", "Label_Score", "Label_Rank" })
			{
				L(item.gameObject, f);
			}
			W<HttpImageView>(item.gameObject, "pic");
			S(item.gameObject, "medal");
			W<UIGrid>(r, "Grid").gameObject.AddComponent<MessageView>();
		});

		MessageView view = Open<MessageView>(UIBtnClick.BtnType.Btn_Message);
		Pump(() => view.GetComponentsInChildren<MessageItem>().Length == 1 && MessageData.Instance.allNoticeArray.Count == 2, "messages and notices");

		Assert.Equal("hi", view.GetComponentInChildren<MessageItem>().transform.FindChild("Label_Score").GetComponent<UILabel>().text);
		Assert.Equal("欢迎新玩家！", MessageData.Instance.otherMessageArray.Single().message);
		GameObject tab = Scene("Tab_notice", r => r.AddComponent<UITabClick>().tabType = UITabClick.TabType.Tab_notice);
		Tap(tab);
		Engine.Frame();
		Assert.Equal(2, view.GetComponentsInChildren<MessageItem>().Length);
	}

	// ---- J17 leaderboards and rank rewards

	[Fact]
	public void TheWorldBoardShowsTheTopTheWindowAroundThePlayerAndPendingRankPrizes()
	{
		UserData ud = Register();
		Board(ud.baseData.userId, 25, 12);
		PlayerRankView view = RankView();
		Pump(() => view.curUserInfo != null && server.Store.Prizes.All(p => p.Taken), "the board and the prize");
		Engine.Frame();

		Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 }, RankRows(view));
		Assert.Equal(12, view.curUserInfo.rankNum);
		Assert.Equal(ud.baseData.userName, view.curUserInfo.nickName);
		Assert.Equal(97900, view.curUserInfo.recordScore);
		GameObject prize = PanelManager.S.GetPanel(PanelID.PANEL_WORLDRANK_REWARD);
		Assert.True(prize.activeSelf);
		Assert.Equal("金币 x500", prize.transform.FindChild("rewardLabel").GetComponent<UILabel>().text);
		Assert.Equal("第10名！", prize.transform.FindChild("RankNum").GetComponent<UILabel>().text);

		Tap(Scene("Btn_WorldReward_Close", r => r.AddComponent<UIBtnClick>().btnType = UIBtnClick.BtnType.Btn_WorldReward_Close));
		Assert.False(prize.activeSelf);
	}

	[Theory]
	[InlineData(3, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 })]
	[InlineData(20, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 })]
	public void ThePlayersRankDecidesTheTopListAndTheWindow(int rank, int[] rows)
	{
		UserData ud = Register();
		Board(ud.baseData.userId, 25, rank);
		PlayerRankView view = RankView();
		Pump(() => RankRows(view).Length == rows.Length, "the board");
		Engine.Run(0.2f);

		Assert.Equal(rows, RankRows(view));
		Assert.Equal(rank, view.curUserInfo.rankNum);
	}

	// ---- J31 exchange codes

	[Fact]
	public void AValidCodeIsAcceptedAndItsRewardArrivesAsMail()
	{
		UserData ud = Register();
		MainMenuCommon menu = Menu();
		ExchangePanel();
		Pump(() => menu.sysMessageArray.Count == 1, "the mailbox");

		ExchangeCodeUI ui = EnterCode("WELCOME100");

		Pump(() => GameAlert.instance != null && menu.sysMessageArray.Count == 2, "the reward mail");
		Assert.Equal("领取成功,请到邮件查收！", Alert);
		Assert.Equal("2", ((GameObject)Get(menu, "mailCntObj")).GetComponentInChildren<UILabel>().text);
		Assert.Equal("C_0;D_0", menu.sysMessageArray.Single(m => m.message == "兑换码奖励").items);
		Assert.False(ui.gameObject.activeSelf);
		Assert.Contains(ud.baseData.userId + "|WELCOME100", server.Store.UsedCodes);
	}

	[Theory]
	[InlineData("NOSUCH", "status: invalid code")]
	[InlineData("", "请选输入激活码！")]
	public void ARefusedCodeShowsTheReasonAndSendsNoMail(string code, string reason)
	{
		Register();
		Menu();
		ExchangePanel();

		ExchangeCodeUI ui = EnterCode(code);

		Pump(() => GameAlert.instance != null, "the answer");
		Assert.Equal(reason, Alert);
		Assert.Single(server.Store.Mails);   // the new-user mail only
		Assert.Equal(code.Length == 0, ui.gameObject.activeSelf);   // an empty code keeps the box open, unsent
	}

	// ---- J34 social buttons

	[Fact]
	public void WeiboAndWeChatButtonsSayThisVersionDoesNotSupportThem()
	{
		UserData ud = Launch();
		Panels();
		ExchangePanel();
		SettingDlg dlg = Open<SettingDlg>(UIBtnClick.BtnType.Btn_Setting);

		Tap((GameObject)Get(dlg, "loginBtn"));
		Assert.Equal("当前版本暂不支持微博！", Alert);
		Tap(Scene("Btn_AddFriend", r => r.AddComponent<PlayerTopViewClick>().btnType = PlayerTopViewClick.BtnType.Btn_AddFriend));
		Assert.Equal("当前版本暂不支持微信！", Alert);

		Engine.Frame();
		Assert.False(ud.baseData.isWeiboLogin);
		Assert.False(PlayerPrefs.HasKey("sina_accessToken"));
		Assert.True(((GameObject)Get(dlg, "loginBtn")).activeSelf);
	}

	// ---- helpers: the engine's part

	/// <summary>Frames (with the stand-in server answering in between) until done holds.</summary>
	static void Pump(Func<bool> done, string what = "the job")
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(sw.ElapsedMilliseconds < 10000, "timed out waiting for " + what);
			Engine.Frame();
			Thread.Sleep(2);
		}
		Engine.Frame();
	}

	static string Alert { get { return GameAlert.instance.label.text; } }

	static T Open<T>(UIBtnClick.BtnType type) where T : Component
	{
		GameObject btn = Scene("Btn_" + type, r => r.AddComponent<UIBtnClick>().btnType = type);
		Tap(btn);
		Engine.Frame();
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>A scene object: built inactive, its fields set, then woken as the scene loads.</summary>
	static GameObject Scene(string name, Action<GameObject> build)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		build(root);
		root.SetActive(true);
		return root;
	}

	/// <summary>Registers the prefab asset that PanelManager loads as Resources/Prefabs/name.</summary>
	static void Prefab(string name, Action<GameObject> build)
	{
		Engine.Prefabs["Prefabs/" + name] = () => { GameObject root = new GameObject(name); build(root); return root; };
	}

	static T W<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	static UILabel L(GameObject parent, string name) { return W<UILabel>(parent, name); }
	static UISprite S(GameObject parent, string name) { return W<UISprite>(parent, name); }

	static UISlider Slider(GameObject parent, string name)
	{
		UISlider s = W<UISlider>(parent, name);
		L(s.gameObject, "label");
		return s;
	}

	/// <summary>The main menu's PanelManager and the two pop-ups every grant shows.</summary>
	static void Panels()
	{
		Scene("PanelManager", r => r.AddComponent<PanelManager>());
		Prefab("Popup_Notice", r =>
		{
			GameAlert a = r.AddComponent<GameAlert>();
			r.AddComponent<UIPanel>();
			a.label = L(r, "label");
			a.spr = S(r, "bg");
		});
		Prefab("Panel_GetItem", r =>
		{
			GetItemUI g = r.AddComponent<GetItemUI>();
			Set(g, "btn_OK", Child(r, "ok"));
			Set(g, "btn_cancel", Child(r, "cancel"));
			g.label = L(r, "label");
			g.titleLabel = L(r, "title");
			g.iconSpr = S(r, "icon");
		});
	}

	static void ActivePanel()
	{
		Prefab("Panel_Active", r =>
		{
			ActiveUI ui = r.AddComponent<ActiveUI>();
			Set(ui, "closeBtn", Child(r, "close"));
			Set(ui, "slider", Slider(r, "slider"));
			Set(ui, "itemRoot", Child(r, "items"));
			ActiveItem item = W<ActiveItem>(r, "item_temp");
			Set(item, "nameLabel", L(item.gameObject, "name"));
			Set(item, "perLabel", L(item.gameObject, "per"));
			Set(item, "goBtn", Child(item.gameObject, "go"));
			Set(item, "btnSpr", S(item.gameObject, "btn"));
			Set(ui, "item_temp", item);
			Set(ui, "giftBtns", new[] { Child(r, "gift100"), Child(r, "gift300"), Child(r, "gift500") });
		});
	}

	static void TaskPanels()
	{
		Prefab("Panel_TASK", r =>
		{
			TaskUI ui = r.AddComponent<TaskUI>();
			Set(ui, "descLabel", L(r, "desc"));
			Set(ui, "taskslider", Slider(r, "slider"));
			Set(ui, "closeBtn", Child(r, "close"));
			Set(ui, "refreshBtn", Child(r, "refresh"));
			Set(ui, "refreshLockSpr", S(r, "lock"));
			Set(ui, "goBtn", Child(r, "go"));
			Set(ui, "icon1Spr", S(Child(r, "rwd1"), "icon"));
			Set(ui, "icon2Spr", S(Child(r, "rwd2"), "icon"));
			Set(ui, "icon1Lbl", L(r, "lbl1"));
			Set(ui, "icon2Lbl", L(r, "lbl2"));
		});
		Prefab("Panel_TaskRwd", r =>
		{
			TaskRwdUI ui = r.AddComponent<TaskRwdUI>();
			Set(ui, "okBtn", Child(r, "ok"));
			Set(ui, "iconSpr1", S(Child(r, "rwd1"), "icon"));
			Set(ui, "iconLbl1", L(r, "lbl1"));
			Set(ui, "iconSpr2", S(Child(r, "rwd2"), "icon"));
			Set(ui, "iconLbl2", L(r, "lbl2"));
		});
	}

	/// <summary>A registered player, as the title scene's login leaves it.</summary>
	UserData Register()
	{
		StartServer();
		UserData ud = Launch();
		LoginUtils.Instance.IsGoRegister();
		LoginUtils.Instance.OnGoRegister();
		Pump(() => ud.baseData.isRegister, "registration");
		return ud;
	}

	/// <summary>The main menu's top bar (MainMenuCommon) with its PanelManager and the mail panel.</summary>
	static MainMenuCommon Menu()
	{
		if (PanelManager.S == null)
		{
			Panels();
			MailPanel();
		}
		MainMenuCommon menu = null;
		Scene("MainMenu", r =>
		{
			menu = r.AddComponent<MainMenuCommon>();
			menu.timeLabel = L(r, "time");
			menu.closeBtn = Child(r, "close");
			foreach (string f in new[] { "BASE", "LEFT_BOTTOM", "RIGHT_BOTTOM", "taskTip" })
			{
				Set(menu, f, Child(r, f));
			}
			foreach (string f in new[] { "crayonLabel", "diamondLabel", "entranceLabel" })
			{
				Set(menu, f, L(r, f));
			}
			Set(menu, "goldLabel", L(Child(Child(r, "top"), "gold"), "label"));
			GameObject badge = Child(r, "mailCnt");
			L(badge, "label");
			Set(menu, "mailCntObj", badge);
		});
		return menu;
	}

	static UIMailDragItem[] Rows(GameObject grid)
	{
		return grid.GetComponentsInChildren<UIMailDragItem>(true);
	}

	static void MailPanel()
	{
		Prefab("Panel_Mail", r =>
		{
			UIMailUI ui = r.AddComponent<UIMailUI>();
			foreach (string f in new[] { "closeObj", "logoutBtn", "allBtn", "grid_null" })
			{
				Set(ui, f, Child(r, f));
			}
			Set(ui, "grid", W<UIPanel>(r, "grid").gameObject);
			UIMailDragItem row = W<UIMailDragItem>(r, "drag_temp");
			foreach (string f in new[] { "titleLabel", "descLabel", "timeLabel", "amountLabel" })
			{
				Set(row, f, L(row.gameObject, f));
			}
			foreach (string f in new[] { "headSpr", "iconSpr", "amountSpr" })
			{
				Set(row, f, S(row.gameObject, f));
			}
			Set(ui, "drag_temp", row);
			GameObject tabs = Child(r, "tabs");
			Set(ui, "tabs", new[] { W<UITab>(tabs, "friend"), W<UITab>(tabs, "system"), W<UITab>(tabs, "notice") });
			foreach (string f in new[] { "friendCntObj", "sysCntObj" })
			{
				GameObject badge = Child(r, f);
				L(badge, "label");
				Set(ui, f, badge);
			}
		});
	}

	/// <summary>Best scores of players of the whole board; the player holds place mine (scores 99000, 98900, ...).</summary>
	void Board(string me, int players, int mine)
	{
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

	/// <summary>The main menu's world board (the rank list and its row template) and the rank prize panel.</summary>
	static PlayerRankView RankView()
	{
		Panels();
		Prefab("WorldRank_Reward", r =>
		{
			GameObject v = Child(r, "view");
			v.AddComponent<RankRewardView>();
			foreach (string f in new[] { "Name", "Score", "Rank" })
			{
				L(v, f);
			}
			W<HttpImageView>(v, "Player_portrait");
			S(v, "Player_portrait_default");
			S(v, "Medal");
			L(r, "RankNum");
			L(r, "rewardLabel");
			S(r, "rewardItem");
		});
		PlayerRankView view = null;
		Scene("Panel_RankList", r =>
		{
			GameObject t = Child(r, "item_template");
			t.AddComponent<PlayerRankItem>();
			t.AddComponent<BoxCollider>();
			foreach (string f in new[] { "Name", "Score", "Rank", "char_level" })
			{
				L(t, f);
			}
			W<HttpImageView>(t, "Player_portrait");   // no texture widget: no portrait is fetched
			foreach (string f in new[] { "Player_portrait_default", "Character_Portrait", "Medal", "item_bg", "item_bg2", "Bg" })
			{
				S(t, f);
			}
			view = W<UIGrid>(r, "Grid").gameObject.AddComponent<PlayerRankView>();
		});
		return view;
	}

	static int[] RankRows(PlayerRankView view)
	{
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
		Tap((GameObject)Get(ui, "okBtn"));
		return ui;
	}

	static void ExchangePanel()
	{
		Prefab("Panel_Setting", r =>
		{
			SettingDlg dlg = r.AddComponent<SettingDlg>();
			foreach (string f in new[] { "closeBtn", "loginBtn", "logoutBtn", "exchangecodeBtn" })
			{
				Set(dlg, f, Child(r, f));
			}
			Set(dlg, "smoothToggle", W<ToggleUIImage>(r, "smooth"));
			Set(dlg, "useridLabel", L(r, "userid"));
		});
		Prefab("Panel_ExchangeCode", r =>
		{
			ExchangeCodeUI ui = r.AddComponent<ExchangeCodeUI>();
			Set(ui, "input", W<UIInput>(r, "input"));
			Set(ui, "okBtn", Child(r, "ok"));
			Set(ui, "cancelBtn", Child(r, "cancel"));
		});
	}
}
