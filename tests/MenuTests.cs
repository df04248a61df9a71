// Main-menu hub, endless setup, level map, level ready, pause, debug hooks.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a save with Played, builds a scene through Program.BuildScene, drives it with
/// Tap, Engine.Frame and Engine.Run, and then checks the open panels through PanelManager.S and the
/// stored base data through Saved.
/// </summary>
public class MenuTests : GameTest
{
	// ---- the main-menu hub

	[Fact]
	public void TheHubShowsTheSavedCurrenciesReopensTheMapAndCountsUnreadMail()
	{
		// The server starts before the save is made so the mails added to server.Store exist when
		// the hub asks for them. The third mail is addressed to another user, so only two count
		// toward the expected "2".
		StartServer();
		UserData ud = Played();
		ud.baseData.coinNum = 1234;
		ud.baseData.sumDiamondNum = 56;
		// Every edit to baseData in these tests is followed by RefreshBase before any scene reads
		// the save.
		ud.RefreshBase();
		server.Store.AddMail(GameServer.Instance.UserID, "2", "admin", "hello", "102", "10");
		server.Store.AddMail(GameServer.Instance.UserID, "1", "friend", "hi", "", "");
		server.Store.AddMail("someone-else", "2", "admin", "not yours", "", "");
		// With the menu state set to MAP, the hub reopens the level map on load. The check for
		// PANEL_LEVEL_MAP below depends on this.
		GameState.S.mainmuenuState = MainMenuState.MAP;

		GameObject ui = MainMenuScene();
		// The mail comes back through a request, so frames run until the system message list
		// fills. Only then are the labels read.
		Until(() => MainMenuCommon.S.sysMessageArray.Count > 0);

		Assert.Equal("1234", Label(ui, "Top/gold/bg/goldLabel"));
		Assert.Equal("56", Label(ui, "Top/diamondLabel"));
		Assert.True(PanelManager.S.ContainActive(PanelID.PANEL_LEVEL_MAP));
		// The BASE group stays hidden while the map panel is open over the hub.
		Assert.False(ui.transform.FindChild("Top/BASE").gameObject.activeSelf);
		Assert.Equal("2", Label(ui, "Top/mailCntObj/Label"));
	}

	/// <summary>
	/// Only one pop-up is expected in each case. The cases are: gold VIP with the reward not yet
	/// taken and not signed; neither VIP nor signed; and signed but not VIP. Together they show the
	/// order: the VIP reward, then signing, then the notice.
	/// </summary>
	[Theory]
	[InlineData("vip")]
	[InlineData("sign")]
	[InlineData("notice")]
	public void TheDaysFirstPopUpFollowsTheCodesOrder(string expected)
	{
		UserData ud = Played();
		ud.exData1.isGoldVip = expected == "vip";
		ud.exData1.hasGetVipRwd = false;
		ud.baseData.hasSigned = expected == "notice" ? 1 : 0;
		ud.RefreshBase();

		MainMenuScene();
		// One frame gives the hub time to open its first pop-up.
		Engine.Frame();

		Assert.Equal(expected == "vip", PanelManager.S.Contain(PanelID.PANEL_GOLDVIP));
		Assert.Equal(expected == "sign", PanelManager.S.Contain(PanelID.PANEL_SIGN));
		Assert.Equal(expected == "notice", PanelManager.S.Contain(PanelID.PANEL_NOTICEUI));
	}

	[Fact]
	public void EndlessModeIsRefusedUntilItIsUnlocked()
	{
		// Played never sets endlessUnlock; only OpenEndless does. So here the tap lands on the
		// lock: a pop-up, no PANEL_MAIN, and lockObj shown.
		Played();
		GameObject ui = MainMenuScene();
		Engine.Frame();

		Tap(ui.transform.FindChild("Base/BtnEndless").gameObject);

		Assert.True(PanelManager.S.ContainActive(PanelID.PANEL_POPUP));
		Assert.False(PanelManager.S.Contain(PanelID.PANEL_MAIN));
		Assert.True(ui.transform.FindChild("Base/lockObj").gameObject.activeSelf);
	}

