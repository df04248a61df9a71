// The run, revive and relay, missions and results (with level 105's street boss),
// run rewards, score upload. The run scene ("Main") and its panels come from the host's
// builders; the physics engine's part (the runner and the boss's birds moving, landing and
// touching stage objects and each other) is played between frames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	// The engine's log, where the calls to the phone's billing side show.
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;

	public RunTests()
	{
		Console.SetOut(log);
	}

	public override void Dispose()
	{
		Console.SetOut(stdout);
		base.Dispose();
	}

	[Fact]
	public void EndlessRunStartsTheDeckRunnerStreamsTheMapAndSpendsAStartItem()
	{
		UserData ud = Launch();
		ud.AddItemCnt(503, 2);
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(10f);

		GameMainFSM main = GlobalObjects.GameMain;
		Assert.Equal("Shinchan", main.playChrObj.name);
		Assert.Equal(PlayerCharacter.CHR_DEFAULT, main.playChrObj.GetComponent<ChrInfo>().chr_code);
		Assert.Equal(PlayCharacterFSM.PlayState.Run, main.playFSM.state);
		Assert.True(GamePlay.stage_buff.buff_barrier);
		// The stage went on from the opening sections to the map's first group; its coins were picked up.
		Assert.Equal("group00-01", GlobalObjects.GameStage.mLevel);
		Assert.True(RunningRecorder.S.GetCoins() >= 8);
		Assert.True(RunningRecorder.S.GetBasicScore() >= 5 * RunningRecorder.S.GetCoins());
		// Each frame adds the run speed to the distance (48 units a metre).
		int dist = RunningRecorder.S.GetDisplayDist();
		Play(2f);
		Assert.InRange(RunningRecorder.S.GetDisplayDist() - dist, (int)GamePlay.run_speed * 120 / 48 - 1, (int)GamePlay.run_speed * 120 / 48 + 1);
		Assert.Equal(RunningRecorder.S.GetDisplayDist().ToString(), GameObject.Find("TEXT_Distance").GetComponent<UILabel>().text);

		ud = Relaunch();
		Assert.Equal(1, ud.playerItems[503].count);
	}

	// A start dash (item 515, 13 s) pulls the runner up to the scene's ActionG above the ground;
	// when it ends the runner comes down and runs on the ground.
	[Fact]
	public void AStartDashLiftsTheRunnerAboveTheGroundAndEndsWithItRunningOnTheGround()
	{
		UserData ud = Launch();
		ud.AddItemCnt(515, 1);
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(3f);
		PlayCharacterFSM runner = GlobalObjects.GameMain.playFSM;
		float top = GameObject.FindGameObjectsWithTag("Block")[0].collider.bounds.center.y;
		Assert.Equal(PlayCharacterFSM.PlayState.ActionMaskRun, runner.state);
		Assert.True(runner.collider.bounds.min.y > top + 50);

		Play(12f);
		Assert.Equal(PlayCharacterFSM.PlayState.Run, runner.state);
		Assert.InRange(runner.collider.bounds.min.y, top - 1, top + 2);
		Assert.DoesNotContain("[Exception]", log.ToString());
		Assert.False(Relaunch().playerItems.ContainsKey(515));
	}

	[Fact]
	public void PickupsChangeScoreCoinsFeverAndBuffsThatEndOnTime()
	{
		Launch();
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		int score = RunningRecorder.S.GetBasicScore();
		int coins = RunningRecorder.S.GetCoins();

		Pickup(StageObjectType.COIN5);
		Pickup(StageObjectType.SCORE10_1);
		Assert.Equal(coins + 1, RunningRecorder.S.GetCoins());
		Assert.Equal(score + 5 + 10, RunningRecorder.S.GetBasicScore());
		Assert.Equal(1, RunningRecorder.S.GetStrawberry(PlayerCharacter.PC_TOTAL));

		float magnet = GlobalObjects.GameMain.play_deck.GetFrontChracterData().magnetTime;
		Pickup(StageObjectType.ITEM_MAGNETIC);
		Assert.True(GamePlay.stage_buff.buff_mag);
		Play(magnet - 0.2f);
		Assert.True(GamePlay.stage_buff.buff_mag);
		Play(0.4f);
		Assert.False(GamePlay.stage_buff.buff_mag);

		// A trap takes the barrier instead of the runner.
		Pickup(StageObjectType.ITEM_BARRIER);
		Pickup(StageObjectType.TRAP1);
		Assert.False(GamePlay.stage_buff.buff_barrier);
		Assert.Equal(PlayCharacterFSM.PlayState.Run, GlobalObjects.GameMain.playFSM.state);

		// Every bonus letter starts the fever.
		List<StageObjectType> letters = new List<StageObjectType>(GlobalObjects.GameStage.bonus_letter_status.Keys);
		foreach (StageObjectType letter in letters)
		{
			Assert.False(GlobalObjects.GameMain.isFeverMode());
			Pickup(letter);
		}
		Assert.True(GlobalObjects.GameMain.isFeverMode());
		Assert.Equal(1, RunningRecorder.S.ferver_cnt);
		Assert.Equal(GamePlay.FEVER_GAUGE_MAX, GlobalObjects.GamePlayer.GetFeverPoint());
	}

	[Fact]
	public void TheLastRunnerDownIsRevivedForTenDiamondsThenTwentyAndShortOfThemTheCountdownEndsTheRun()
	{
		UserData ud = Launch();
		ud.baseData.sumDiamondNum = 25;
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		GameObject first = GlobalObjects.GameMain.playChrObj;

		Pickup(StageObjectType.TRAP1);
		Play(0.5f);
		GameRecoveryUI revive = UnityEngine.Object.FindObjectOfType<GameRecoveryUI>();
		Assert.Equal("10", ((UILabel)Get(revive, "diaLabel")).text);
		Tap(Widget<GameRecoveryUI>("okBtn"));
		Play(2f);
		Assert.Equal(15, ud.baseData.sumDiamondNum);
		Assert.False(revive.gameObject.activeSelf);
		// A new runner has come in and the run goes on.
		Assert.True(first == null && GlobalObjects.GameMain.playChrObj != null);
		Assert.True(GamePlay.isEnableScroll());
		WaitForRun();

		Pickup(StageObjectType.TRAP1);
		Play(0.5f);
		Assert.True(revive.gameObject.activeSelf);
		Assert.Equal("20", ((UILabel)Get(revive, "diaLabel")).text);
		Tap(Widget<GameRecoveryUI>("okBtn"));
		Assert.Contains("dkPayClicked", log.ToString());
		Play(6f);
		Assert.Equal(15, ud.baseData.sumDiamondNum);
		Assert.True(UnityEngine.Object.FindObjectOfType<GameQuasetEndUI>() != null);
		Assert.False((bool)Get(GlobalObjects.GameMain.GetComponent<Quest>().currMission, "isSuccess"));
	}

	[Fact]
	public void InALevelTheLastRunnerDownBringsTheTeamBackForTenDiamondsThenTwentyAndShortOfThemTheLevelFails()
	{
		UserData ud = Launch();
		ud.baseData.sumDiamondNum = 25;
		StartRun(GameMode.LevelModel, 101, PlayerCharacter.CHR_DEFAULT);
		Play(1f);
		GameObject first = GlobalObjects.GameMain.playChrObj;

		Pickup(StageObjectType.TRAP1);
		Play(0.5f);
		GameTeamRecoveryUI revive = UnityEngine.Object.FindObjectOfType<GameTeamRecoveryUI>();
		Assert.Equal("10", ((UILabel)Get(revive, "diaLabel")).text);
		Tap(Widget<GameTeamRecoveryUI>("okBtn"));
		Play(0.5f);
		Assert.Equal(15, ud.baseData.sumDiamondNum);
		Assert.False(revive.gameObject.activeSelf);
		// A new runner has come in and the run goes on (its entry skill carries it over traps).
		Assert.True(first == null && GlobalObjects.GameMain.playChrObj != null);
		int dist = RunningRecorder.S.GetDisplayDist();
		Play(1f);
		Assert.True(GamePlay.isEnableScroll() && RunningRecorder.S.GetDisplayDist() > dist);

		// It drops into a hole.
		Transform runner = GlobalObjects.GameMain.playFSM.transform;
		runner.position = new Vector3(runner.position.x, Stage.limit_min_y - 100f, runner.position.z);
		Play(1f);
		Assert.True(revive.gameObject.activeSelf);
		Assert.Equal("20", ((UILabel)Get(revive, "diaLabel")).text);
		Tap(Widget<GameTeamRecoveryUI>("okBtn"));
		Assert.Contains("dkPayClicked", log.ToString());
		Play(6f);
		Assert.Equal(15, ud.baseData.sumDiamondNum);
		Assert.False(revive.gameObject.activeSelf);
		Assert.True(UnityEngine.Object.FindObjectOfType<GameQuasetEndUI>() != null);
		Assert.False((bool)Get(GlobalObjects.GameMain.GetComponent<Quest>().currMission, "isSuccess"));
		// A failed level saves no record.
		Assert.False(ud.levelItems.ContainsKey(101));
	}

	[Fact]
	public void AFallenTeammateIsBroughtBackForFiveDiamondsThenTen()
	{
		UserData ud = Launch();
		ud.baseData.sumDiamondNum = 12;
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT, PlayerCharacter.CHR_Nene);
		Play(2f);
		SwitchGauge slot = UnityEngine.Object.FindObjectOfType<SwitchGauge>();

		for (int revive = 1; revive <= 2; revive++)
		{
			Pickup(StageObjectType.TRAP1);
			WaitForRun();
			Assert.Equal(1, GlobalObjects.GameMain.play_deck.Count());
			Tap(slot.gameObject);
			Engine.Frame();
			GameChrRecoveryUI panel = UnityEngine.Object.FindObjectOfType<GameChrRecoveryUI>();
			Assert.Equal((5 * revive).ToString(), ((UILabel)Get(panel, "diaLabel")).text);
			Tap(Widget<GameChrRecoveryUI>("buyObj"));
			WaitForRun();
		}
		// The first came back for 5; 7 diamonds were short of the second's 10.
		Assert.Equal(7, ud.baseData.sumDiamondNum);
		Assert.Contains("dkPayClicked", log.ToString());
	}

	[Fact]
	public void TheLastRunnerDownIsOfferedTheRelayAndTheEndDashEachSpendingItsItem()
	{
		UserData ud = Launch();
		ud.AddItemCnt(509, 1);
		ud.AddItemCnt(511, 1);
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		GameObject first = GlobalObjects.GameMain.playChrObj;

		Pickup(StageObjectType.TRAP1);
		Play(0.5f);
		GameSprintUI offer = UnityEngine.Object.FindObjectOfType<GameSprintUI>();
		Assert.Equal(SprintUIState.DOUBLE, offer.state);
		TapInFrame(Widget<GameSprintUI>("selBox2"));
		Play(0.5f);
		Assert.False(ud.playerItems.ContainsKey(511));
		Assert.True(first == null && GlobalObjects.GameMain.playChrObj != null);

		WaitForRun();
		Pickup(StageObjectType.TRAP1);
		Play(0.5f);
		Assert.True(offer.gameObject.activeSelf);
		Assert.Equal(SprintUIState.SINGLE, offer.state);
		Tap(Widget<GameSprintUI>("selBox1"));
		Play(0.5f);
		Assert.Equal(PlayCharacterFSM.PlayState.BuriburiRun, GlobalObjects.GameMain.playFSM.state);
		Assert.Equal(ActionType.ACTION_END_300, GlobalObjects.GameMain.actiontype);

		ud = Relaunch();
		Assert.False(ud.playerItems.ContainsKey(509) || ud.playerItems.ContainsKey(511));
	}

	[Fact]
	public void ALevelRunToTheFlagSavesStarsAndHighScoreAndCreditsTheCoinsAndTheFirstClearOnce()
	{
		UserData ud = Launch();
		StartRun(GameMode.LevelModel, 101, PlayerCharacter.CHR_DEFAULT);
		GameQuasetEndUI results = RunToResults();

		// Level 101: finish (S_0), 10 coins (102_10), a score of 500 (S_500); the map gives 12 coins.
		CurrMission missions = GlobalObjects.GameMain.GetComponent<Quest>().currMission;
		Assert.True(missions.isSuccess);
		Assert.Equal(12, missions.prograss2);
		int score = RunningRecorder.S.GetBasicScore();
		LevelData record = ud.levelItems[101];
		Assert.Equal(new int[] { 1, 1, 0, score }, new int[] { record.star1, record.star2, record.star3, record.highscore });
		int coins = GameTools.GetTotalCoin();
		Assert.Equal(coins, ud.baseData.coinNum);
		// The current task (Config/singletask 1) is to clear level 101.
		Assert.Equal(TaskType.LEVEL_PASS, TaskMgr.S.taskModel.type);
		Assert.Equal(1, ud.exData.taskDoneCnt);

		// After the count-up the first-clear reward (503_1) is offered; the coins are not credited again.
		Play(3f);
		Assert.Equal(coins, ud.baseData.coinNum);
		Tap(Widget<GameLevelRwd>("btn_OK"));
		Assert.Equal(1, ud.playerItems[503].count);
		Tap(Widget<GameQuasetEndUI>("backObj"));
		Assert.Equal(MainMenuState.MAP, GameState.S.mainmuenuState);
		Assert.Equal("MainMenu", Loading.next_load_scene);

		ud = Relaunch();
		Assert.Equal(coins, ud.baseData.coinNum);
		Assert.Equal(1, ud.levelItems[101].star2);
		Assert.Equal(score, ud.levelItems[101].highscore);
		Assert.Equal(1, ud.playerItems[503].count);
	}

	[Fact]
	public void AThreeStarClearCreditsThePickedCardOnceForItsItemDoubledForVip()
	{
		UserData ud = Launch();
		ud.exData1.isGoldVip = true;
		StartRun(GameMode.LevelModel, 101, PlayerCharacter.CHR_DEFAULT);
		Play(1f);
		for (int i = 0; i < 25; i++)
		{
			Pickup(StageObjectType.SCORE10_2);
		}
		RunToResults();
		Play(3f);

		GameRwdUI cards = UnityEngine.Object.FindObjectOfType<GameRwdUI>();
		RewardModel pick = (RewardModel)Get(cards, "sel");
		Assert.Equal(101, pick.levelid);
		Assert.InRange(cards.selCount, (int)(pick.number * pick.percent_min / 100f) * 2, (int)(pick.number * pick.percent_max / 100f) * 2);
		int[] before = { ud.baseData.coinNum, ud.baseData.sumDiamondNum, ud.playerItems.ContainsKey(503) ? ud.playerItems[503].count : 0 };
		List<int> items = new List<int>(ud.playerItems.Keys);
		Tap(((GameRwdItem[])Get(cards, "items"))[1].gameObject);
		Play(3f);

		int[] expected = (int[])before.Clone();
		expected[pick.item == 102 ? 0 : pick.item == 791 ? 1 : 2] += cards.selCount;
		ud = Relaunch();
		Assert.Equal(expected, new int[] { ud.baseData.coinNum, ud.baseData.sumDiamondNum, ud.playerItems.ContainsKey(503) ? ud.playerItems[503].count : 0 });
		// Nothing else was credited (the reward row's id is no item).
		items.Remove(503);
		Assert.Equal(items, new List<int>(ud.playerItems.Keys).FindAll(id => id != 503));
	}

	// A tap on the results while only the score still counts up skips to the reward cards; the level's
	// score is no endless best.
	[Fact]
	public void ASkipTapOnTheLevelResultsStillOffersTheCardsAndKeepsTheEndlessBest()
	{
		UserData ud = Launch();
		ud.baseData.lastWorldScore = 1;
		StartRun(GameMode.LevelModel, 101, PlayerCharacter.CHR_DEFAULT);
		GameApp.extScoreAdd = 20;   // the lucky card "Score +20%"
		Play(1f);
		for (int i = 0; i < 200; i++)
		{
			Pickup(StageObjectType.SCORE10_2);
		}
		for (int i = 0; i < 600 && !PanelManager.S.list.ContainsKey(PanelID.GAME_QUESTEND); i++)
		{
			Play(0.05f);
		}
		// The count-ups start with the results: the coins' ends first.
		GameQuasetEndUI results = PanelManager.S.list[PanelID.GAME_QUESTEND].GetComponent<GameQuasetEndUI>();
		for (int i = 0; i < 60 && ((UILabel)Get(results, "goldLabel")).GetComponent<AddNumberEff>() != null; i++)
		{
			Engine.Frame();
		}
		Assert.NotNull(((UILabel)Get(results, "scoreLabel")).GetComponent<AddNumberEff>());

		Tap(Widget<GameQuasetEndUI>("blackBg"));
		Play(1f);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameRwdUI>());
		Assert.Equal(1, Relaunch().baseData.lastWorldScore);
	}

	[Fact]
	public void EndlessResultsSavePetChipsAndUploadTheScoreAndABetterScoreMovesTheRank()
	{
		StartServer();
		UserData ud = Launch();
		LoginUtils.Instance.IsGoRegister();
		LoginUtils.Instance.OnGoRegister();
		Engine.Run(0.5f);
		string me = ud.baseData.userId;
		server.Store.Scores["others-1"] = new StandInServer.ScoreRecord { UserId = "others-1", Score = 3000 };
		server.Store.Scores["others-2"] = new StandInServer.ScoreRecord { UserId = "others-2", Score = 10 };

		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		Pickup(StageObjectType.PETCHIP);
		Pickup(StageObjectType.PETCHIP);
		GameRankUI rank = EndlessRunToRank();
		int score = GameTools.GetTotalScore();
		Assert.Equal(score, server.Store.Scores[me].Score);
		Assert.Equal("100|1", server.Store.Scores[me].Information);
		Assert.Equal("2", ((UILabel)Get(Get(rank, "worldObj"), "upCntLabel")).text);
		Assert.Equal(2, ud.baseData.lastWorldRank);
		Assert.Equal(score, ud.baseData.lastWorldScore);
		Assert.Equal(score, ud.baseData.todayWorldScore);
		Assert.True(UnityEngine.Object.FindObjectOfType<GamePetRwd>() != null);

		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		for (int i = 0; i < 150; i++)
		{
			Pickup(StageObjectType.SCORE10_2);
		}
		rank = EndlessRunToRank();
		Assert.Equal("1", ((UILabel)Get(Get(rank, "worldObj"), "upCntLabel")).text);

		ud = Relaunch();
		Assert.Equal(1, ud.baseData.lastWorldRank);
		int chips = 0;
		foreach (PetData pet in ud.petItems.Values)
		{
			Assert.True(PetManager.S.dic[pet.petid].collect > 0);
			chips += pet.count;
		}
		Assert.Equal(2, chips);
	}

	[Fact]
	public void OfflineTheEndlessResultsGoBackToTheMenu()
	{
		Launch();
		Application.internetReachability = NetworkReachability.NotReachable;
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		Pickup(StageObjectType.TRAP1);
		RunToResults();
		Play(3f);
		Tap(Widget<GameQuasetEndUI>("backObj"));
		Assert.Equal(MainMenuState.READY_ENDLESS, GameState.S.mainmuenuState);
		Assert.Equal("MainMenu", Loading.next_load_scene);
		Assert.Null(PanelManager.S.GetPanel(PanelID.GAME_RANK));
	}

	[Fact]
	public void TheStreetBossesFallToKickedBirdsTheFirstStartsTheSpaceTutorialTheMapsLastUnlocksTheSecondSlot()
	{
		UserData ud = Launch();
		BeatTheStreetBoss(105);
		// Ten birds (10 % each, Config/level damage) brought the boss down; the record keeps the
		// score as it stood when the last bird hit.
		Assert.Equal(10, RunningRecorder.S.get_score_item_cnt);
		CurrMission missions = GlobalObjects.GameMain.GetComponent<Quest>().currMission;
		Assert.True(missions.isSuccess && missions.prograss2 < 30 && missions.prograss3 >= 1000);
		LevelData record = ud.levelItems[105];
		Assert.Equal(new int[] { 1, 0, 1, RunningRecorder.S.GetBasicScore() - 200 }, new int[] { record.star1, record.star2, record.star3, record.highscore });
		Assert.Equal(GameTools.GetTotalCoin(), ud.baseData.coinNum);
		// A boss in the middle of the map opens no card slot.
		Assert.Equal("1-0-0", ud.baseData.unlockSlot);
		Assert.Equal(0, ud.baseData.firToBossLevel);

		Play(3f);
		Tap(Widget<GameLevelRwd>("btn_OK"));
		Assert.Equal(1, ud.playerItems[507].count);
		// Back starts the space-boss tutorial run with the astronaut.
		Tap(Widget<GameQuasetEndUI>("backObj"));
		Assert.Equal("MainSip", Loading.next_load_scene);
		Assert.True(GameApp.comeSpaceTutor && GameApp.gameMode == GameMode.EndlessMode && GameState.S.mainState == MainState.SPACE);
		Assert.Equal(PlayerCharacter.CHR_Shin_Astronaut, GameApp.player_deck[1].chr);

		ud = Relaunch();
		Assert.Equal(new int[] { 1, 0, 1 }, new int[] { ud.levelItems[105].star1, ud.levelItems[105].star2, ud.levelItems[105].star3 });
		Assert.Equal(1, ud.playerItems[507].count);
		// The map now opens on map 1's sixth level, which unlocks the endless mode when it loads.
		int map, level;
		GlobalFunctions.GetCurrLevel(out map, out level);
		Assert.Equal(new int[] { 1, 106 }, new int[] { map, level });
		Program.BuildScene("MainMenu");
		Call(((GameObject)Resources.Load("Prefabs/" + PanelID.PANEL_LEVEL_MAP)).GetComponent<GameMap>(), "JudgeEndLessUnlock", map, level);
		Assert.Equal(1, ud.baseData.endlessUnlock);
		Assert.Equal("无尽跑酷模式已解锁！", ((UILabel)Get(MessagePopup.instance, "msg")).text);

		// The map's last boss leads to the next map: the second endless card slot opens, once.
		BeatTheStreetBoss(107);
		Assert.Equal("1-1-0", UserData.Instance.baseData.unlockSlot);
		Assert.Equal("无尽跑酷模式下第二卡槽已解锁！", ((UILabel)Get(MessagePopup.instance, "msg")).text);
	}

	// A street-boss level to its results: the player taps jump when the nearest bird is 150-250
	// ahead, to come down on it and kick it into the boss.
	static void BeatTheStreetBoss(int levelId)
	{
		StartRun(GameMode.LevelModel, levelId, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		Assert.True(StreetBossAI.S != null && BloodUI.S.GetPercent() == 1f);
		for (int i = 0; i < 60 * 40 && UnityEngine.Object.FindObjectOfType<GameQuasetEndUI>() == null; i++)
		{
			PlayCharacterFSM runner = GlobalObjects.GameMain.playFSM;
			float near = float.MaxValue;
			foreach (StreetBirdAI bird in UnityEngine.Object.FindObjectsOfType<StreetBirdAI>())
			{
				float dx = bird.transform.position.x - runner.transform.position.x;
				near = bird.collider.enabled && dx > 0 ? Math.Min(near, dx) : near;
			}
			if (runner.isLanding && near > 150 && near < 250)
			{
				Input.keysDown.Add(KeyCode.Space);
			}
			// The first visit of 105 stops for its tutorial step, which a tap takes away.
			if (TutorialTexts.Instance != null && TutorialTexts.Instance.wait_enter)
			{
				Input.buttonsDown.Add(0);
			}
			Play(1.5f / 60);
			Input.keysDown.Clear();
			Input.buttonsDown.Clear();
		}
		RunToResults();
	}

	[Fact]
	public void AHitThatLeavesTheBossAtZeroSparesItAndOnlyOneBelowZeroWinsTheLevel()
	{
		Launch();
		StartRun(GameMode.LevelModel, 105, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		BloodUI.S.ChangeSliderTo(0.1f);
		StreetBossAI.S.Damage();
		Play(1f);
		Assert.Equal(0f, BloodUI.S.GetPercent());
		Assert.Null(UnityEngine.Object.FindObjectOfType<GameQuasetEndUI>());
		StreetBossAI.S.Damage();
		Assert.True(RunToResults() != null && GlobalObjects.GameMain.GetComponent<Quest>().currMission.isSuccess);
	}

	[Fact]
	public void SpeedLevelsAndStageObjectClasses()
	{
		Assert.Equal(new float[] { 8f, 8.8f, 9.6f, 10.4f, 11.2f, 11.2f }, new float[] { GamePlay.GetSpeedByLv(0), GamePlay.GetSpeedByLv(1), GamePlay.GetSpeedByLv(2), GamePlay.GetSpeedByLv(3), GamePlay.GetSpeedByLv(4), GamePlay.GetSpeedByLv(9) });
		GamePlay.run_speed = 29f;
		Assert.Equal(GamePlay.SPEED_MAX, GamePlay.AddRunSpeedInLoop(1f));

		Assert.True(GamePlay.isCoinItem(StageObjectType.COIN5) && GamePlay.isRecycleItem(StageObjectType.COIN5) && !GamePlay.isRecycleItem(StageObjectType.COIN15));
		Assert.True(GamePlay.isCandyItem(StageObjectType.SCORE10_5) && GamePlay.isScoreItem(StageObjectType.SCORE10_5));
		Assert.True(GamePlay.isLetterItem(StageObjectType.LETTERB) && GamePlay.isDestroyableItem(StageObjectType.LETTERB));
		Assert.True(GamePlay.isTrap(StageObjectType.TRAP1) && !GamePlay.isPlayerItem(StageObjectType.TRAP1));
		Assert.True(GamePlay.isSkillItem(StageObjectType.ITEM_MAGNETIC) && GamePlay.isPlayerItem(StageObjectType.ITEM_MAGNETIC));
		Assert.True(GamePlay.CheckNotDestroy(StageObjectType.FLAG) && !GamePlay.isDestroyableItem(StageObjectType.FLAG));
	}

	[Theory]
	[InlineData("102_10", 10, 0, 0, true)]
	[InlineData("102_10", 9, 0, 0, false)]
	[InlineData("D_200", 0, 200, 0, true)]
	[InlineData("D_200", 0, 201, 0, false)]
	[InlineData("1000_3_200", 0, 0, 3, true)]
	[InlineData("1000_3_N200", 0, 0, 3, false)]
	public void AMissionIsAGoalOrForDistanceALimitCountedForItsCharacter(string mission, int coins, int metres, int neneCandies, bool cleared)
	{
		Launch();
		Program.BuildScene("Main");
		GameObject gm = GameObject.Find("GameManager");
		RunningRecorder run = gm.GetComponent<RunningRecorder>();
		Quest quest = gm.GetComponent<Quest>();
		for (int i = 0; i < coins; i++)
		{
			run.AddCoins(1);
		}
		Set(run, "sum_dist", metres * 48);
		run.AddCandy(PlayerCharacter.CHR_Nene, neneCandies);

		MissionNode node = (MissionNode)Call(quest, "ParseMission", mission);
		string[] parts = mission.Split('_');
		Assert.Equal(parts[0], node.type);
		Assert.Equal(int.Parse(parts[1]), node.count);
		Assert.Equal(parts.Length > 2 ? 200 : 0, node.characterId);
		Assert.Equal(mission.EndsWith("N200"), node.except);
		Assert.Equal(cleared, (bool)Call(quest, "JudgeRwd", node));
	}

	[Fact]
	public void TheStarCardIsPickedByTheRewardWeightsAndGivesAtLeastOne()
	{
		Launch();
		GameApp.levelId = 101;
		GameRwdUI cards = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + PanelID.GAME_REWARD))).GetComponent<GameRwdUI>();
		Dictionary<int, int> picks = new Dictionary<int, int>();
		for (int i = 0; i < 2000; i++)
		{
			cards.Refresh();
			int item = ((RewardModel)Get(cards, "sel")).item;
			Assert.True(cards.selCount >= 1, "item " + item + " x" + cards.selCount);
			picks[item] = (picks.ContainsKey(item) ? picks[item] : 0) + 1;
		}
		// Config/reward for level 101: coins 50, barrier 30, diamonds 20.
		Assert.InRange(picks[102], 900, 1100);
		Assert.InRange(picks[503], 500, 700);
		Assert.InRange(picks[791], 300, 500);
	}

	[Fact]
	public void WithFewerLeftoverRewardsThanCardsTheCardsStillClose()
	{
		Launch();
		GameApp.levelId = 101;
		RewardManager.S.dic.Remove(new List<int>(RewardManager.S.dic.Keys).FindLast(id => RewardManager.S.dic[id].levelid == 101));
		GameRwdUI cards = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + PanelID.GAME_REWARD))).GetComponent<GameRwdUI>();
		bool closed = false;
		cards.close = () => closed = true;
		Engine.Frame();
		cards.Refresh();
		Tap(((GameRwdItem[])Get(cards, "items"))[1].gameObject);
		Play(3f);
		Assert.True(closed);
	}

	[Theory]
	[InlineData(false, 110)]
	[InlineData(true, 121)]
	public void RunCoinsAreTheCoinsWithTheLevelBonusPlusOneTwoHundredthOfTheScore(bool vip, int expected)
	{
		UserData ud = Launch();
		ud.exData1.isGoldVip = vip;
		GameApp.gameMode = GameMode.LevelModel;
		GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
		Program.BuildScene("Main");
		RunningRecorder run = GameObject.Find("GameManager").GetComponent<RunningRecorder>();
		Set(run, "basic_score", 2000);
		Set(run, "coin_cnt", 100);
		// Level 1 adds 0.5 % to the score and to the coins (Config/addcharacter); VIP 10 % more to each.
		Assert.Equal(expected, GameTools.GetTotalCoin());
	}

	// ---- runners and pets from the CDN's asset bundles

	[Fact]
	public void WithTheServerHimawariAndBothPetsComeFromTheirBundlesIntoTheEndlessRun()
	{
		StartServer();
		UserData ud = StartWithBundles();
		Play(1f);

		GameMainFSM main = GlobalObjects.GameMain;
		Assert.Equal(PlayerCharacter.CHR_Himawari, main.playChrObj.GetComponent<ChrInfo>().chr_code);
		Assert.Equal(1, main.playPetObj_Run.GetComponent<PetFSM>().petId);
		Assert.Equal(2, main.playPetObj_Fly.GetComponent<PetFSM>().petId);
		Assert.True(main.playPetObj_Run.activeInHierarchy && main.playPetObj_Fly.activeInHierarchy);
		Assert.Equal(4, ud.baseData.crayonNum);
	}

	[Fact]
	public void WithoutTheServerTheStartWithBundlesIsRefundedWithTheNetworkAlert()
	{
		UserData ud = StartWithBundles();

		Assert.Null(GlobalObjects.GameMain);
		Assert.Equal("网络异常,下载必要的资源失败", GameAlert.instance.label.text);
		Assert.False(PanelManager.S.ContainActive(PanelID.PANEL_LOADUI));
		Assert.Equal(5, ud.baseData.crayonNum);
	}

	// The endless start from the menu with Himawari in front, a run pet (1) and a fly pet (2): the
	// loading pop-up fetches their bundles, then the run loads or the start is refunded.
	static UserData StartWithBundles()
	{
		UserData ud = Launch();
		ud.baseData.tutorialProgress = 1;
		ud.baseData.uiTutorialProgress = 1;
		ud.baseData.hasSigned = 1;
		ud.baseData.endlessUnlock = 1;
		ud.baseData.crayonNum = 5;
		ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).chrPos = -1;
		ud.FindCharacter(PlayerCharacter.CHR_Himawari).chrPos = 0;
		ud.exData2.petIdRun = 1;
		ud.exData2.petIdFly = 2;
		Pumped(() => AssetsManager.S.download);
		Program.BuildScene("MainMenu");
		Engine.SceneLoader = LoadScene;
		Engine.Frame();
		Tap(GameObject.Find("UI Root/Camera/Base/BtnEndless"));
		Engine.Frame();
		GameObject start = (GameObject)Get(PanelManager.S.GetPanel(PanelID.PANEL_MAIN).GetComponent<MainMenu>(), "startGameBtn");
		Tap(start);
		Tap(start);
		Pumped(() => GlobalObjects.GameMain != null || GameAlert.instance != null);
		return ud;
	}

	// The loading scene goes straight on to the scene it loads; the host builds "Main".
	static void LoadScene(string name)
	{
		if (name == "Loading")
		{
			Application.LoadLevel(Loading.next_load_scene);
		}
		else if (name == "Main")
		{
			Program.BuildScene(name);
		}
	}

	// Frames in real time (the requests are real) until done holds.
	static void Pumped(Func<bool> done)
	{
		for (int i = 0; i < 5000 && !done(); i++)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(done());
	}

	// The player has been through the tutorials and starts a run from the menu: the loading scene
	// loads "Main", whose objects the host builds.
	static void StartRun(GameMode mode, int levelId, params PlayerCharacter[] deck)
	{
		UserData ud = UserData.Instance;
		ud.baseData.tutorialProgress = 1;
		ud.baseData.uiTutorialProgress = 1;
		GameApp.isBase = true;
		GameApp.gameMode = mode;
		GameApp.levelId = levelId;
		GameApp.player_deck.Clear();
		foreach (PlayerCharacter chr in deck)
		{
			GameApp.player_deck.Add(new PlayDeckData(chr));
		}
		GameServer.checkConnection();
		Engine.SceneLoader = LoadScene;
		GameApp.LoadScene_Main();
		Engine.Frame();
		Engine.Frame();
		if (mode == GameMode.LevelModel)
		{
			// The mission preview holds the run until it is tapped away.
			Engine.Run(0.1f);
			Tap(Widget<GameQuestUI>("backBg"));
		}
	}

	// Runs until the results panel is up.
	static GameQuasetEndUI RunToResults()
	{
		for (int i = 0; i < 60 && UnityEngine.Object.FindObjectOfType<GameQuasetEndUI>() == null; i++)
		{
			Play(0.5f);
		}
		Engine.Frame();
		return UnityEngine.Object.FindObjectOfType<GameQuasetEndUI>();
	}

	// The last runner falls, the revive countdown runs out, the results count up and their back
	// button opens the world rank card, which waits for the server.
	static GameRankUI EndlessRunToRank()
	{
		Pickup(StageObjectType.TRAP1);
		RunToResults();
		Play(3f);
		Tap(Widget<GameQuasetEndUI>("backObj"));
		Play(0.5f);
		return UnityEngine.Object.FindObjectOfType<GameRankUI>();
	}

	// A runner that comes in plays its skill first; then it runs.
	static void WaitForRun()
	{
		Play(0.5f);
		for (int i = 0; i < 40 && (GlobalObjects.GameMain.playFSM.state != PlayCharacterFSM.PlayState.Run || GlobalObjects.GameMain.playFSM.in_personal_fadein); i++)
		{
			Play(0.5f);
		}
	}

	// NGUI delivers a tap in the Update of a frame, so what the tap destroys is gone before the next
	// frame's physics step (Tap fires between frames).
	static void TapInFrame(GameObject button)
	{
		new GameObject("Touch").AddComponent<Finger>().button = button;
		Engine.Frame();
	}

	// Plays NGUI's camera for one tap.
	class Finger : MonoBehaviour
	{
		public GameObject button;

		void Update()
		{
			if (button != null)
			{
				Tap(button);
				button = null;
				Destroy(gameObject);
			}
		}
	}

	static GameObject Widget<T>(string field) where T : Component
	{
		object widget = Get(UnityEngine.Object.FindObjectOfType<T>(), field);
		return widget as GameObject ?? ((Component)widget).gameObject;
	}

	// A stage object of that type, taken as the stage takes one, put where the runner touches it.
	static void Pickup(StageObjectType type)
	{
		PlayCharacterFSM runner = GlobalObjects.GameMain.playFSM;
		StageObject item = (GamePlay.isTrap(type) ? GameObjPool.S.GetTrapObj(type) : GameObjPool.S.GetStageObj()).GetComponent<StageObject>();
		item.objType = type;
		item.tag = "Item";
		item.transform.position = runner.transform.position;
		item.collider.enabled = true;
		Play(2f / 60);
	}

	// Frames with the physics engine's part the run needs: the runner (and the street boss's birds)
	// move by their velocity under gravity, stand on (or are pushed up onto) the ground cells (79.7
	// wide, top at their centre); the runner triggers the stage objects and bumps the birds it touches.
	internal static void Play(float seconds)
	{
		HashSet<(Component, Collider)> touching = new HashSet<(Component, Collider)>();
		for (int i = 0; i < (int)(seconds * 60); i++)
		{
			Engine.Frame();
			PlayCharacterFSM runner = GlobalObjects.GameMain == null ? null : GlobalObjects.GameMain.playFSM;
			if (runner == null)
			{
				continue;
			}
			Fall(runner);
			foreach (StreetBirdAI bird in GameObject.FindObjectsOfType<StreetBirdAI>())
			{
				Fall(bird);
				Touch(touching, bird, runner.collider);
			}
			foreach (StageObject item in GameObject.FindObjectsOfType<StageObject>())
			{
				Touch(touching, item, runner.collider);
				Touch(touching, item, runner.GetCoreCollider());
			}
		}
	}

	static void Fall(Component who)
	{
		Rigidbody body = who.rigidbody;
		if (body.isKinematic)
		{
			return;
		}
		Vector3 v = body.velocity;
		if (body.useGravity)
		{
			v.y += Physics.gravity.y * Time.deltaTime;
		}
		Collider self = who.collider;
		float bottom = self.bounds.min.y;
		Vector3 p = who.transform.position + v * Time.deltaTime;
		foreach (GameObject block in GameObject.FindGameObjectsWithTag("Block"))
		{
			float top = block.collider.bounds.center.y;
			if (block.collider.enabled && self.enabled && !self.isTrigger && v.y <= 0 && Mathf.Abs(block.transform.position.x - p.x) <= 40f
				&& bottom + v.y * Time.deltaTime <= top && self.bounds.center.y + v.y * Time.deltaTime >= top)
			{
				p.y += top - (bottom + v.y * Time.deltaTime);
				v.y = 0;
				body.velocity = v;
				Call(who, "OnCollisionEnter", new Collision(block.collider));
				v = body.velocity;
				break;
			}
		}
		body.velocity = v;
		who.transform.position = p;
	}

	// A contact begins when the colliders first overlap: a trigger on either side makes it a trigger
	// event, else a collision.
	static void Touch(HashSet<(Component, Collider)> touching, Component who, Collider part)
	{
		bool touch = part != null && part.enabled && who.collider.enabled && who.collider.bounds.Intersects(part.bounds);
		if (touch && touching.Add((who, part)))
		{
			bool trigger = part.isTrigger || who.collider.isTrigger;
			who.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)part : new Collision(part), SendMessageOptions.DontRequireReceiver);
		}
		else if (!touch)
		{
			touching.Remove((who, part));
		}
	}
}
