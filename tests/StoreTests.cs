// The diamond stores, diamonds for money, gift packs, VIP, limited offers, discount store and
// endless gift. The billing stand-in answers every purchase unpaid; only the test's own call delivers
// DKOnPaymentSuccess, as the phone would after a real payment.
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using Xunit;
using B = UIBtnClick.BtnType;

public class StoreTests : GameTest
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter();
	int billsSeen;

	public StoreTests()
	{
		Console.SetOut(log);
	}

	public override void Dispose()
	{
		Console.SetOut(console);
		base.Dispose();
	}

	// ---- coins, energy and tickets for diamonds

	[Theory]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item1, 10, "coinNum", 500)]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item2, 50, "coinNum", 2500)]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item3, 100, "coinNum", 5200)]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item4, 200, "coinNum", 11000)]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item5, 500, "coinNum", 28000)]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item6, 1500, "coinNum", 88000)]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item1, 10, "crayonNum", 3)]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item2, 30, "crayonNum", 10)]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item3, 58, "crayonNum", 20)]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item4, 140, "crayonNum", 50)]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item5, 270, "crayonNum", 100)]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item6, 500, "crayonNum", 200)]
	[InlineData(B.Btn_Entrance, B.Btn_Store_Entrance_item1, 4, "entrainceNum", 10)]
	[InlineData(B.Btn_Entrance, B.Btn_Store_Entrance_item2, 10, "entrainceNum", 30)]
	[InlineData(B.Btn_Entrance, B.Btn_Store_Entrance_item3, 50, "entrainceNum", 160)]
	[InlineData(B.Btn_Entrance, B.Btn_Store_Entrance_item4, 200, "entrainceNum", 700)]
	[InlineData(B.Btn_Entrance, B.Btn_Store_Entrance_item5, 500, "entrainceNum", 1950)]
	public void AStoreItemIsPaidFromTheDiamondBalance(B store, B item, int cost, string currency, int amount)
	{
		UserData ud = Menu(1600);
		int before = (int)Get(ud.baseData, currency);

		Press(Button(store));
		Press(Item(item));

		Assert.Empty(Bills());
		Assert.Equal(1600 - cost, ud.baseData.sumDiamondNum);
		Assert.Equal(before + amount, (int)Get(ud.baseData, currency));
		Assert.Equal(1600 - cost, Relaunch().baseData.sumDiamondNum);
	}

	// Short of diamonds: nothing is bought, the store closes and a top-up starts, which is unpaid.
	// The top-up is the 220-diamond pack up to 220, above it the super gift until bought, then 370.
	[Theory]
	[InlineData(B.Btn_Coin, B.Btn_Store_Coin_item4, "Popup_Store_Coin", 0, "1868")]
	[InlineData(B.Btn_Crayon, B.Btn_Store_Power_item5, "Panel_Store_Power", 0, "2161")]
	[InlineData(B.Btn_Entrance, B.Btn_Store_Entrance_item5, "Panel_Store_Entrance", 1, "1869")]
	public void AShortBalanceIsRefusedAndSentToAnUnpaidTopUp(B store, B item, string panel, int superGift, string topUp)
	{
		UserData ud = Menu(150);
		ud.baseData.getSuperGift = superGift;
		int coins = ud.baseData.coinNum, energy = ud.baseData.crayonNum, tickets = ud.baseData.entrainceNum;

		Press(Button(store));
		Assert.True(Open(panel));
		Dictionary<string, object> bill = Buy(Item(item));

		Assert.Equal(topUp, bill["itemId"]);
		Assert.False(Open(panel));
		Assert.Equal(150, ud.baseData.sumDiamondNum);
		Assert.Equal(new[] { coins, energy, tickets }, new[] { ud.baseData.coinNum, ud.baseData.crayonNum, ud.baseData.entrainceNum });
		Assert.Equal(superGift, ud.baseData.getSuperGift);
	}

	// ---- diamonds for money

	[Theory]
	[InlineData(B.Btn_Store_Diamond_item1, "2", "1831", 21)]
	[InlineData(B.Btn_Store_Diamond_item2, "6", "1867", 66)]
	[InlineData(B.Btn_Store_Diamond_item3, "18", "1868", 220)]
	[InlineData(B.Btn_Store_Diamond_item4, "30", "1869", 370)]
	[InlineData(B.Btn_Store_Diamond_item5, "68", "2361", 900)]
	[InlineData(B.Btn_Store_Diamond_item6, "168", "2362", 2400)]
	public void DiamondsForMoneyComeOnlyWithAPayment(B item, string price, string id, int amount)
	{
		UserData ud = Menu(5);
		ud.baseData.getSuperGift = 1;
		Press(Button(B.Btn_Diamond));

		Dictionary<string, object> bill = Buy(Item(item));
		Assert.Equal(new object[] { id, price }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.Equal(5, ud.baseData.sumDiamondNum);
		Assert.True(Open("Popup_Store_Diamond"));

		Paid(bill);
		Assert.Equal(5 + amount, ud.baseData.sumDiamondNum);
		Assert.False(Open("Popup_Store_Diamond"));
		Assert.Equal(5 + amount, Relaunch().baseData.sumDiamondNum);
	}

	// ---- gift packs

	// Until the super gift is bought the diamond button offers it first; closing it opens the store.
	[Fact]
	public void TheSuperGiftIsGrantedOnlyAfterAPayment()
	{
		UserData ud = Menu(0);
		int coins = ud.baseData.coinNum;
		GameObject diamonds = Button(B.Btn_Diamond);
		Press(diamonds);
		Press(Part("Panel_SuperGift", "closeBtn"));
		Assert.True(Open("Popup_Store_Diamond"));
		Press(diamonds);

		Dictionary<string, object> bill = Buy(Part("Panel_SuperGift", "buyBtn"));
		Assert.Equal(new object[] { "2161", "30" }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.Equal(new[] { 0, coins, 0 }, new[] { ud.baseData.sumDiamondNum, ud.baseData.coinNum, ud.baseData.getSuperGift });
		Assert.Equal(0, Count(508));

		Paid(bill);
		Press(diamonds);
		Assert.True(Open("Popup_Store_Diamond") && !Open("Panel_SuperGift"));
		ud = Relaunch();
		Assert.Equal(new[] { 388, coins + 2800, 1 }, new[] { ud.baseData.sumDiamondNum, ud.baseData.coinNum, ud.baseData.getSuperGift });
		Assert.Equal(new[] { 10, 8, 10 }, new[] { Count(508), Count(513), Count(503) });
	}

	// The banner offers the item gift until it is bought, then sells 370 diamonds for 30; the home
	// screen's gift button still opens the gift.
	[Fact]
	public void TheBannerSellsTheItemGiftOnceThenDiamonds()
	{
		UserData ud = Menu(0);
		UISprite sprite;
		GameObject go = Banner(out sprite);
		Press(go);

		Dictionary<string, object> bill = Buy(Part("Panel_ItemGift", "buyBtn"));
		Assert.Equal(new object[] { "2166", "18" }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.Equal(0, ud.baseData.getItemGift);
		Assert.Equal("ITEM", sprite.spriteName);

		Paid(bill);
		Assert.Equal("DIA", sprite.spriteName);
		ud = Relaunch();
		Home();
		Assert.Equal(1, ud.baseData.getItemGift);
		Assert.Equal(new[] { 8, 8, 5, 5, 8, 5 }, new[] { Count(508), Count(510), Count(503), Count(509), Count(511), Count(507) });
		Press(Button(B.Btn_NewGift));
		Assert.True(Open("Panel_ItemGift"));
		go = Banner(out sprite);
		Assert.Equal("DIA", sprite.spriteName);
		bill = Buy(go);
		Assert.Equal(new object[] { "1869", "30" }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.Equal(0, ud.baseData.sumDiamondNum);
		Paid(bill);
		Assert.Equal(370, Relaunch().baseData.sumDiamondNum);
	}

	[Fact]
	public void TheCharacterGiftUnlocksThreeCharactersOnce()
	{
		UserData ud = Menu(0);
		PlayerCharacter[] three = { PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_Kazama };
		PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 10, true);
		Engine.Frame();

		Dictionary<string, object> bill = Buy(Part("Panel_CharGift", "buyBtn"));
		Assert.Equal(new object[] { "3208", "30" }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.All(three, c => Assert.False(ud.FindCharacter(c).unlockCheck));

		Paid(bill);
		Assert.True(Open("Panel_LevelRwd"));
		PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 10, true);
		Press(Part("Panel_CharGift", "buyBtn"));
		Assert.Empty(Bills());
		ud = Relaunch();
		Assert.All(three, c => Assert.True(ud.FindCharacter(c).unlockCheck));
		Assert.Equal(1, ud.exData1.getChrGift);
		Assert.Equal(0, ud.baseData.sumDiamondNum);
	}

	// An owned character is refunded at the number in its price ("d_150": 150 diamonds).
	[Fact]
	public void TheCharacterGiftRefundsAnOwnedCharacter()
	{
		UserData ud = Menu(0);
		ud.FindCharacter(PlayerCharacter.CHR_Nene).unlockCheck = true;

		ud.GetComponent<NativeCallBack>().DKOnPayCharGiftSuccess();

		Assert.Equal(150, ud.baseData.sumDiamondNum);
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_Kazama).unlockCheck);
	}

	// ---- VIP

	[Fact]
	public void GoldVipIsGrantedOnlyAfterAPayment()
	{
		UserData ud = Menu(0);
		int coins = ud.baseData.coinNum, tickets = ud.baseData.entrainceNum;
		Press(Button(B.Btn_vip));

		Dictionary<string, object> bill = Buy(Part("Panel_GoldVip", "buyBtn"));
		Assert.Equal(new object[] { "3454", "12" }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.False(ud.exData1.isGoldVip);
		Assert.Equal(new[] { 0, coins }, new[] { ud.baseData.sumDiamondNum, ud.baseData.coinNum });

		Paid(bill);
		ud = Relaunch();
		Assert.True(ud.exData1.isGoldVip && ud.exData1.hasGetVipRwd);
		Assert.Equal(new[] { 10, coins + 2000, tickets + 30 }, new[] { ud.baseData.sumDiamondNum, ud.baseData.coinNum, ud.baseData.entrainceNum });
		Assert.Equal(new[] { 5, 5 }, new[] { Count(511), Count(508) });
	}

	// Entering the menu on a new day, a VIP gets the reward panel; its button gives the pack's
	// grant again, once that day.
	[Fact]
	public void TheVipRewardIsGivenOnceADay()
	{
		UserData ud = Launch();
		ud.exData1.isGoldVip = true;
		ud.exData1.hasGetVipRwd = true;
		ud.baseData.uiTutorialProgress = 1;
		ud.baseData.lastLoginTime = "2026-03-01 08:00:00";
		GameApp.CheckRunTime("2026-03-01 20:00:00");
		Home();
		Assert.False(Open("Panel_GoldVip"));

		ud = NextLogin("2026-03-02 07:00:00");
		Assert.False(Part("Panel_GoldVip", "buyBtn").activeSelf);
		Tap(Part("Panel_GoldVip", "rwdBtn"));
		Assert.Equal(new[] { 10, 5, 5 }, new[] { ud.baseData.sumDiamondNum, Count(511), Count(508) });
		Assert.True(Open("Panel_Sign"));

		ud = NextLogin("2026-03-02 21:00:00");
		Assert.False(Open("Panel_GoldVip"));
		Assert.Equal(10, ud.baseData.sumDiamondNum);
		Assert.Empty(Bills());
	}

	// Quit, start again at that time (the title's daily rollover), then the menu.
	static UserData NextLogin(string now)
	{
		UserData ud = Relaunch();
		GameApp.CheckRunTime(now);
		Home();
		return ud;
	}

	// ---- limited-time offers

	[Theory]
	[InlineData("limitGiftBtn1", "3349", "10", PlayerCharacter.CHR_Shin_Astronaut)]
	[InlineData("limitGiftBtn2", "4281", "12", PlayerCharacter.CHR_Himawari)]
	[InlineData("petOffBtn", "4287", "12", PlayerCharacter.NONE)]
	public void ALimitedOfferIsGrantedOnlyAfterAPayment(string offer, string id, string price, PlayerCharacter chr)
	{
		UserData ud = Menu(0);
		ud.exData1.limitPayType = offer == "limitGiftBtn2" ? 2 : 1;
		Engine.Frame();
		GameObject button = Get<GameObject>(Offers(), offer);
		Assert.True(button.activeSelf);
		Press(button);

		Dictionary<string, object> bill = Buy(Part("Panel_timegift", "buyBtn"));
		Assert.Equal(new object[] { id, price }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.False(Owned(ud, chr));

		Paid(bill);
		Assert.False(button.activeSelf);
		Assert.True(Open(chr == PlayerCharacter.NONE ? "Game_PetRwd" : "Panel_LevelRwd"));
		ud = Relaunch();
		Assert.True(Owned(ud, chr));
		Assert.Equal(chr == PlayerCharacter.CHR_Shin_Astronaut ? "1-1-0" : "1-0-0", ud.baseData.unlockSlot);
	}

	// The payment may come back while the offers are not on screen; the astronaut still opens the slot.
	[Fact]
	public void APaidAstronautOfferOpensTheSlotWhenTheOffersAreNotShown()
	{
		UserData ud = Menu(0);
		Engine.Frame();
		Press(Get<GameObject>(Offers(), "limitGiftBtn1"));
		Dictionary<string, object> bill = Buy(Part("Panel_timegift", "buyBtn"));
		Offers().gameObject.SetActive(false);

		Paid(bill);
		Assert.Equal("1-1-0", Relaunch().baseData.unlockSlot);
	}

	// The offer shown flips between the astronaut and Himawari each time the frame counter runs out.
	[Fact]
	public void TheLimitedOfferTimerFlipsTheOffer()
	{
		UserData ud = Menu(0);
		LimitTimePayUI offers = Offers();
		Assert.True(Get<GameObject>(offers, "limitGiftBtn1").activeSelf && !Get<GameObject>(offers, "limitGiftBtn2").activeSelf);
		// The counter's hour of frames reads in seconds, falling one a second.
		UILabel time = Get<GameObject>(offers, "timeLabel").GetComponent<UILabel>();
		ShowFPS.limitPayLeftTime = 216000;
		Engine.Run(1f);
		Assert.Equal("00:59:59", time.text);
		Engine.Run(1f);
		Assert.Equal("00:59:58", time.text);

		ShowFPS.limitPayLeftTime = 3;
		Engine.Run(3 / 60f);
		Engine.Frame();

		Assert.Equal(2, ud.exData1.limitPayType);
		Assert.True(!Get<GameObject>(offers, "limitGiftBtn1").activeSelf && Get<GameObject>(offers, "limitGiftBtn2").activeSelf);
		Assert.Equal(216000 - 1, ShowFPS.limitPayLeftTime);
		Assert.Equal(2, Relaunch().exData1.limitPayType);
	}

	// ---- discount store

	[Fact]
	public void TheDiscountStoreReoffersOnlyThePacksNotYetBought()
	{
		UserData ud = Menu(0);
		ud.baseData.getSuperGift = 1;
		Press(Button(B.Btn_discount));
		DiscountStoreUI store = PanelManager.S.GetPanel("Panel_DiscountStore").GetComponent<DiscountStoreUI>();
		DiscountBtn btn = Get<DiscountBtn>(store, "getBtn");
		GameObject get = btn.gameObject;

		Press(get);
		Assert.Empty(Bills());
		Press(Get<UITab[]>(store, "tabs")[1].gameObject);
		Assert.Equal("18", Get<UILabel>(btn, "label").text);
		Dictionary<string, object> bill = Buy(get);
		Assert.Equal(new object[] { "2166", "18" }, new[] { bill["itemId"], bill["itemPrice"] });
		Assert.Equal(0, ud.baseData.getItemGift);
		Press(Get<UITab[]>(store, "tabs")[2].gameObject);
		Assert.Equal("3208", Buy(get)["itemId"]);
		Assert.Equal(0, ud.exData1.getChrGift);

		Paid(bill);
		Press(Get<UITab[]>(store, "tabs")[1].gameObject);
		Press(get);
		Assert.Empty(Bills());
		Assert.Equal(1, ud.baseData.getItemGift);
	}

	// ---- endless gift

	// Passing map 1 position 5 unlocks endless once: a popup, on its close the lock animation,
	// at its end the gift, whose button gives the items.
	[Fact]
	public void EndlessUnlockGivesTheEndlessGiftOnce()
	{
		UserData ud = Menu(0);
		Call(Map(), "JudgeEndLessUnlock", 1, 106);
		Assert.Equal(1, ud.baseData.endlessUnlock);
		Call(PanelManager.S.GetPanel("Panel_Popup").GetComponent<MessagePopup>(), "SendCloseMessage");
		Engine.Run(0.5f);
		Press(Part("Panel_EndlessGift", "okObj"));
		Assert.False(Open("Panel_EndlessGift"));

		ud = Relaunch();
		Home();
		Call(Map(), "JudgeEndLessUnlock", 1, 106);
		Assert.Null(PanelManager.S.GetPanel("Panel_Popup"));
		Assert.All(new[] { 507, 508, 509, 510, 511, 513, 503 }, id => Assert.Equal(1, Count(id)));
	}

	// ---- helpers: the menu scene's part that the purchases touch, and the phone

	// The save past the menu tutorial, its diamond balance, and the menu scene as the host builds it.
	static UserData Menu(int diamonds)
	{
		UserData ud = Launch();
		ud.baseData.sumDiamondNum = diamonds;
		ud.baseData.uiTutorialProgress = 1;
		Home();
		return ud;
	}

	// The level map's script, as its panel's prefab holds it (only its unlock check is run).
	static GameMap Map()
	{
		return ((GameObject)Resources.Load("Prefabs/" + PanelID.PANEL_LEVEL_MAP)).GetComponent<GameMap>();
	}

	// The menu scene as the host builds it, started.
	static void Home()
	{
		Program.BuildScene("MainMenu");
		Engine.Frame();
	}

	// The scene's button of that type.
	static GameObject Button(B type)
	{
		return GameObject.Find(type.ToString());
	}

	static GameObject Item(B type)
	{
		foreach (GameObject panel in PanelManager.S.list.Values)
		{
			Transform t = panel.activeSelf ? panel.transform.Find(type.ToString()) : null;
			if (t != null)
			{
				return t.gameObject;
			}
		}
		throw new InvalidOperationException("no open panel holds " + type);
	}

	static GameObject Part(string panel, string path)
	{
		return PanelManager.S.GetPanel(panel).transform.Find(path).gameObject;
	}

	static T Get<T>(object target, string field)
	{
		return (T)Get(target, field);
	}

	static int Count(int item)
	{
		PlayerItem pi;
		return UserData.Instance.playerItems.TryGetValue(item, out pi) ? pi.count : 0;
	}

	static bool Owned(UserData ud, PlayerCharacter chr)
	{
		return chr == PlayerCharacter.NONE ? ud.petItems.ContainsKey(14) && ud.petItems.ContainsKey(31) : ud.FindCharacter(chr).unlockCheck;
	}

	// The menu's gift banner.
	static GameObject Banner(out UISprite sprite)
	{
		BannerItemUI banner = UnityEngine.Object.FindObjectOfType<BannerItemUI>();
		sprite = Get<UISprite>(banner, "bannerSpr");
		return banner.gameObject;
	}

	// The menu's limited-offer corner (scene object LimitTimePay_android).
	static LimitTimePayUI Offers()
	{
		return GameObject.Find("LimitTimePay_android").GetComponent<LimitTimePayUI>();
	}

	static bool Open(string panel)
	{
		return PanelManager.S.ContainActive(panel);
	}

	// A tap, then a frame (Start of what it opened).
	static void Press(GameObject go)
	{
		Tap(go);
		Engine.Frame();
	}

	// A tap that starts a real-money purchase: the one bill sent to the payment SDK, after the
	// stand-in's answer (one frame later) cleared the paying state.
	Dictionary<string, object> Buy(GameObject go)
	{
		Tap(go);
		Assert.True(PayUtils.Instance.isPaying);
		Engine.Frame();
		Assert.False(PayUtils.Instance.isPaying);
		List<Dictionary<string, object>> bills = Bills();
		Assert.Single(bills);
		return bills[0];
	}

	// The bills sent to the payment SDK (dkPayClicked) since the last look.
	List<Dictionary<string, object>> Bills()
	{
		List<Dictionary<string, object>> bills = new List<Dictionary<string, object>>();
		string[] lines = log.ToString().Split('\n');
		foreach (string line in lines)
		{
			int at = line.IndexOf(".dkPayClicked(");
			if (at >= 0)
			{
				at += ".dkPayClicked(".Length;
				bills.Add(Json.Deserialize(line.Substring(at, line.LastIndexOf(')') - at)) as Dictionary<string, object>);
			}
		}
		bills.RemoveRange(0, billsSeen);
		billsSeen += bills.Count;
		return bills;
	}

	// The phone's answer after a real payment of that bill.
	static void Paid(Dictionary<string, object> bill)
	{
		Dictionary<string, object> paid = new Dictionary<string, object> { { "itemId", bill["itemId"] }, { "orderId", "order-1" }, { "itemPrice", bill["itemPrice"] } };
		UserData.Instance.GetComponent<NativeCallBack>().DKOnPaymentSuccess(Json.Serialize(paid));
	}
}
