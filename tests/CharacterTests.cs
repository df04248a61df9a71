// Characters (buy, level-up, skills, max level, deck and slots, costume picker) and pre-run items.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Menu or Launch and opens its panels through the helpers at the end of the
/// class. Main taps the home screen's endless button, and Card also taps slot 0 to open the picker.
/// Checks made after Relaunch read the UserData it returns, so they test what was saved, not only
/// what is in memory.
/// </summary>
public class CharacterTests : GameTest
{
	// ---- buy or unlock a character

	[Fact]
	public void BuyingACoinCharacterUnlocksItAndSavesIt()
	{
		UserData ud = Menu();
		// The assertions below show what this purchase costs: 5000 coins before and 2000 after
		// means Bochan costs 3000 coins.
		ud.baseData.coinNum = 5000;
		ChrCard card = Card(PlayerCharacter.CHR_Bochan);

		Tap(BuyButton(card));
		// One frame lets the purchase finish before the balance, the BUYCHR activity count and the
		// reward panel are checked.
		Engine.Frame();

		Assert.Equal(2000, ud.baseData.coinNum);
		Assert.Equal(1, ud.baseData.GetActivePara(ActivePara.BUYCHR));
		Assert.True(PanelManager.S.IsOpenPanel(PanelID.PANEL_LEVEL_RWD));
		// The same balance is checked again after the relaunch, which shows the coins were saved
		// as well as the unlock.
		ud = Relaunch();
		Assert.True(ud.FindCharacter(PlayerCharacter.CHR_Bochan).unlockCheck);
		Assert.Equal(2000, ud.baseData.coinNum);
	}

	/// <summary>
	/// In the third row Nene costs 150 diamonds, so 200 − 150 leaves 50. In the first two rows the
	/// balance is one short of the price, so nothing changes and the character stays locked.
	/// </summary>
	[Theory]
	[InlineData(PlayerCharacter.CHR_Masao, 999, 0, false, 999, 0)]		// c_1000: coins short
	[InlineData(PlayerCharacter.CHR_Nene, 1000, 149, false, 1000, 149)]	// d_150: diamonds short, top-up unpaid
	[InlineData(PlayerCharacter.CHR_Nene, 1000, 200, true, 1000, 50)]	// d_150 paid in diamonds
	public void ACharacterIsPaidInItsCurrencyAndRefusedWhenShort(PlayerCharacter chr, int coins, int diamonds, bool unlocked, int coinsLeft, int diamondsLeft)
	{
		UserData ud = Menu();
		ud.baseData.coinNum = coins;
		ud.baseData.sumDiamondNum = diamonds;
		// The balances are refreshed after both fields are set and before the card is opened.
		ud.RefreshBase();
		ChrCard card = Card(chr);

		Tap(BuyButton(card));
		// Nothing taps the prompt that a refused purchase may raise, so any top-up it offers stays
		// unpaid.
		Engine.Run(0.1f);

		ud = Relaunch();
		Assert.Equal(unlocked, ud.FindCharacter(chr).unlockCheck);
		Assert.Equal(coinsLeft, ud.baseData.coinNum);
		Assert.Equal(diamondsLeft, ud.baseData.sumDiamondNum);
	}

	[Fact]
	public void ARealMoneyCharacterStaysLockedUnpaidAndUnlocksOnlyOnThePhonesSuccess()
	{
		// The 500 diamonds are there to show that a real-money character is not bought with them.
		UserData ud = Menu();
		ud.baseData.sumDiamondNum = 500;
		ChrCard card = Card(PlayerCharacter.CHR_Kazama);

		Tap(BuyButton(card));
		Engine.Run(0.1f);

		Assert.False(ud.FindCharacter(PlayerCharacter.CHR_Kazama).unlockCheck);
		// The buy tap neither unlocks the character nor leaves a payment marked in progress.
		Assert.False(PayUtils.Instance.isPaying);
		Assert.Equal(500, ud.baseData.sumDiamondNum);

		// Only the phone's success callback for this item unlocks the character, and the unlock is
		// checked after a relaunch.
		Pay("3337", "12");

		Assert.True(Relaunch().FindCharacter(PlayerCharacter.CHR_Kazama).unlockCheck);
	}

