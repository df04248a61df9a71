// Pets — equip, lottery, merge, shards, sell, book, timed gifts, run bonuses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens the main menu scene, reaches a pet panel through Begin or OpenLottery, and
/// checks UserData. Relaunch reloads it from storage to prove the change was saved.
/// </summary>
public class PetTests : GameTest
{
	/// <summary>
	/// The property reads UserData.Instance on every use, so after Relaunch it points at the
	/// reloaded instance.
	/// </summary>
	static UserData UD { get { return UserData.Instance; } }

	// ---- jobs

	[Fact]
	public void TappingACardEquipsARunOrFlyingPetAndTappingItAgainTakesItOff()
	{
		// Pet 5 goes into the run slot and pet 2 into the flying slot. Then pet 1 takes the run
		// slot from 5.
		UIPetPanel pets = Begin(1, 2, 5);
		Tap(CardHit(pets, "05"));
		Tap(CardHit(pets, "02"));
		Tap(CardHit(pets, "01"));
		Assert.Equal(1, UD.exData2.petIdRun);
		Assert.Equal(2, UD.exData2.petIdFly);
		Assert.Equal("p1", ((UISprite)Get(pets, "runSprite")).spriteName);
		// A second tap on the equipped flying pet takes it off, and the relaunch shows 0 in that
		// slot.
		Tap(CardHit(pets, "02"));

		Relaunch();
		Assert.Equal(1, UD.exData2.petIdRun);
		Assert.Equal(0, UD.exData2.petIdFly);
	}

	[Fact]
	public void AGoldDrawChargesGivesAPetMarksItsTabAndCountsTheTask()
	{
		UIPetPanel pets = Begin();
		// The task is set to PET_GOLD so that the draw counts toward taskDoneCnt.
		SetTask(TaskType.PET_GOLD);
		Money(5000, 0);
		Tap(Obj(pets, "lotteryBtn"));
		Engine.Frame();
		Tap(Obj(Panel<UIPetLottery>("Panel_PetLottery"), "goldBtn1"));
		Engine.Run(1f);
		UIPetRwd rwd = Panel<UIPetRwd>("Panel_PetRwd");
		int id = ((PetRwdItem)Get(rwd, "oneItem")).petId;
		Tap(Obj(rwd, "certainObj"));
		int tab = Tab(id);
		// The tabs array is one place ahead of the index Tab returns.
		Assert.True(((UITab[])Get(pets, "tabs"))[tab + 1].transform.FindChild("redpoint").gameObject.activeSelf);

		Relaunch();
		Assert.Equal(0, UD.baseData.coinNum);
		Assert.Equal(new[] { id }, UD.petItems.Keys.ToArray());
		Assert.NotEqual("S", PetManager.S.dic[id].rate);
		Assert.Equal(1, UD.exData.taskDoneCnt);
		Assert.True(UD.exData2.GetPetRedPoint(tab));
	}