	[Fact]
	public void TopBarButtonsOpenTheirStoresAndTheSuperGiftComesFirst()
	{
		Played();
		GameObject ui = MainMenuScene();
		Engine.Frame();
		// Button looks up a child of "Top/" named after the BtnType enum value.
		GameObject coin = Button(ui, UIBtnClick.BtnType.Btn_Coin);
		GameObject crayon = Button(ui, UIBtnClick.BtnType.Btn_Crayon);
		GameObject diamond = Button(ui, UIBtnClick.BtnType.Btn_Diamond);

		Tap(coin);
		Assert.True(PanelManager.S.ContainActive(PanelID.POPUP_STORE_COIN));
		Tap(crayon);
		Assert.True(PanelManager.S.ContainActive(PanelID.POPUP_STORE_POWER));
		Assert.False(PanelManager.S.ContainActive(PanelID.POPUP_STORE_COIN));
		// The diamond button needs one more frame before the super gift shows. The gift shows in
		// place of the diamond store, and closing it opens the store.
		Tap(diamond);
		Engine.Frame();
		Assert.True(PanelManager.S.ContainActive(PanelID.PANEL_SUPERGIFT));
		Assert.False(PanelManager.S.ContainActive(PanelID.POPUP_STORE_DIAMOND));
		Tap((GameObject)Get(PanelManager.S.GetPanel(PanelID.PANEL_SUPERGIFT).GetComponent<SuperGiftUI>(), "closeBtn"));
		Assert.True(PanelManager.S.ContainActive(PanelID.POPUP_STORE_DIAMOND));
		Assert.False(PanelManager.S.ContainActive(PanelID.PANEL_SUPERGIFT));

		// Once getSuperGift is 1, the diamond button goes straight to the store.
		UserData.Instance.baseData.getSuperGift = 1;
		Tap(diamond);
		Assert.False(PanelManager.S.ContainActive(PanelID.PANEL_SUPERGIFT));
		Assert.True(PanelManager.S.ContainActive(PanelID.POPUP_STORE_DIAMOND));
	}

	// ---- endless setup

	[Fact]
	public void TheEndlessStartSpendsOneEnergyAppliesTheLuckyCardAndLoadsTheRun()
	{
		UserData ud = Played();
		ud.baseData.crayonNum = 5;
		ud.baseData.luckyrwd_endless = 2;
		ud.RefreshBase();
		// chrPos 2 puts Masao in the third slot. The default character keeps slot 0 and slot 1
		// stays NONE.
		ud.FindCharacter(PlayerCharacter.CHR_Masao).chrPos = 2;
		ud.RefreshChrInfo(PlayerCharacter.CHR_Masao);

		MainMenu menu = OpenEndless();
		Assert.Equal(new[] { PlayerCharacter.CHR_DEFAULT, PlayerCharacter.NONE, PlayerCharacter.CHR_Masao }, Deck());
		GameObject start = (GameObject)Get(menu, "startGameBtn");

		// The first tap only moves menuState to ITEM and spends nothing, so crayonNum is still 5.
		// The second tap starts the run. Three seconds let the Loading scene come in.
		Tap(start);
		Assert.Equal(MainMenu.MenuState.ITEM, menu.menuState);
		Assert.Equal(5, ud.baseData.crayonNum);
		Tap(start);
		Engine.Run(3f);

		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal("Main", Loading.next_load_scene);
		BaseData saved = Saved();
		// Energy drops 5 → 4 and the lucky card count drops 2 → 0, both read from the stored save
		// rather than memory.
		Assert.Equal(4, saved.crayonNum);
		Assert.Equal(0, saved.luckyrwd_endless);
		Assert.Equal(1, Relaunch().playerItems[503].count);
	}