	[Fact]
	public void TheInfoButtonOpensTheCharactersInfoWhosePictureNeedsTheServer()
	{
		Menu();
		ChrCard card = Card(PlayerCharacter.CHR_Nene);

		Tap((GameObject)Get(card, "infoBtn"));
		CharInfoUI info = PanelManager.S.GetPanel(PanelID.PANEL_CHRINFO).GetComponent<CharInfoUI>();
		// While the picture loads, the rotating sprite shows and the connection label is hidden.
		Assert.True(((UISprite)Get(info, "rotateSpr")).enabled);
		Assert.False(((UILabel)Get(info, "connectLabel")).enabled);
		// With no server started, 0.2 s is enough for the request to fail. The texture stays
		// hidden and the network alert text shows.
		Engine.Run(0.2f);

		Assert.False(((UITexture)Get(info, "txture")).enabled);
		Assert.Equal("网络链接异常", GameAlert.instance.label.text);
		Tap((GameObject)Get(info, "closeBtn"));
		Assert.False(PanelManager.S.IsOpenPanel(PanelID.PANEL_CHRINFO));
	}

	// ---- level-up, skill-up, one-tap max level

	[Fact]
	public void LevelUpPaysTheLevelsCoinsAndRaisesItOnce()
	{
		UserData ud = Menu();
		ud.baseData.coinNum = 1000;
		// Culture opens the upgrade panel with the default character at level 1 and skill 1.
		CultureUI culture = Culture(PlayerCharacter.CHR_DEFAULT, 1, 1);

		Tap((GameObject)Get(culture, "attLvUpBtn"));

		Assert.Equal(2, ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).characterLevel);
		// The LVUP activity count rises by exactly one for a single tap.
		Assert.Equal(1, ud.baseData.GetActivePara(ActivePara.LVUP));
		ud = Relaunch();
		Assert.Equal(2, ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).characterLevel);
		// 1000 − 900 shows that level 1 to 2 costs 100 coins.
		Assert.Equal(900, ud.baseData.coinNum);
	}

	/// <summary>
	/// From level 40 the price is 10 diamonds, so 25 leaves 15 and the level becomes 41. In the
	/// short rows both the level and the balances stay as they were.
	/// </summary>
	[Theory]
	[InlineData(1, 99, 0, 1, 99, 0)]	// C_100: coins short
	[InlineData(40, 0, 9, 40, 0, 9)]	// D_10: diamonds short, top-up unpaid
	[InlineData(40, 0, 25, 41, 0, 15)]	// D_10 paid in diamonds
	public void LevelUpIsPaidInTheTablesCurrencyAndRefusedWhenShort(int level, int coins, int diamonds, int levelAfter, int coinsLeft, int diamondsLeft)
	{
		UserData ud = Menu();
		ud.baseData.coinNum = coins;
		ud.baseData.sumDiamondNum = diamonds;
		ud.RefreshBase();
		CultureUI culture = Culture(PlayerCharacter.CHR_DEFAULT, level, 1);

		Tap((GameObject)Get(culture, "attLvUpBtn"));
		// The short rows may raise a top-up prompt, which nothing answers.
		Engine.Run(0.1f);

		ud = Relaunch();
		Assert.Equal(levelAfter, ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).characterLevel);
		Assert.Equal(coinsLeft, ud.baseData.coinNum);
		Assert.Equal(diamondsLeft, ud.baseData.sumDiamondNum);
	}

	/// <summary>
	/// In the first row, skill 1 to 2 costs 200 coins, so 1000 leaves 800. The second row has the
	/// same money, but the character is at level 1, so the skill stays at 1. The last two rows
	/// raise skill 30 to 31 for 10 diamonds, refused with 5 and 12 → 2 when paid.
	/// </summary>
	[Theory]
	[InlineData(2, 1, 1000, 0, 2, 800, 0)]		// c_200 paid in coins
	[InlineData(1, 1, 1000, 0, 1, 1000, 0)]		// needs character level 2
	[InlineData(31, 30, 0, 5, 30, 0, 5)]		// d_10: diamonds short, top-up unpaid
	[InlineData(31, 30, 0, 12, 31, 0, 2)]		// d_10 paid in diamonds
	public void SkillUpNeedsTheCharacterLevelAndIsRaisedOnlyWhenPaid(int level, int skill, int coins, int diamonds, int skillAfter, int coinsLeft, int diamondsLeft)
	{
		UserData ud = Menu();
		ud.baseData.coinNum = coins;
		ud.baseData.sumDiamondNum = diamonds;
		ud.RefreshBase();
		CultureUI culture = Culture(PlayerCharacter.CHR_DEFAULT, level, skill);

		Tap((GameObject)Get(culture, "skillLvUpObj"));
		Engine.Run(0.1f);

		ud = Relaunch();
		Assert.Equal(skillAfter, ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).skillLevel);
		Assert.Equal(coinsLeft, ud.baseData.coinNum);
		Assert.Equal(diamondsLeft, ud.baseData.sumDiamondNum);
	}

	[Fact]
	public void OneTapMaxLevelChangesNothingUnpaidAndMaxesOnThePhonesSuccess()
	{
		UserData ud = Menu();
		ud.baseData.sumDiamondNum = 1000;
		// The 1000 diamonds are not spent on the one-tap max level, which only a real-money
		// payment grants.
		CultureUI culture = Culture(PlayerCharacter.CHR_DEFAULT, 3, 2);

		Tap((GameObject)Get(culture, "maxLvObj"));
		Engine.Run(0.1f);

		CharacterData cd = ud.FindCharacter(PlayerCharacter.CHR_DEFAULT);
		Assert.Equal(3, cd.characterLevel);
		Assert.Equal(2, cd.skillLevel);
		Assert.Equal(1000, ud.baseData.sumDiamondNum);

		// After this success callback, both the character level and the skill level read 60 once
		// the data is reloaded.
		Pay("3346", "10");

		cd = Relaunch().FindCharacter(PlayerCharacter.CHR_DEFAULT);
		Assert.Equal(60, cd.characterLevel);
		Assert.Equal(60, cd.skillLevel);
	}

	// ---- deck and slots

	[Fact]
	public void ChoosingACharacterPlacesItInTheSelectedSlotAndSavesItsPosition()
	{
		UserData ud = Menu();
		// A position of -1 means Nene is owned but not in the deck.
		Own(ud, PlayerCharacter.CHR_Nene, -1);
		MainMenu menu = Main();

		Tap(Slot(menu, 0).gameObject);
		Engine.Frame();
		Tap(CardOf(PlayerCharacter.CHR_Nene).gameObject);
		// The picker is closed through its close object before the deck and the slot are checked.
		Tap((GameObject)Get(PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_CHAR).GetComponent<ChrSelUI>(), "closeObj"));

		Assert.Equal(PlayerCharacter.CHR_Nene, GameApp.player_deck[0].chr);
		Assert.Equal(PlayerCharacter.CHR_Nene, Slot(menu, 0).getChr());
		ud = Relaunch();
		Assert.Equal(0, ud.FindCharacter(PlayerCharacter.CHR_Nene).chrPos);
		// The default character, which held slot 0, is pushed out of the deck with position -1
		// rather than moved elsewhere.
		Assert.Equal(-1, ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).chrPos);
	}

	[Fact]
	public void ChoosingACharacterAlreadyInTheDeckSwapsThePositions()
	{
		UserData ud = Menu();
		// Opening the second slot lets Nene be placed at position 1 before the menu reads the
		// deck.
		ud.baseData.UpdateSlotUnlock(1, 1);
		Own(ud, PlayerCharacter.CHR_Nene, 1);
		MainMenu menu = Main();
		Assert.Equal(PlayerCharacter.CHR_Nene, GameApp.player_deck[1].chr);

		Tap(Slot(menu, 0).gameObject);
		// Picking Nene, who is already at 1, for slot 0 swaps the two characters' positions
		// instead of putting Nene in the deck twice.
		Tap(CardOf(PlayerCharacter.CHR_Nene).gameObject);

		Assert.Equal(PlayerCharacter.CHR_Nene, GameApp.player_deck[0].chr);
		Assert.Equal(PlayerCharacter.CHR_DEFAULT, GameApp.player_deck[1].chr);
		ud = Relaunch();
		Assert.Equal(0, ud.FindCharacter(PlayerCharacter.CHR_Nene).chrPos);
		Assert.Equal(1, ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).chrPos);
	}

	/// <summary>
	/// unlockSlot holds one digit per slot, and "1-0-0" is the state with only the first slot open.
	/// Opening the third slot with 130 diamonds leaves 130 − 120 = 10, and its digit becomes 1
	/// while the second stays 0.
	/// </summary>
	[Theory]
	[InlineData(1, 19, "1-0-0", 19)]	// the second slot costs 20: short, top-up unpaid
	[InlineData(1, 20, "1-1-0", 0)]
	[InlineData(2, 119, "1-0-0", 119)]	// the third slot costs 120
	[InlineData(2, 130, "1-0-1", 10)]
	public void ASlotCostsItsDiamondsAndStaysLockedUnpaid(int slot, int diamonds, string slots, int diamondsLeft)
	{
		UserData ud = Menu();
		ud.baseData.sumDiamondNum = diamonds;
		ud.RefreshBase();
		MainMenu menu = Main();

		// The lock button sits inside the slot's lockUI object.
		Tap(((UISprite)Get(Get(Slot(menu, slot), "lockUI"), "lockBtn")).gameObject);
		// One second covers both the payment and any top-up prompt when the balance is short.
		Engine.Run(1f);

		ud = Relaunch();
		Assert.Equal(slots, ud.baseData.unlockSlot);
		Assert.Equal(diamondsLeft, ud.baseData.sumDiamondNum);
	}

	[Fact]
	public void ALockedSlotOpensNoCharacterChoice()
	{
		Menu();
		MainMenu menu = Main();
		Tap((GameObject)Get(menu, "colli"));
		Engine.Run(0.5f);
		// Tapping colli and waiting moves the selection to the third slot, which is still locked
		// in this save.
		Assert.Equal(2, menu.GetSelPos());

		Tap(Slot(menu, 2).gameObject);

		// No picker panel is created at all, as the null check shows.
		Assert.Null(PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_CHAR));
	}

	[Fact]
	public void NormalLevelsRefuseTheStagesOwnCharacter()
	{
		UserData ud = Menu();
		Own(ud, PlayerCharacter.CHR_Nene, -1);
		Own(ud, PlayerCharacter.CHR_Bochan, -1);
		// With map 1 set, the picker treats Nene as the stage's own character.
		GameMap.rotateMapID = 1;
		PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR);
		Engine.Frame();

		Tap(CardOf(PlayerCharacter.CHR_Nene).gameObject);
		Assert.Equal(TextResManager.instance.Get("UI_CURRCHR"), ((UILabel)Get(MessagePopup.instance, "msg")).text);
		// The refusal shows the UI_CURRCHR message and leaves the saved choice for normal levels
		// at the default character.
		Assert.Equal((int)PlayerCharacter.CHR_DEFAULT, ud.exData2.selChr_Level_General);

		Tap(CardOf(PlayerCharacter.CHR_Bochan).gameObject);
		Assert.Equal((int)PlayerCharacter.CHR_Bochan, Relaunch().exData2.selChr_Level_General);
	}

	// ---- legacy character list, costume and action picker

	[Fact]
	public void TheLegacyEditorSetsTheDeckInPickOrderWithEachSlotsPickedAction()
	{
		UserData ud = Menu();
		Own(ud, PlayerCharacter.CHR_Nene, -1);
		// The level is set before Own, so Own's refresh of the character info includes it.
		ud.FindCharacter(PlayerCharacter.CHR_Masao).characterLevel = 10;
		Own(ud, PlayerCharacter.CHR_Masao, -1);

		Tap(Main().transform.FindChild("Btn_Char").gameObject);
		Engine.Frame();
		GameObject popup = PanelManager.S.GetPanel(PanelID.PANEL_CHAR);
		// The popup sits at z −70.
		Assert.Equal(-70, popup.transform.localPosition.z);
		// Each character is picked in turn and confirmed with CosSelectOk, which fills the deck in
		// the order of the picks.
		foreach (PlayerCharacter chr in new PlayerCharacter[] { PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Masao, PlayerCharacter.CHR_DEFAULT })
		{
			Call(LegacyButton(chr), "ChangeListButton");
			Engine.Frame();
			if (chr == PlayerCharacter.CHR_Masao)
			{
				Cos().action2.TryCheck();	// Masao's second action
				Engine.Frame();
			}
			Call(Cos(), "CosSelectOk");
		}
		Call(MessagePopup.instance, "SendOkMessage");

		// The last OK message, sent after the loop, is the one that commits the whole deck.
		Assert.Equal(new PlayerCharacter[] { PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Masao, PlayerCharacter.CHR_DEFAULT }, GameApp.player_deck.ConvertAll(d => d.chr).ToArray());
		// Masao's entry is 1 because his second action was checked. The others keep action 0.
		Assert.Equal(new int[] { 0, 1, 0 }, GameApp.player_deck.ConvertAll(d => d.equiped_action_no).ToArray());
		Tap(popup.transform.FindChild("Btn_Char_Close").gameObject);
		Assert.False(popup.activeSelf);
	}

	[Fact]
	public void ALeaderPickSwapsTheCharacterWithItsEquippedActionIntoTheFirstSlot()
	{
		UserData ud = Menu();
		Own(ud, PlayerCharacter.CHR_Nene, -1);
		ud.FindCharacter(PlayerCharacter.CHR_DEFAULT).characterLevel = 10;
		// The deck starts as the default character, Nene and an empty third slot.
		GameApp.player_deck.AddRange(new PlayDeckData[] { new PlayDeckData(PlayerCharacter.CHR_DEFAULT), new PlayDeckData(PlayerCharacter.CHR_Nene), new PlayDeckData() });
		PanelManager.S.Load(PanelID.PANEL_CHAR).GetComponent<PanelCharacterSelectPopUp>().ShowCharaSelect();
		Engine.Frame();

		Cos().chrList.dlg.ShowLeaderSelect();
		Engine.Frame();
		// The leader shown first has its second action open but the first equipped.
		Assert.True(Cos().chrList.action1.flag);
		Call(LegacyButton(PlayerCharacter.CHR_Nene), "ChangeListButton");
		// Picking a leader asks for confirmation with the LEADER_SELECT text, and the deck only
		// changes after OK.
		Assert.Equal(TextResManager.instance.Get("LEADER_SELECT"), ((UILabel)Get(MessagePopup.instance, "msg")).text);
		Call(MessagePopup.instance, "SendOkMessage");

		Assert.Equal(PlayerCharacter.CHR_Nene, GameApp.player_deck[0].chr);
		// Nene moves to slot 0 together with her equipped action 1, and the character that was
		// leader moves to Nene's old slot.
		Assert.Equal(1, GameApp.player_deck[0].equiped_action_no);
		Assert.Equal(PlayerCharacter.CHR_DEFAULT, GameApp.player_deck[1].chr);
	}

	[Fact]
	public void TheSlotPopupFillsTheDeckSlotBySlotAndALeaderPickSwapsOrReplaces()
	{
		Menu();
		PopupChangeSlotChr popup = PanelManager.S.Load("Popup_ChangeSlotChr").GetComponent<PopupChangeSlotChr>();
		Engine.Frame();
		// The deck is filled after the popup has loaded and run a frame.
		GameApp.player_deck.AddRange(new PlayDeckData[] { new PlayDeckData(PlayerCharacter.CHR_DEFAULT), new PlayDeckData(), new PlayDeckData() });

		// In this mode each ChangeChr fills the next slot in order (0, 1, 2), whatever was in it
		// before.
		popup.ShowPopup_0();
		foreach (PlayerCharacter chr in new PlayerCharacter[] { PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_DEFAULT })
		{
			Call(popup, "ChangeChr", chr);
		}
		Assert.Equal(new PlayerCharacter[] { PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_DEFAULT }, GameApp.player_deck.ConvertAll(d => d.chr).ToArray());

		popup.ShowPopup_Leader();
		Call(popup, "ChangeChr", PlayerCharacter.CHR_DEFAULT);
		// The default character was in slot 2, so choosing it as leader swaps it with Nene.
		Assert.Equal(new PlayerCharacter[] { PlayerCharacter.CHR_DEFAULT, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_Nene }, GameApp.player_deck.ConvertAll(d => d.chr).ToArray());

		popup.ShowPopup_Leader();
		Call(popup, "ChangeChr", PlayerCharacter.CHR_Masao);
		// Masao is not in the deck, so choosing him as leader replaces slot 0 and pushes no one
		// out of the other slots.
		Assert.Equal(new PlayerCharacter[] { PlayerCharacter.CHR_Masao, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_Nene }, GameApp.player_deck.ConvertAll(d => d.chr).ToArray());
	}

	// ---- pre-run items and lucky card

	[Fact]
	public void BuyingAnItemOnTheShelfAddsItAndSavesIt()
	{
		UserData ud = Menu();
		ud.baseData.coinNum = 2000;
		ud.RefreshBase();
		MainMenu menu = Main();
		// The start button opens the item shelf that Buy searches.
		Tap((GameObject)Get(menu, "startGameBtn"));
		Engine.Frame();

		Tap(Buy(menu, 503));

		Assert.Equal(1, ud.baseData.GetActivePara(ActivePara.BUYITEM));
		ud = Relaunch();
		Assert.Equal(1, ud.playerItems[503].count);
		// 2000 − 1500 shows that item 503 costs 500 coins.
		Assert.Equal(1500, ud.baseData.coinNum);
	}

	/// <summary>
	/// Item 508 costs 10 diamonds, so 10 pays for it exactly and leaves 0.
	/// </summary>
	[Theory]
	[InlineData(503, 499, 0, 0, 499, 0)]	// 500 coins: short
	[InlineData(508, 500, 9, 0, 500, 9)]	// 10 diamonds: short, top-up unpaid
	[InlineData(508, 500, 10, 1, 500, 0)]	// 10 diamonds paid
	public void AnItemIsPaidInItsCurrencyAndRefusedWhenShort(int itemId, int coins, int diamonds, int count, int coinsLeft, int diamondsLeft)
	{
		UserData ud = Menu();
		ud.baseData.coinNum = coins;
		ud.baseData.sumDiamondNum = diamonds;
		ud.RefreshBase();
		MainMenu menu = Main();
		Tap((GameObject)Get(menu, "startGameBtn"));
		Engine.Frame();

		Tap(Buy(menu, itemId));
		Engine.Run(0.1f);

		ud = Relaunch();
		// When a purchase is refused no entry is made for the item, so a missing key counts as 0.
		Assert.Equal(count, ud.playerItems.ContainsKey(itemId) ? ud.playerItems[itemId].count : 0);
		Assert.Equal(coinsLeft, ud.baseData.coinNum);
		Assert.Equal(diamondsLeft, ud.baseData.sumDiamondNum);
	}

	[Fact]
	public void TheLuckyBoxRollsALuckyCardInsteadOfAnItemAndTheFirstEndlessRollIsTen()
	{
		UserData ud = Menu();
		ud.baseData.coinNum = 3000;
		ud.RefreshBase();
		MainMenu menu = Main();
		Tap((GameObject)Get(menu, "startGameBtn"));
		Engine.Frame();

		// Item 512 costs 1000 coins, since 3000 leaves 2000. It is not kept as an item but becomes
		// the lucky card.
		Tap(Buy(menu, 512));
		Engine.Run(0.5f);

		LuckyBtnUI lucky = (LuckyBtnUI)Get(menu, "lucky");
		Assert.True(lucky.gameObject.activeSelf);
		Assert.Equal(10, lucky.luckyModel.id);
		ud = Relaunch();
		Assert.Equal(10, ud.baseData.luckyrwd_endless);
		// After the first roll, the first-roll flag is cleared.
		Assert.False(ud.baseData.firstLuckyFlag);
		Assert.False(ud.playerItems.ContainsKey(512));
		Assert.Equal(2000, ud.baseData.coinNum);
	}

	[Theory]
	[InlineData(GameMode.EndlessMode, 6)]	// a level-only row
	[InlineData(GameMode.LevelModel, 10)]	// an endless-only row
	public void LuckyRollsDrawTheirModesRowsAndNoCharacterAlreadyOwned(GameMode mode, int otherModesRow)
	{
		// Launch builds no scene, since rolling the lucky reward needs only the saved data and the
		// game mode.
		UserData ud = Launch();
		Own(ud, PlayerCharacter.CHR_Masao, -1);
		GameApp.gameMode = mode;
		System.Collections.Generic.HashSet<int> rolled = new System.Collections.Generic.HashSet<int>();
		// With 500 draws, a row that is allowed would almost surely appear. The excluded ones must
		// never appear.
		for (int i = 0; i < 500; i++)
		{
			rolled.Add(GlobalFunctions.GetRandLuckyRwd());
		}
		Assert.DoesNotContain(otherModesRow, rolled);
		// Row 4 (Masao joins) never appears because Masao is already owned, while row 5 does
		// because Bochan is not.
		Assert.DoesNotContain(4, rolled);	// Masao joins
		Assert.Contains(5, rolled);			// Bochan joins
		Assert.Contains(1, rolled);
	}

	[Theory]
	[InlineData(1, 10, 0, PlayerCharacter.CHR_DEFAULT)]		// score +10%
	[InlineData(2, 0, 1, PlayerCharacter.CHR_DEFAULT)]		// one barrier (503)
	[InlineData(10, 0, 0, PlayerCharacter.CHR_Nene)]		// Nene joins in slot 0
	public void TheLuckyCardAppliesOnceAtRunStart(int luckyId, int scoreAdd, int barriers, PlayerCharacter leader)
	{
		UserData ud = Launch();
		GameApp.gameMode = GameMode.EndlessMode;
		// The deck must hold a leader, because card 10 puts Nene in slot 0.
		GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
		ud.baseData.luckyrwd_endless = luckyId;

		// The first call applies the card and returns true. The second call returns false because
		// the card has been cleared.
		Assert.True(GlobalFunctions.HanderLucky());

		Assert.Equal(scoreAdd, GameApp.extScoreAdd);
		Assert.Equal(leader, GameApp.player_deck[0].chr);
		Assert.False(GlobalFunctions.HanderLucky());
		ud = Relaunch();
		Assert.Equal(barriers, ud.playerItems.ContainsKey(503) ? ud.playerItems[503].count : 0);
		// The reset card is also saved, so it does not apply again in the next session.
		Assert.Equal(0, ud.baseData.luckyrwd_endless);
	}

	// ---- character info picture

	[Fact]
	public void WithTheServerTheCharactersInfoShowsItsPicture()
	{
		StartServer();
		Menu();
		ChrCard card = Card(PlayerCharacter.CHR_Nene);

		Tap((GameObject)Get(card, "infoBtn"));
		UITexture picture = (UITexture)Get(PanelManager.S.GetPanel(PanelID.PANEL_CHRINFO).GetComponent<CharInfoUI>(), "txture");
		// The picture comes from a real request, so frames run in real time, at most 5000 of them
		// with a 1 ms pause each, until the texture arrives.
		for (int i = 0; i < 5000 && picture.mainTexture == null; i++)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(1);
		}

		Assert.True(picture.enabled);
		Assert.Equal("nene", picture.mainTexture.name);
		// The alert that the failed request showed in the other test is never created here.
		Assert.Null(GameAlert.instance);
	}

	// ---- the scene and prefab parts the jobs need

	// The menu scene as the host builds it, started, for a player past the menu tutorial with the
	// endless mode open.
	UserData Menu()
	{
		UserData ud = Launch();
		// Finishing the UI tutorial and opening the endless mode lets the endless button open the
		// setup panel with no tutorial in the way.
		ud.baseData.uiTutorialProgress = 1;
		ud.baseData.endlessUnlock = 1;
		ud.RefreshBase();
		Program.BuildScene("MainMenu");
		Engine.Frame();
		return ud;
	}

	// The card's level-up button opens the upgrade panel for a character at that level and skill.
	CultureUI Culture(PlayerCharacter chr, int level, int skill)
	{
		CharacterData cd = UserData.Instance.FindCharacter(chr);
		// The level and skill are written to the character and its info is refreshed before the
		// card is opened, so the panel shows them.
		cd.SetLv(level);
		cd.skillLevel = skill;
		UserData.Instance.RefreshChrInfo(chr);
		ChrCard card = Card(chr);
		Tap(((UISprite)Get(card, "lvUpObj")).gameObject);
		Engine.Frame();
		return PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_CULTURE).GetComponent<CultureUI>();
	}

	// What the phone's pay SDK sends when a real-money purchase is paid.
	static void Pay(string itemId, string price)
	{
		// The order id is always the same. Only the item id and the price change between calls.
		UserData.Instance.GetComponent<NativeCallBack>().DKOnPaymentSuccess("{\"itemId\":\"" + itemId + "\",\"orderId\":\"test-1\",\"itemPrice\":\"" + price + "\"}");
		Engine.Frame();
	}

	// A character's card, as the player reaches it: the endless screen's first slot opens the picker.
	ChrCard Card(PlayerCharacter chr)
	{
		// Each call opens the endless panel again through Main, then taps slot 0 to open the
		// picker.
		Tap(Slot(Main(), 0).gameObject);
		Engine.Frame();
		return CardOf(chr);
	}

	// The endless setup panel (Panel_Main) that the home screen's endless button opens.
	MainMenu Main()
	{
		Tap(GameObject.Find("UI Root/Camera/Base/BtnEndless"));
		Engine.Frame();
		return PanelManager.S.GetPanel(PanelID.PANEL_MAIN).GetComponent<MainMenu>();
	}

	static ChrCard CardOf(PlayerCharacter chr)
	{
		// Array.Find returns null when no card in the picker belongs to the character.
		return Array.Find(PanelManager.S.GetPanel(PanelID.PANEL_LEVEL_CHAR).GetComponentsInChildren<ChrCard>(), c => c.playercharacter == chr);
	}

	static PanelChrCosList Cos()
	{
		return PanelManager.S.GetPanel(PanelID.PANEL_CHAR).GetComponentInChildren<PanelChrCosList>();
	}

	// The newest copy of the list button for the character.
	static ChrSelectButton LegacyButton(PlayerCharacter chr)
	{
		// Unity names instantiated objects with "(Clone)", so template objects are skipped. The
		// last match in FindObjectsOfType's order is returned, or null when none match.
		ChrSelectButton last = null;
		foreach (ChrSelectButton b in UnityEngine.Object.FindObjectsOfType<ChrSelectButton>())
		{
			if (b.chr_code == chr && b.name.EndsWith("(Clone)"))
			{
				last = b;
			}
		}
		return last;
	}

	// The buy button of the shelf row that sells the item.
	static GameObject Buy(MainMenu menu, int itemId)
	{
		foreach (ItemSlot row in ((GameObject)Get(menu, "itemsParentObj")).GetComponentsInChildren<ItemSlot>())
		{
			if (row.itemId == itemId)
			{
				return (GameObject)Get(row, "buyBtn");
			}
		}
		// An item with no shelf row throws instead of returning null, so a test fails at the tap
		// rather than later.
		throw new InvalidOperationException("no shelf row for item " + itemId);
	}

	static LevelSelChrItem Slot(MainMenu menu, int i)
	{
		// The index counts slots from 0, so slot 1 is the second card slot.
		return ((LevelSelChrItem[])Get(menu, "chrObj"))[i];
	}

	static void Own(UserData ud, PlayerCharacter chr, int pos)
	{
		CharacterData cd = ud.FindCharacter(chr);
		cd.unlockCheck = true;
		// A position of -1 keeps the character owned but outside the deck. A number from 0 places
		// it in that slot.
		cd.chrPos = pos;
		ud.RefreshChrInfo(chr);
	}

	static GameObject BuyButton(ChrCard card)
	{
		// The buy button is the moneyObj of the card.
		return ((ChrCardBuyBtn)Get(card, "moneyObj")).gameObject;
	}
}