	[Fact]
	public void MergingFiveMaterialsCostsTenDiamondsConsumesThemAndGivesANewPet()
	{
		UIPetPanel pets = Begin(1, 2, 3, 4);
		// Eight to ten shards of pet 15 join whole pets 1 to 4.
		GlobalFunctions.SavePetsData(15, 10);
		SetTask(TaskType.PET_MERGE);
		Money(0, 10);
		Tap(Obj(pets, "mergeBtn"));
		Engine.Frame();
		PetMergePanel merge = Panel<PetMergePanel>("Panel_PetMerge");
		GameObject[] slots = (GameObject[])Get(merge, "petAddBtn");
		string[] whole = { "01", "02", "03", "04" };
		for (int i = 0; i < 4; i++)
		{
			Tap(slots[i]);
			Engine.Frame();
			Tap(CardHit(Panel<PetSelectPanel>("Panel_SelectPet"), whole[i]));
		}
		Tap(slots[4]);
		Engine.Frame();
		PetSelectPanel select = Panel<PetSelectPanel>("Panel_SelectPet");
		Tap(((UITab[])Get(select, "tabs"))[5].gameObject);
		Tap(Item<PetChipsItem>(select, "chipGrid", "15").gameObject);
		Engine.Frame();
		SelectCountPanel count = Panel<SelectCountPanel>("Panel_SelectCount");
		// Two taps on add followed by ok put 3 shards in the fifth slot, leaving 10 − 3 = 7.
		Tap(Obj(count, "addBtn"));
		Tap(Obj(count, "addBtn"));
		Tap(Obj(count, "okBtn"));
		Tap(Obj(merge, "mergeBtn"));
		Engine.Run(2f);
		UIPetRwd rwd = Panel<UIPetRwd>("Panel_PetRwd");
		int id = ((PetRwdItem)Get(rwd, "oneItem")).petId;
		Tap(Obj(rwd, "certainObj"));

		Relaunch();
		Assert.Equal(0, UD.baseData.sumDiamondNum);
		Assert.Equal(1, UD.exData.taskDoneCnt);
		Assert.Equal("C", PetManager.S.dic[id].rate);
		Dictionary<int, int> expected = new Dictionary<int, int> { { 15, 7 } };
		// A whole pet from the merge adds 1 to the expected counts. A shard adds 10, added on top
		// of the 7 if it is shard 15 itself. The four whole materials are gone.
		expected[id] = (expected.ContainsKey(id) ? expected[id] : 0) + (PetManager.S.dic[id].collect > 0 ? 10 : 1);
		Assert.Equal(expected.OrderBy(kv => kv.Key), UD.petItems.ToDictionary(kv => kv.Key, kv => kv.Value.count).OrderBy(kv => kv.Key));
	}

	[Fact]
	public void TenShardsCombineIntoTheirWholePet()
	{
		UIPetPanel pets = Begin();
		// Twelve shards of 15 combine into pet 1 and leave 12 − 10 = 2.
		GlobalFunctions.SavePetsData(15, 12);
		pets.Refresh();
		Tap(((UITab[])Get(pets, "tabs"))[5].gameObject);
		Tap(Item<PetChipsItem>(pets, "chipGrid", "15").gameObject);
		MessagePopup.instance.SendOkMessage();
		Assert.Equal(1, ((PetRwdItem)Get(Panel<UIPetRwd>("Panel_PetRwd"), "oneItem")).petId);

		Relaunch();
		Assert.Equal(1, UD.petItems[1].count);
		Assert.Equal(2, UD.petItems[15].count);
	}

	[Fact]
	public void AWholePetSellsForItsPriceButNotWhileEquipped()
	{
		UIPetPanel pets = Begin(5);
		Tap(CardHit(pets, "05"));
		Tap(Obj(Item<PetInfoCard>(pets, "petGrid", "05"), "detailBtn"));
		Engine.Frame();
		PetDetailPanel detail = Panel<PetDetailPanel>("PetDetailPanel");
		Tap(Obj(detail, "sellBtn"));
		// While pet 5 is equipped, the sale is refused with an alert and the pet stays.
		Assert.Equal("已装备的宠物不能出售", GameAlert.instance.label.text);
		Assert.True(UD.petItems.ContainsKey(5));

		Tap(CardHit(pets, "05"));
		Tap(Obj(detail, "sellBtn"));
		MessagePopup.instance.SendOkMessage();

		Relaunch();
		// The sale after unequipping pays 200 coins and leaves no pets.
		Assert.Equal(200, UD.baseData.coinNum);
		Assert.Empty(UD.petItems);
	}

	[Fact]
	public void TheBookListsEveryWholePetWithWhatIsOwned()
	{
		UIPetPanel pets = Begin(1, 7);
		Tap(Obj(pets, "booksBtn"));
		PetBooksPanel book = Panel<PetBooksPanel>("PetBooksPanel");
		// The book lists pets whose collect is 0, and the label reads owned over that count.
		List<int> whole = PetManager.S.dic.Values.Where(m => m.collect == 0).Select(m => m.id).ToList();
		Assert.Equal("2/" + whole.Count, ((UILabel)Get(book, "petCntLabel")).text);
		Transform grid = ((UIGrid)Get(book, "petGrid")).transform;
		Assert.Equal(whole.Count, grid.childCount);
		// The grid children are named by two-digit id. ownObj is expected active exactly on the
		// pets other than 1 and 7.
		Assert.All(whole, id => Assert.Equal(id != 1 && id != 7, grid.FindChild(id.ToString("00")).GetComponent<PetChipsItem>().ownObj.activeSelf));
	}