	[Fact]
	public void WithoutEnergyTheSecondPressOpensTheEnergyStoreAndStartsNothing()
	{
		UserData ud = Played();
		ud.baseData.crayonNum = 0;
		ud.RefreshBase();
		MainMenu menu = OpenEndless();
		GameObject start = (GameObject)Get(menu, "startGameBtn");

		// The first tap goes to the item step. The second tap finds zero energy and opens the
		// energy store, and nothing loads.
		Tap(start);
		Tap(start);
		Engine.Run(3f);

		Assert.True(PanelManager.S.ContainActive(PanelID.POPUP_STORE_POWER));
		Assert.False(PanelManager.S.Contain(PanelID.PANEL_LOADUI));
		Assert.NotEqual("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void AnEmptyDeckRunsWithTheDefaultCharacter()
	{
		UserData ud = Played();
		// chrPos −1 takes the default character off the deck. The endless screen still fills slot
		// 0 with it and leaves the other two slots NONE.
		ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).chrPos = -1;
		ud.RefreshChrInfo(PlayerCharacter.CHR_DEFAULT);

		OpenEndless();

		Assert.Equal(new[] { PlayerCharacter.CHR_DEFAULT, PlayerCharacter.NONE, PlayerCharacter.NONE }, Deck());
	}

	[Fact]
	public void TheBonusShownFollowsCharacterLevelsPetsAndVip()
	{
		UserData ud = Played();
		CharacterData masao = ud.FindCharacter(PlayerCharacter.CHR_Masao);
		masao.chrPos = 1;
		masao.SetLv(3);
		ud.RefreshChrInfo(PlayerCharacter.CHR_Masao);
		ud.exData2.petIdRun = 1;
		ud.RefreshBase();
		MainMenu menu = OpenEndless();
		UILabel score = (UILabel)Get(menu, "addScoreLabel");
		UILabel coin = (UILabel)Get(menu, "addGoldLabel");

		// Levels 1 and 3 add 5 and 15 per mille each; the run pet adds 5% to the score.
		Assert.Contains("+7%", score.text);
		Assert.Contains("+2%", coin.text);

		// Gold VIP adds ten points to both labels: 7 → 17 and 2 → 12. Refresh redraws the labels
		// from the changed save.
		ud.exData1.isGoldVip = true;
		menu.Refresh();
		Assert.Contains("+17%", score.text);
		Assert.Contains("+12%", coin.text);
	}

	// ---- the level map

	[Fact]
	public void TheMapOpensOnTheLevelAfterTheClearedOnesAndLocksTheLevelsPastIt()
	{
		UserData ud = Played();
		// With 101 and 102 cleared, 103 is the current level and shows the general icon. 104 shows
		// the empty icon and is locked.
		Clear(ud, 3, 101, 102);

		OpenMap();
		Assert.Equal("level_general", Icon(103));
		Assert.Equal("level_empty", Icon(104));

		Tap(Point(104).gameObject);
		// PopupText fails the test unless the pop-up panel is active before its text is read.
		Assert.Equal(TextResManager.instance.Get("UI_LOCKED"), PopupText());
		Assert.False(PanelManager.S.Contain(PanelID.PANEL_LEVEL_READY));

		Tap(Point(103).gameObject);
		Assert.True(PanelManager.S.ContainActive(PanelID.PANEL_LEVEL_READY));
		Assert.False(PanelManager.S.ContainActive(PanelID.PANEL_LEVEL_MAP));
		// A tap on an open point sets GameApp.levelId to that point's level.
		Assert.Equal(103, GameApp.levelId);
	}

	[Theory]
	[InlineData(25, true)]
	[InlineData(5, false)]
	public void AStarLockedLevelOpensForTenDiamonds(int diamonds, bool opens)
	{
		UserData ud = Played();
		ud.baseData.sumDiamondNum = diamonds;
		ud.RefreshBase();
		// One star each on 101 and 102 plus zero on 103 gives the two stars the existing comment
		// counts.
		Clear(ud, 1, 101, 102);
		Clear(ud, 0, 103);
		OpenMap();

		// Level 104 needs 3 stars on the map (S_3); the cleared levels have 2.
		Tap(Point(104).gameObject);
		Assert.False(PanelManager.S.Contain(PanelID.PANEL_LEVEL_READY));
		// This confirms the unlock offer. With 25 diamonds, 10 are spent (25 → 15) and "104" is
		// saved to unLimitedLevels. With 5 diamonds, nothing changes.
		Call(MessagePopup.instance, "SendOkMessage");

		Assert.Equal(opens, PanelManager.S.ContainActive(PanelID.PANEL_LEVEL_READY));
		BaseData saved = Saved();
		Assert.Equal(opens ? 15 : 5, saved.sumDiamondNum);
		Assert.Equal(opens, saved.unLimitedLevels.Contains("104"));
	}

	/// <summary>
	/// Level 108 uses freeDayEntrance and level 109 uses goldEntrance. Without a pass, 108 needs 30
	/// tickets and 109 needs 20; one fewer is refused. In every case the ticket and pass counts are
	/// unchanged afterwards.
	/// </summary>
	[Theory]
	[InlineData(108, 1, 0, true)]
	[InlineData(108, 0, 30, true)]
	[InlineData(108, 0, 29, false)]
	[InlineData(109, 1, 0, true)]
	[InlineData(109, 0, 20, true)]
	[InlineData(109, 0, 19, false)]
	public void ChallengeAndGoldEntriesNeedAFreePassOrTicketsWhichAreOnlyChecked(int level, int free, int tickets, bool opens)
	{
		UserData ud = Played();
		ud.baseData.freeDayEntrance = level == 108 ? free : 0;
		ud.exData.goldEntrance = level == 109 ? free : 0;
		ud.baseData.entrainceNum = tickets;
		// Clearing 101 through 107 moves the current level onto map 2.
		Clear(ud, 3, 101, 102, 103, 104, 105, 106, 107);
		GameMap map = OpenMap();
		// The map opens on map 2 (current level 201); the player turns it back to map 1.
		GameObject ball = ((UISprite)Get(map, "mapSpr")).gameObject;
		Assert.Equal(2, GameMap.rotateMapID);
		// A 500-pixel horizontal drag followed by a release turns the map ball from map 2 to map
		// 1.
		UIEventListener.Get(ball).onDrag(ball, new Vector2(500f, 0f));
		UIEventListener.Get(ball).onPress(ball, false);
		Assert.Equal(1, GameMap.rotateMapID);

		Tap(level == 108 ? Point(108).gameObject : (GameObject)Get(map, "goldEntranceBtn"));
		Engine.Frame();
		GameObject entry = PanelManager.S.GetPanel(level == 108 ? PanelID.PANEL_LEVEL_ENTRANCE : PanelID.PANEL_GOLD_ENTRANCE);
		Tap((GameObject)Get(level == 108 ? (object)entry.GetComponent<LevelEntranceUI>() : entry.GetComponent<LevelGoldEntrance>(), "btn_in"));

		Assert.Equal(opens, PanelManager.S.ContainActive(PanelID.PANEL_LEVEL_READY));
		// On a refusal, levelId is expected to read 101 rather than the level tapped, and the
		// entrance store opens instead.
		Assert.Equal(opens ? level : 101, GameApp.levelId);
		Assert.Equal(!opens, PanelManager.S.ContainActive(PanelID.POPUP_STORE_ENTRANCE));
		Assert.Equal(tickets, ud.baseData.entrainceNum);
		Assert.Equal(free, level == 108 ? ud.baseData.freeDayEntrance : ud.exData.goldEntrance);
	}

	[Fact]
	public void TheStarChestGivesTheStagesCharacterOnce()
	{
		UserData ud = Played();
		// 2 + 3 × 3 = 11 stars across the five stage-one levels.
		Clear(ud, 2, 101);
		Clear(ud, 3, 102, 103, 104);
		GameMap map = OpenMap();
		GameObject cage = ((UISprite)Get(map, "cageSpr")).gameObject;

		// 11 stars of 15: the chest only tells what it holds.
		Tap(cage);
		Assert.False(PanelManager.S.Contain(PanelID.PANEL_LEVEL_RWD));
		Assert.True(PanelManager.S.Contain(PanelID.PANEL_LEVEL_RWD_NOTICE));
		// The title carries the shortfall 15 − 11 = 4.
		Assert.Equal("当前你还差4个星星你就可以获得：", ((UILabel)Get(PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_RWD_NOTICE).GetComponent<LevelRwdNotice>(), "titleLabel")).text);

		// Clearing 101 again with 3 stars and adding 105 brings the total to 3 × 5 = 15, enough to
		// open the chest.
		Clear(ud, 3, 101, 105);
		Tap(cage);
		Engine.Frame();
		GameObject rwd = PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_RWD);
		Tap((GameObject)Get(rwd.GetComponent<MapRwdUI>(), "btn_ok"));
		Assert.False(rwd.activeSelf);
		// After btn_ok, a further tap on the cage does not bring the reward panel back.
		Tap(cage);
		Assert.False(rwd.activeSelf);