	[Fact]
	public void AGiftPetPaysItsRewardWhenItsHoursHavePassedAndTheTapCollectsIt()
	{
		Launch();
		GlobalFunctions.SavePetsData(new[] { 6 });
		// The countdown started 2 hours and 10 seconds ago. The card shows its tap label, and the
		// tap pays 500 coins without equipping the pet.
		Due(6, 2 * 3600 + 10);
		UIPetPanel pets = Begin();
		Assert.Equal("点击", ((UILabel)Get(Item<PetInfoCard>(pets, "petGrid", "06"), "timeLabel")).text);
		Tap(CardHit(pets, "06"));
		Assert.Equal(500, UD.baseData.coinNum);
		Assert.Equal(0, UD.exData2.petIdFly);

		Relaunch();
		Assert.Equal(500, UD.baseData.coinNum);
		// The reloaded thisTime lies within 100 seconds below 2 × 3600 = 7200.
		Assert.InRange(UD.petItems[6].thisTime, 7100, 7200);
	}

	// ---- rules

	[Fact]
	public void TooFewShardsOpenTheirDetailsInsteadOfCombining()
	{
		UIPetPanel pets = Begin();
		// Nine shards are one short of the ten a combine takes, so the tap opens the detail panel
		// and no pop-up appears.
		GlobalFunctions.SavePetsData(15, 9);
		pets.Refresh();
		Tap(((UITab[])Get(pets, "tabs"))[5].gameObject);
		Tap(Item<PetChipsItem>(pets, "chipGrid", "15").gameObject);
		Assert.Equal(15, Panel<PetDetailPanel>("PetDetailPanel").pet.id);
		Assert.Null(MessagePopup.instance);
		Assert.Equal(new[] { 15 }, UD.petItems.Keys.ToArray());
	}

	[Fact]
	public void BeforeItsHoursTheGiftPetsCardEquipsAndPaysNothing()
	{
		Launch();
		GlobalFunctions.SavePetsData(new[] { 6 });
		// One hour into the countdown, the tap equips pet 6 as the flying pet and pays nothing.
		// thisTime lies near 7200 − 3600.
		Due(6, 3600);
		UIPetPanel pets = Begin();
		Tap(CardHit(pets, "06"));
		Assert.Equal(0, UD.baseData.coinNum);
		Assert.Equal(6, UD.exData2.petIdFly);
		Assert.InRange(UD.petItems[6].thisTime, 3500, 3600);
	}

	[Theory]
	[InlineData("goldBtn1", true, 5000, 1)]
	[InlineData("goldBtn10", true, 45000, 10)]
	[InlineData("diaBtn1", false, 25, 1)]
	[InlineData("diaBtn10", false, 225, 10)]
	public void ADrawCostsItsPriceAndIsRefusedWhenShort(string button, bool gold, int price, int pieces)
	{
		UIPetLottery lottery = OpenLottery();
		SetTask(gold ? TaskType.PET_GOLD : TaskType.PET_DIA);
		// Each case starts one unit short of the price: 5000, 45000, 25 or 225. It is then given
		// the exact price, which leaves both currencies at 0 and gives the number of pieces
		// listed.
		Money(gold ? price - 1 : 0, gold ? 0 : price - 1);
		Tap(Obj(lottery, button));
		Engine.Run(1f);
		Assert.Equal(price - 1, gold ? UD.baseData.coinNum : UD.baseData.sumDiamondNum);
		Assert.Equal(gold ? "金币不足" : "钻石不足！", GameAlert.instance.label.text);
		Assert.Empty(UD.petItems);

		Money(gold ? price : 0, gold ? 0 : price);
		Tap(Obj(lottery, button));
		Engine.Run(1f);
		Assert.Equal(0, UD.baseData.coinNum + UD.baseData.sumDiamondNum);
		Assert.Equal(pieces, UD.petItems.Values.Sum(p => p.count));
		Tap(Obj(Panel<UIPetRwd>("Panel_PetRwd"), "certainObj"));
		Assert.Equal(1, UD.exData.taskDoneCnt);
	}

	// A second tap while a draw plays is not charged, and the running draw stays the one paid for.
	[Fact]
	public void ATapDuringADrawIsNotChargedAndTheDrawStaysTheOnePaidFor()
	{
		UIPetLottery lottery = OpenLottery();
		Money(5000, 225);
		Tap(Obj(lottery, "goldBtn1"));
		// The diamond tap lands while the gold draw plays. Coins go 5000 → 0, the 225 diamonds
		// stay, and a single pet arrives.
		Tap(Obj(lottery, "diaBtn10"));
		Engine.Run(1f);
		Assert.Equal(new[] { 0, 225 }, new[] { UD.baseData.coinNum, UD.baseData.sumDiamondNum });
		Assert.Equal(1, UD.petItems.Values.Sum(p => p.count));
	}

	[Fact]
	public void DrawsComeFromTheCurrencysPoolByWeight()
	{
		UIPetLottery lottery = OpenLottery();
		// Gold draws come from ranks C, B and A. Diamond draws come from B, A and S.
		Draws(lottery, "GetGoldPet", "C", "B", "A");
		Draws(lottery, "GetDiaPet", "B", "A", "S");
	}

	[Fact]
	public void AnOwnedWholePetIsDrawnAgainAndOnTheThirdClashBecomesItsShard()
	{
		UIPetLottery lottery = OpenLottery();
		// Whole pets 1 to 10 are owned from the start.
		GlobalFunctions.SavePetsData(Enumerable.Range(1, 10).ToArray());
		Set(lottery, "type", PetLotteryType.GOLD1);
		int shards = 0;
		for (int seed = 1; seed <= 60; seed++)
		{
			UnityEngine.Random.seed = seed;
			int[] rolls = { (int)Call(lottery, "GetGoldPet"), (int)Call(lottery, "GetGoldPet"), (int)Call(lottery, "GetGoldPet") };
			// The expected result is the first shard among three seeded gold rolls. If all three
			// are whole pets, it is the shard of the third roll, and the reverse collectid check
			// ties that shard back to it.
			int expected = rolls.FirstOrDefault(id => PetManager.S.dic[id].collect > 0);
			if (expected == 0)
			{
				expected = PetManager.S.dic[rolls[2]].collectid;
				Assert.Equal(rolls[2], PetManager.S.dic[expected].collectid);
				shards++;
			}
			UnityEngine.Random.seed = seed;
			// GetLotteryRst replays the same seed and must land on the expected id.
			Assert.Equal(expected, ((int[])Call(lottery, "GetLotteryRst"))[0]);
		}
		// Requiring between 1 and 59 shard cases makes both branches run over the 60 seeds.
		Assert.InRange(shards, 1, 59);
		Assert.All(Enumerable.Range(1, 10), id => Assert.Equal(1, UD.petItems[id].count));
	}

	[Fact]
	public void ADiamondTenDrawHoldsOneWholeASPetNotYetOwned()
	{
		UIPetLottery lottery = OpenLottery();
		// With 7, 8 and 9 owned, 10 is the whole pet the draw is expected to hold.
		GlobalFunctions.SavePetsData(new[] { 7, 8, 9 });
		Set(lottery, "type", PetLotteryType.DIA10);
		for (int i = 0; i < 8; i++)
		{
			int[] got = (int[])Call(lottery, "GetLotteryRst");
			Assert.Equal(10, got.Length);
			Assert.Equal(new[] { 10 }, got.Where(id => PetManager.S.dic[id].collect == 0 && "AS".Contains(PetManager.S.dic[id].rate)).ToArray());
			// Removing 10 after each draw makes it unowned again for the next round.
			UD.petItems.Remove(10);
		}
	}