		ud = Relaunch();
		// After the relaunch, stage 1's giveChr character is unlocked and map reward 1 is
		// recorded.
		Assert.True(ud.FindCharacter((PlayerCharacter)StageManager.S.dic[1].giveChr).unlockCheck);
		Assert.True(ud.GetMapRwd(1));
	}

	[Theory]
	[InlineData(104, 0)]
	[InlineData(105, 1)]
	public void ClearingMapOnePositionFiveUnlocksEndless(int cleared, int unlocked)
	{
		UserData ud = Played();
		// With cleared = 104, level 104 is just written twice, leaving four cleared levels and
		// endlessUnlock 0. With 105, the fifth point is cleared and the flag becomes 1.
		Clear(ud, 3, 101, 102, 103, 104, cleared);

		// Opening the map is enough to write the unlock to the stored save.
		OpenMap();

		Assert.Equal(unlocked, Saved().endlessUnlock);
	}

	// ---- level ready and start

	[Fact]
	public void ALevelStartSpendsOneEnergyAppliesTheLuckyCardAndLoadsTheRun()
	{
		UserData ud = Played();
		ud.baseData.crayonNum = 5;
		ud.baseData.luckyrwd_level = 1;
		ud.exData2.selChr_Level_General = (int)PlayerCharacter.CHR_Masao;
		ud.RefreshBase();
		Clear(ud, 3, 101, 102);
		OpenMap();
		Tap(Point(103).gameObject);
		Engine.Frame();

		// The start button is tapped twice, yet energy drops by exactly one (5 → 4). The run deck
		// holds the saved general pick followed by stage 1's character.
		Tap(ReadyButton("startGameBtn"));
		Tap(ReadyButton("startGameBtn"));
		Engine.Run(3f);

		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal("Main", Loading.next_load_scene);
		Assert.Equal(new[] { PlayerCharacter.CHR_Masao, (PlayerCharacter)StageManager.S.dic[1].character }, Deck());
		Assert.Equal(MainState.NORMAL, GameState.S.mainState);
		Assert.Equal(10, GameApp.extScoreAdd);
		BaseData saved = Saved();
		Assert.Equal(4, saved.crayonNum);
		Assert.Equal(0, saved.luckyrwd_level);
	}

	/// <summary>
	/// The expected tickets left are: free day, 30 → 30; no pass on 108, 45 − 30 = 15; gold pass,
	/// 20 → 20; no pass on 109, 25 − 20 = 5.
	/// </summary>
	[Theory]
	[InlineData(108, 1, 0, 30, 30)]
	[InlineData(108, 0, 0, 45, 15)]
	[InlineData(109, 0, 1, 20, 20)]
	[InlineData(109, 0, 0, 25, 5)]
	public void ChallengeAndGoldLevelsTakeTheirEntryOnceEvenOnADoubleTap(int level, int free, int pass, int tickets, int ticketsLeft)
	{
		UserData ud = Played();
		ud.baseData.freeDayEntrance = free;
		ud.exData.goldEntrance = pass;
		ud.baseData.entrainceNum = tickets;
		ud.RefreshBase();
		OpenReady(level);

		Tap(ReadyButton("startGameBtn"));
		Tap(ReadyButton("startGameBtn"));
		Engine.Run(3f);

		Assert.Equal("Loading", Application.loadedLevelName);
		BaseData saved = Saved();
		Assert.Equal(ticketsLeft, saved.entrainceNum);
		Assert.Equal(0, saved.freeDayEntrance);
		// The free day and the gold pass are both spent to 0 even when tickets were untouched.
		Assert.Equal(0, ud.exData.goldEntrance);
		// Gold levels are run alone.
		Assert.Equal(level == 109 ? 1 : 2, GameApp.player_deck.Count);
	}

	[Theory]
	[InlineData("energy")]
	[InlineData("character level")]
	[InlineData("tickets")]
	[InlineData("gold tickets")]
	public void AStartIsRefusedWithoutWhatTheLevelNeeds(string lacking)
	{
		UserData ud = Played();
		ud.baseData.crayonNum = lacking == "energy" ? 0 : 5;
		ud.baseData.freeDayEntrance = 0;
		ud.exData.goldEntrance = 0;
		// The ticket cases sit one short: 29 of the 30 needed for 108, and 19 of the 20 for 109.
		ud.baseData.entrainceNum = lacking == "tickets" ? 29 : 19;
		ud.exData2.selChr_Level_Diff = (int)PlayerCharacter.CHR_DEFAULT;
		ud.exData2.selChr_Level_Diff2 = (int)PlayerCharacter.CHR_Masao;
		ud.RefreshBase();
		// The character-level case uses level 116 in Difficult mode. Neither saved pick has been
		// levelled there.
		int level = lacking == "character level" ? 116 : lacking == "tickets" ? 108 : lacking == "gold tickets" ? 109 : 103;
		OpenReady(level, lacking == "character level" ? LevelMode.Difficult : LevelMode.General);

		Tap(ReadyButton("startGameBtn"));
		Engine.Run(3f);

		Assert.False(PanelManager.S.Contain(PanelID.PANEL_LOADUI));
		Assert.NotEqual("Loading", Application.loadedLevelName);
		// A refused start leaves the tickets as they were.
		Assert.Equal(lacking == "tickets" ? 29 : 19, ud.baseData.entrainceNum);
		Assert.Equal(lacking == "energy", PanelManager.S.Contain(PanelID.POPUP_STORE_POWER));
		Assert.Equal(lacking.Contains("tickets"), PanelManager.S.Contain(PanelID.PANEL_POPUP));
		// The energy and character-level cases show a notice. The two ticket cases show a pop-up
		// instead.
		Assert.Equal(!lacking.Contains("tickets"), PanelManager.S.Contain(PanelID.POPUP_NOTICE));
	}

	[Fact]
	public void HardLevelsRunTheTwoSavedPicksAndOneOfThemMeetingTheLevelIsEnough()
	{
		UserData ud = Played();
		ud.exData2.selChr_Level_Diff = (int)PlayerCharacter.CHR_DEFAULT;
		ud.exData2.selChr_Level_Diff2 = (int)PlayerCharacter.CHR_Masao;
		ud.RefreshBase();
		CharacterData masao = ud.FindCharacter(PlayerCharacter.CHR_Masao);
		// Only Masao reaches level 10, and the start still goes through with both picks in the
		// deck.
		masao.SetLv(10);
		ud.RefreshChrInfo(PlayerCharacter.CHR_Masao);
		OpenReady(116, LevelMode.Difficult);

		Tap(ReadyButton("startGameBtn"));
		Engine.Run(3f);

		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(new[] { PlayerCharacter.CHR_DEFAULT, PlayerCharacter.CHR_Masao }, Deck());
	}

	// ---- pause, continue and quit

	[Fact]
	public void PauseStopsTheRunAndContinueResumesAfterTheCountdown()
	{
		Played();
		GameApp.gameMode = GameMode.EndlessMode;
		PauseMenu menu = RunScene();
		GUI_Controller gui = GlobalObjects.GameManager.GetComponent<GUI_Controller>();
		GameObject overlay = (GameObject)Get(menu, "offsetObj");

		// The pause sets timeScale to 0, stops scrolling and shows the overlay.
		Call(gui, "OnPauseClick");
		Engine.Frame();
		Assert.True(GameApp.isPaused());
		Assert.Equal(0f, Time.timeScale);
		Assert.False(GamePlay.isEnableScroll());
		Assert.True(overlay.activeSelf);

		// Continue hides the overlay but keeps timeScale at 0 while the countdown animation plays.
		// After one second of run time, timeScale is back to 1 and scrolling is enabled again.
		Tap((GameObject)Get(menu, "btnContinue"));
		Engine.Frame();
		Assert.False(overlay.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(gui.isPlayAni);
		Engine.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GamePlay.isEnableScroll());
		Assert.False(gui.isPlayAni);
	}

	[Theory]
	[InlineData("tutorial")]
	[InlineData("warp")]
	[InlineData("skill banner")]
	public void PauseIsBlockedWhereTheCodeBlocksIt(string during)
	{
		UserData ud = Played();
		// tutorialProgress 0 puts the run in the tutorial. The other two cases pass the tutorial
		// and block the pause in other ways.
		ud.baseData.tutorialProgress = during == "tutorial" ? 0 : 1;
		RunScene();
		if (during == "warp")
		{
			GlobalObjects.GameMain.playFSM.current_state = PlayCharacterFSM.PlayState.WarpToSpace;
		}
		if (during == "skill banner")
		{
			PanelManager.S.Load(PanelID.GAME_ACTION);
		}

		Call(GlobalObjects.GameManager.GetComponent<GUI_Controller>(), "OnPauseClick");

		// In each case OnPauseClick leaves the game running at timeScale 1.
		Assert.False(GameApp.isPaused());
		Assert.Equal(1f, Time.timeScale);
	}

	[Theory]
	[InlineData("btnGoMainMenu", 103, MainMenuState.READY_ENDLESS_ITEMS)]
	[InlineData("btnGoMainMenu2", 103, MainMenuState.MAP_READY)]
	[InlineData("btnGoReady2", 103, MainMenuState.READY_LEVEL)]
	[InlineData("btnGoReady", 109, MainMenuState.MAP_READY)]
	public void QuitReturnsToTheMenuPanelTheButtonNames(string button, int level, MainMenuState state)
	{
		Played();
		// Buttons ending in "2" and level 109 run in LevelModel; the rest run in EndlessMode.
		GameApp.gameMode = button.EndsWith("2") || level == 109 ? GameMode.LevelModel : GameMode.EndlessMode;
		GameApp.levelId = level;
		PauseMenu menu = RunScene();
		// RunScene built the run scene directly. From here, the scene load triggered by the quit
		// button goes through Program.BuildScene as well.
		Engine.SceneLoader = Program.BuildScene;

		Tap((GameObject)Get(menu, button));
		Engine.Run(2f);

		Assert.Equal(state, GameState.S.mainmuenuState);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// READY_ENDLESS_ITEMS maps to the endless panel, MAP_READY to the ready panel, and
		// READY_LEVEL to the map.
		string panel = state == MainMenuState.READY_ENDLESS_ITEMS ? PanelID.PANEL_MAIN : state == MainMenuState.MAP_READY ? PanelID.PANEL_LEVEL_READY : PanelID.PANEL_LEVEL_MAP;
		Assert.True(PanelManager.S.ContainActive(panel));
	}

	// ---- debug hooks

	[Fact]
	public void HoldingTheDebugWidgetOverThreeSecondsAddsThreeHundredDiamonds()
	{
		Played();
		GameObject ui = MainMenuScene();
		GameObject widget = ui.transform.FindChild("Base/TestAddDia").gameObject;

		// A 2.5-second hold adds nothing. Only the 3.1-second hold adds 300 diamonds, and the top
		// label shows them.
		widget.SendMessage("OnPress", true);
		Engine.Run(2.5f);
		widget.SendMessage("OnPress", false);
		Assert.Equal(0, Saved().sumDiamondNum);

		widget.SendMessage("OnPress", true);
		Engine.Run(3.1f);
		widget.SendMessage("OnPress", false);
		Assert.Equal(300, Saved().sumDiamondNum);
		Assert.Equal("300", Label(ui, "Top/diamondLabel"));
	}

	[Fact]
	public void F4OnTheEndlessScreenPlaysTheSlotUnlockAndOpensTheCharacterPanel()
	{
		Played();
		MainMenu menu = OpenEndless();
		GameObject effect = ((UISpriteAnimation)Get(menu, "lockAni")).transform.parent.gameObject;

		// F4 sits in keysUp for exactly one frame, so it counts as a single release.
		Input.keysUp.Add(KeyCode.F4);
		Engine.Frame();
		Input.keysUp.Remove(KeyCode.F4);
		// The unlock effect shows at once. After half a second it is hidden and the character
		// panel is open.
		Assert.True(effect.activeSelf);
		Engine.Run(0.5f);

		Assert.False(effect.activeSelf);
		Assert.True(PanelManager.S.ContainActive(PanelID.PANEL_LEVEL_CHAR));
	}

	// ---- helpers: the save, the scene and the panels

	// A save past both tutorials, signed in today, as a returning player has it.
	static UserData Played()
	{
		UserData ud = Launch();
		ud.baseData.tutorialProgress = 1;
		ud.baseData.uiTutorialProgress = 1;
		// hasSigned 1 keeps the sign pop-up from opening. The pop-up test overrides it per case.
		ud.baseData.hasSigned = 1;
		ud.RefreshBase();
		// The title waits for the asset list and the notice images before it goes on.
		Until(() => AssetsManager.S.download);
		return ud;
	}

	// Runs frames until the condition holds (requests are real, so this may take real time).
	static void Until(Func<bool> done)
	{
		// The deadline is ten seconds of wall-clock time. The 1 ms sleep lets real requests
		// progress between frames, and the final assert fails the test if the condition never
		// held.
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(done());
	}

	// The run scene as the host builds it for the menu's deck, its first frame run; the pause
	// overlay's PauseMenu.
	static PauseMenu RunScene()
	{
		// The run scene is built from GameApp.player_deck, so one default character is added
		// first.
		GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
		Program.BuildScene("Main");
		Engine.Frame();
		return UnityEngine.Object.FindObjectOfType<PauseMenu>();
	}

	// Cleared levels with that many stars each, as the results screen saves them.
	static void Clear(UserData ud, int stars, params int[] levels)
	{
		foreach (int id in levels)
		{
			// The star count sets the three flags in order: 3 → 1, 1, 1; 2 → 1, 1, 0; 0 → all 0.
			// Each level's score is 1000. A repeated id overwrites the earlier entry.
			ud.levelItems[id] = new LevelData(id, stars > 0 ? 1 : 0, stars > 1 ? 1 : 0, stars > 2 ? 1 : 0, 1000);
		}
		ud.RefreshLevel();
	}

	// The player taps the adventure button on the hub; Panel_LevelMap opens.
	static GameMap OpenMap()
	{
		GameObject ui = MainMenuScene();
		Engine.Frame();
		Tap(ui.transform.FindChild("Base/BtnLevel").gameObject);
		Engine.Frame();
		return PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_MAP).GetComponent<GameMap>();
	}

	// Back from a level run to its ready screen (MAP_READY), as the pause menu and results leave it.
	static LevelReadyUI OpenReady(int level, LevelMode mode = LevelMode.General)
	{
		GameApp.levelMode = mode;
		GameApp.levelId = level;
		// MAP_READY makes the hub open straight onto PANEL_LEVEL_READY for levelId and levelMode.
		GameState.S.mainmuenuState = MainMenuState.MAP_READY;
		MainMenuScene();
		Engine.Frame();
		return PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_READY).GetComponent<LevelReadyUI>();
	}

	static GameObject ReadyButton(string field)
	{
		return (GameObject)Get(PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_READY).GetComponent<LevelReadyUI>(), field);
	}

	static MapItem Point(int level)
	{
		foreach (MapItem item in ((GameObject)Get(PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_MAP).GetComponent<GameMap>(), "levelParent")).GetComponentsInChildren<MapItem>())
		{
			if (item.levelid == level)
			{
				return item;
			}
		}
		// A level with no point on the open map throws, so a typo fails the test loudly.
		throw new Exception("no map point " + level);
	}

	static string Icon(int level)
	{
		return ((UISprite)Get(Point(level), "iconSpr")).spriteName;
	}

	static string PopupText()
	{
		Assert.True(PanelManager.S.ContainActive(PanelID.PANEL_POPUP));
		return ((UILabel)Get(MessagePopup.instance, "msg")).text;
	}

	// The player taps the endless button on the hub (endless unlocked); Panel_Main opens.
	static MainMenu OpenEndless()
	{
		UserData.Instance.baseData.endlessUnlock = 1;
		UserData.Instance.RefreshBase();
		GameObject ui = MainMenuScene();
		Engine.Frame();
		Tap(ui.transform.FindChild("Base/BtnEndless").gameObject);
		Engine.Frame();
		return PanelManager.S.GetPanel(PanelID.PANEL_MAIN).GetComponent<MainMenu>();
	}

	static BaseData Saved()
	{
		// A fresh BaseData is read from Database, so the asserts check what was written, not the
		// in-memory copy.
		BaseData bd = new BaseData();
		bd.readUserData(Database.S.Get(DataType.BASE));
		return bd;
	}

	static PlayerCharacter[] Deck()
	{
		return GameApp.player_deck.ConvertAll(d => d.chr).ToArray();
	}

	static string Label(GameObject root, string path)
	{
		return root.transform.FindChild(path).GetComponent<UILabel>().text;
	}

	static GameObject Button(GameObject ui, UIBtnClick.BtnType type)
	{
		return ui.transform.FindChild("Top/" + type).gameObject;
	}

	// The main-menu scene's script objects, as the host builds them.
	static GameObject MainMenuScene()
	{
		Program.BuildScene("MainMenu");
		// The camera under "UI Root" holds the Top and Base groups that the path lookups start
		// from.
		return GameObject.Find("UI Root/Camera");
	}
}