	[Fact]
	public void AMergeDrawsFromTheRowsWhoseRangeHoldsItsMaterialsSumButNeverAnOwnedWholePet()
	{
		Launch();
		HashSet<int> got = new HashSet<int>();
		for (int i = 0; i < 100; i++)
		{
			UD.petItems.Clear();
			GlobalFunctions.SavePetsData(new[] { 2, 3, 4, 5, 8, 10 });
			// Pet 2 is equipped as the flying pet and is one of the materials. Each merge clears
			// that slot, consumes the five materials, and leaves pet 5 at a count of 1.
			UD.exData2.petIdFly = 2;
			PetDataHelper helper = PetDataHelper.Instance;
			helper.selMergePets = new[] { 2, 3, 4, 8, 10 };
			got.Add(helper.GetMergePet());
			Assert.Equal(1, UD.petItems[5].count);
			Assert.Equal(0, UD.exData2.petIdFly);
		}
		// basicrare 1+1+1+3+4 = 10, held by B's 8..11 and A's 10..15; the owned pet 5 comes only as its shard 19.
		Assert.Equal(new[] { 6, 7, 8, 11, 12, 19, 20 }, got.OrderBy(id => id).ToArray());
	}

	// A second tap during the merge is not charged; closing the panel mid-merge leaves its button working.
	[Fact]
	public void AMergeIsChargedOnceAndWorksAgainAfterThePanelClosedMidMerge()
	{
		UIPetPanel pets = Begin(1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
		Money(0, 30);
		Tap(Obj(pets, "mergeBtn"));
		Engine.Frame();
		PetMergePanel merge = Panel<PetMergePanel>("Panel_PetMerge");
		// The five materials are set directly on PetDataHelper rather than picked through the
		// select panel.
		PetDataHelper.Instance.selMergePets = new[] { 1, 2, 3, 4, 5 };
		Tap(Obj(merge, "mergeBtn"));
		Engine.Frame();
		Tap(Obj(merge, "mergeBtn"));
		Engine.Frame();
		Tap(Obj(merge, "closeObj"));
		Engine.Run(2f);
		// Two taps and a close mid-merge still cost only 10 of the 30 diamonds.
		Assert.Equal(20, UD.baseData.sumDiamondNum);

		Tap(Obj(pets, "mergeBtn"));
		Engine.Frame();
		PetDataHelper.Instance.selMergePets = new[] { 6, 7, 8, 9, 10 };
		Tap(Obj(merge, "mergeBtn"));
		Engine.Run(2f);
		// The reopened panel merges again: 20 → 10, and the reward panel appears.
		Assert.Equal(10, UD.baseData.sumDiamondNum);
		Assert.NotNull(Panel<UIPetRwd>("Panel_PetRwd"));
	}

	[Fact]
	public void AMergeIsRefusedWithAnEmptySlotOrTooFewDiamonds()
	{
		UIPetPanel pets = Begin(1, 2, 3, 4, 5);
		Money(0, 9);
		Tap(Obj(pets, "mergeBtn"));
		Engine.Frame();
		PetMergePanel merge = Panel<PetMergePanel>("Panel_PetMerge");
		// With no materials set, the empty-slot alert comes first. With all five set, 9 diamonds
		// are refused and the 5 pets remain.
		Tap(Obj(merge, "mergeBtn"));
		Assert.Equal("请放满5个合成材料！", GameAlert.instance.label.text);

		PetDataHelper.Instance.selMergePets = new[] { 1, 2, 3, 4, 5 };
		Tap(Obj(merge, "mergeBtn"));
		Engine.Run(2f);
		Assert.Equal("钻石不足！", GameAlert.instance.label.text);
		Assert.Equal(9, UD.baseData.sumDiamondNum);
		Assert.Equal(5, UD.petItems.Count);
	}

	[Fact]
	public void EquippedPetsAddTheirSkillsToTheRun()
	{
		Launch();
		Assert.Equal(0, GameTools.GetPetsAddScore());
		UD.exData2.petIdRun = 5;
		UD.exData2.petIdFly = 2;
		// Run pet 5 with flying pet 2 adds 10 to the score and 5 to coins. Swapping in flying pet
		// 6 raises the coin bonus to 10.
		Assert.Equal(10, GameTools.GetPetsAddScore());
		Assert.Equal(5, GameTools.GetPetsAddCoin());
		UD.exData2.petIdFly = 6;
		Assert.Equal(10, GameTools.GetPetsAddCoin());
	}

	// ---- the scene part

	// The main menu as the host builds it; the tap on its pet shortcut (PetItem) opens Panel_PetUI.
	UIPetPanel Begin(params int[] owned)
	{
		OpenScene();
		if (owned.Length > 0)
		{
			// Pets are saved after the scene is built and before the pet shortcut is tapped. Two
			// frames let Panel_PetUI fill.
			GlobalFunctions.SavePetsData(owned);
		}
		Tap(GameObject.Find("UI Root/Camera/Base/PetItem_RUN"));
		Engine.Frame();
		Engine.Frame();
		return Panel<UIPetPanel>("Panel_PetUI");
	}

	UIPetLottery OpenLottery()
	{
		OpenScene();
		PanelManager.S.Load(PanelID.PANEL_PET_LOTTERY, 5, false);
		Engine.Frame();
		return Panel<UIPetLottery>("Panel_PetLottery");
	}

	void OpenScene()
	{
		Launch();
		UD.baseData.uiTutorialProgress = 1;
		UD.RefreshBase();
		// A level-pass task is set so the pet actions count toward no task unless a test sets a
		// pet task itself.
		SetTask(TaskType.LEVEL_PASS);
		Program.BuildScene("MainMenu");
		Engine.Frame();
	}

	// ---- test helpers

	static T Panel<T>(string id) where T : Component
	{
		return PanelManager.S.GetPanel(id).GetComponent<T>();
	}

	static GameObject Obj(Component c, string field)
	{
		return (GameObject)Get(c, field);
	}

	static T Item<T>(Component panel, string grid, string name) where T : Component
	{
		return ((UIGrid)Get(panel, grid)).transform.FindChild(name).GetComponent<T>();
	}

	static GameObject CardHit(Component panel, string name)
	{
		return Obj(Item<PetInfoCard>(panel, "petGrid", name), "cardCollide");
	}

	static void SetTask(TaskType type)
	{
		TaskMgr.S.taskModel = new TaskModel(1, "", type, 5, 101, "102_100", "0_0");
	}

	static void Money(int coins, int diamonds)
	{
		UD.baseData.coinNum = coins;
		UD.baseData.sumDiamondNum = diamonds;
		UD.RefreshBase();
	}

	// The gift pet's countdown started that many seconds ago.
	static void Due(int id, int secondsAgo)
	{
		// lastTime is stored as a Unix-time string, so secondsAgo is subtracted from the current
		// time.
		UD.petItems[id].lastTime = (int.Parse(GlobalFunctions.GetUnixTime()) - secondsAgo).ToString();
		UD.RefreshPet();
	}

	// The red-dot tab of a pet: C, B, A, S, shards.
	static int Tab(int id)
	{
		PetModel m = PetManager.S.dic[id];
		// Shards always go to tab 4. Whole pets map C → 0, B → 1, A → 2, S → 3.
		return m.collect > 0 ? 4 : "CBAS".IndexOf(m.rate);
	}

	// Many draws: only the pool's ranks come out, each pet about as often as its weight's share.
	static void Draws(UIPetLottery lottery, string method, params string[] pool)
	{
		const int n = 20000;
		Dictionary<int, int> seen = new Dictionary<int, int>();
		for (int i = 0; i < n; i++)
		{
			int id = (int)Call(lottery, method);
			seen[id] = (seen.ContainsKey(id) ? seen[id] : 0) + 1;
		}
		// The pool rows with positive weight must be exactly the ids seen.
		List<PetModel> rows = PetManager.S.dic.Values.Where(m => pool.Contains(m.rate) && m.weight > 0).ToList();
		float total = rows.Sum(m => m.weight);
		Assert.Equal(rows.Select(m => m.id).OrderBy(id => id), seen.Keys.OrderBy(id => id));
		// Each share must fall within ±0.015 of its weight over the total. For example, a weight
		// of 30 out of 300 must land between 8.5% and 11.5% of the 20000 draws.
		Assert.All(rows, m => Assert.InRange(seen[m.id] / (float)n, m.weight / total - 0.015f, m.weight / total + 0.015f));
	}
}
