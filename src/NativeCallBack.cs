/*
 * Receives string callbacks from the native side as public methods on a MonoBehaviour, most of
 * them carrying a JSON message parsed with MiniJSON. The payment handlers clear
 * PayUtils.Instance.isPaying and resume the game. DKOnPaymentSuccess reads the item ID and routes
 * it to a reward method, or, for any ID it does not list, to PayUtils.buyDimondSuccess, which
 * credits the diamond amount PayUtils stored when the purchase began. Reward methods change
 * UserData, save it through its Refresh calls and refresh whichever UI objects are found in the
 * scene at that moment. The Weibo handlers store login data, then search the game server for the
 * user and adopt its server ID before showing the friend rank list.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class NativeCallBack : MonoBehaviour
{
	/// <summary>
	/// Characters from the character gift that still wait for their reward panel.
	/// DKOnPayCharGiftSuccess creates the list lazily, shows only the first entry on each call and
	/// removes it, so any other entries stay here across calls.
	/// </summary>
	public static List<PlayerCharacter> charList;

	public NativeCallBack()
	{
	}

	/// <summary>
	/// Success handler for the pay flow that PayUtils.dkPay starts. The message must hold itemId,
	/// orderId and itemPrice; each is read with the dictionary indexer, so a message without one of
	/// them throws KeyNotFoundException at that line.
	/// </summary>
	public void DKOnPaymentSuccess(string message)
	{
		GameAlert.Show("支付成功");
		Debug.Log("NativeCallBack: DKOnPaymentSuccess===>" + message + "  length: " + message.Length + "  char: " + message[0] + " char2: " + message[1]);

		Dictionary<string, object> item = Json.Deserialize(message) as Dictionary<string, object>;
		string itemId = item["itemId"].ToString();
		string orderId = item["orderId"].ToString();
		string itemPrice = item["itemPrice"].ToString();
		// The channel is a fixed string, passed on only to the purchase logs.
		string channel = "MMV7";

		GlobalFunctions.Log("dbg====>" + itemId);
		// Clear the paying flag and resume play and time before dispatching, so the game is
		// running again whichever reward branch runs.
		PayUtils.Instance.isPaying = false;
		GameApp.Resume();
		GameApp.ResumeTime();

		Debug.Log("dbg " + itemId);
		// IDs are exact string matches. 3346, 3347 and 3348 all lead to the same max-level
		// handler, and 3349 and 4281 share the limited-character handler with different
		// characters.
		if (itemId.Equals("2161"))
		{
			this.DKOnPaySupergiftSuccess(PayWay.BAIDU, itemPrice, channel, orderId);//baidu
		}
		else if (itemId.Equals("2166"))
		{
			this.DKOnPayItemgiftSuccess(PayWay.BAIDU, itemPrice, channel, orderId);//baidu
		}
		else if (itemId.Equals("2167"))
		{
			this.DKOnPayLockSuccess();
		}
		else if (itemId.Equals("3208"))
		{
			this.DKOnPayCharGiftSuccess();
		}
		else if (itemId.Equals("3337"))
		{
			this.DKOnPayFengBuySuccess();
		}
		else if (itemId.Equals("3338"))
		{
			this.DKOnPayAstronBuySuccess();
		}
		else if (itemId.Equals("3346") || itemId.Equals("3347") || itemId.Equals("3348"))
		{
			this.DKOnPayMaxLevelSuccess();
		}
		else if (itemId.Equals("3454"))
		{
			this.DKOnPayGoldVipSuccess(); // new gold vip package
		}
		else if (itemId.Equals("3349"))
		{
			this.DKOnPayLimitChrSuccess(PlayerCharacter.CHR_Shin_Astronaut); // temp gift char
		}
		else if (itemId.Equals("4281"))
		{
			this.DKOnPayLimitChrSuccess(PlayerCharacter.CHR_Himawari); // temp gift char
		}
		else if (itemId.Equals("4287"))
		{
			this.DKOnPayLimitPetSuccess(); // temp gift pet
		}
		else
		{
			// Any unlisted ID is handled as a diamond pack. The amount credited is PayUtils'
			// purchasingItemAmount from the last dkPay, not a value from this message.
			PayUtils.Instance.buyDimondSuccess(PayWay.BAIDU, itemPrice, channel, orderId);
		}
	}

	/// <summary>
	/// Cancel, fail and close all undo the pause the same way; only the close handler first calls
	/// GlobalFunctions.LackDiamond.
	/// </summary>
	public void DKOnPaymentCanceled(string message)
	{
		PayUtils.Instance.isPaying = false;
		GameApp.Resume();
		GameApp.ResumeTime();
		GlobalFunctions.Log("NativeCallBack: DKOnPaymentCanceled===>" + message);
	}

	public void DKOnPaymentFailed(string message)
	{
		GameAlert.Show("支付失败");
		PayUtils.Instance.isPaying = false;
		GameApp.Resume();
		GameApp.ResumeTime();
		GlobalFunctions.Log("NativeCallBack: DKOnPaymentFailed===>" + message);
	}

	public void DKOnPaymentCenterClosed(string message)
	{
		GlobalFunctions.LackDiamond();
		
		PayUtils.Instance.isPaying = false;
		GameApp.Resume();
		GameApp.ResumeTime();
		GlobalFunctions.Log("NativeCallBack: DKOnPaymentCenterClosed===>" + message);
	}

	/// <summary>
	/// Reply to PayUtils.sdkInfoReq. The stored payMode later picks the pay-code column in
	/// PayUtils.getIDWithItemId: "MM", "CU" or otherwise eg.
	/// </summary>
	public void sdkInfoRespond(string message)
	{
		Dictionary<string, object> payInfo = Json.Deserialize(message) as Dictionary<string, object>;
		string payChannel = payInfo["payChannel"].ToString();
		string payMode = payInfo["payMode"].ToString();
		Debug.Log("mode: " + payMode + " channel: " + payChannel);
		GameApp.payChannel = payChannel;
		GameApp.payMode = payMode;
	}

	/// <summary>
	/// Keeps the raw auth JSON as the token and marks Weibo as logged in, then saves every
	/// top-level field as a string through PlayerPrefsManager.
	/// </summary>
	public void SinaWeiboOnAuthSuccess(string message)
	{
		GlobalFunctions.Log("NativeCallBack: SinaWeiboOnAuthSuccess===>" + message);
		SdkUtils.Instance.SinaOnAuthToken = message;
		SdkUtils.Instance.IsLoginWeibo = true;

		Dictionary<string, object> item = Json.Deserialize(message) as Dictionary<string, object>;
		Dictionary<string, string> sinaData = new Dictionary<string, string>();
		foreach (string itembase in item.Keys)
		{
			sinaData.Add(itembase, item[itembase].ToString());
		}
		if (sinaData.ContainsKey("sina_expiresIn"))
		{
			// .NET ticks count 100 ns units from year 1, and 621355968000000000 is the tick count
			// at 1970-01-01 UTC, so this yields Unix seconds. For example, 10,000,000 ticks past
			// that constant yields 1. The received expiresIn value is replaced by this save time.
			long d = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L;
			sinaData["sina_expiresIn"] = d.ToString();
		}
		PlayerPrefsManager.Save(sinaData);
	}

	public void SinaGetUserOnComplete(string message)
	{
		// Fills CurrentUserInfo from the profile JSON; int.Parse throws if the follower count is
		// not an integer string. It then searches the server by weiboId with an empty first
		// argument, and the reply arrives in OnSearchUserCompleted.
		GlobalFunctions.Log("NativeCallBack: SinaGetUserOnComplete===>" + message);
		Dictionary<string, object> item = Json.Deserialize(message) as Dictionary<string, object>;
		LoginUtils.Instance.CurrentUserInfo.weiboId = item["weibo_id"].ToString();
		LoginUtils.Instance.CurrentUserInfo.weiboName = item["weibo_name"].ToString();
		LoginUtils.Instance.CurrentUserInfo.weiboProfileUrl = item["weibo_profile_image_url"].ToString();
		LoginUtils.Instance.CurrentUserInfo.weiboFriendsCnt = int.Parse(item["weibo_bi_followers_count"].ToString());
		PLog.Write(LogType.OTHER, PLog.GetWeiboAccount(item["weibo_id"].ToString(), item["weibo_name"].ToString()));
		GameServer.Instance.SearchUser(string.Empty, LoginUtils.Instance.CurrentUserInfo.weiboId, new GameServer.OnResponse(OnSearchUserCompleted));
	}

	private void OnSearchUserCompleted(WWW www)
	{
		
		if (www.error == null)
		{
			GlobalFunctions.Log("dbg====>OnSearchUserCompleted: " + www.text);
			this.parseSearchUser(www.text);
		}
		else
		{
			GlobalFunctions.Log("dbg====>OnSearchUserCompleted. errorMessage: " + www.error);
		}
	}

	private void parseSearchUser(string jsonStr)
	{
		Dictionary<string, object> result = Json.Deserialize(jsonStr) as Dictionary<string, object>;
		// Only an r of "0" updates user data, but the rank list view is shown at the end whatever
		// r holds.
		if (result.ContainsKey("r") && result["r"].ToString().Equals("0"))
		{
			LoginUtils.Instance.CurrentUserInfo.userRankUpdateFlag = true;
			// data is serialized again so it can be compared as text. A numeric -1 serializes to
			// "-1" and means the server has no user for this weiboId; a string "-1" would
			// serialize with quotes and not match.
			string str = Json.Serialize(result["data"]);
			GlobalFunctions.Log("dbg====>" + str);
			if (str.Equals("-1"))
			{
				GlobalFunctions.Log("dbg====>data is null, go update user");
				UserData.Instance.baseData.weiboId = LoginUtils.Instance.CurrentUserInfo.weiboId;
				UserData.Instance.baseData.userName = LoginUtils.Instance.CurrentUserInfo.weiboName;
				// That branch writes the Weibo name and ID into local base data and sends the
				// current userId with the Weibo fields to the server, passing no callback.
				GameServer.Instance.UpdateUser(LoginUtils.Instance.CurrentUserInfo.userId, LoginUtils.Instance.CurrentUserInfo.weiboId, LoginUtils.Instance.CurrentUserInfo.weiboName, LoginUtils.Instance.CurrentUserInfo.weiboProfileUrl, string.Empty, null);
			}
			else
			{
				try
				{
					GlobalFunctions.Log("dbg====>weiboid is exist in database" + str);
					// Otherwise data is an object whose _id becomes the user ID in LoginUtils,
					// GameServer and UserData. Any exception in here, such as a missing _id, is
					// caught and only its stack trace is logged.
					Dictionary<string, object> data = Json.Deserialize(str) as Dictionary<string, object>;
					string dataid = data["_id"].ToString();
					GlobalFunctions.Log("dbg====>weibo:" + LoginUtils.Instance.CurrentUserInfo.weiboId + " userid:" + dataid);
					LoginUtils.Instance.CurrentUserInfo.userId = dataid;
					GameServer.Instance.UserID = dataid;
					UserData.Instance.baseData.userId = dataid;
					UserData.Instance.baseData.weiboId = LoginUtils.Instance.CurrentUserInfo.weiboId;
					UserData.Instance.baseData.userName = LoginUtils.Instance.CurrentUserInfo.weiboName;
					UserData.Instance.RefreshBase();
					Debug.Log("weiboid: " + LoginUtils.Instance.CurrentUserInfo.weiboId);
				}
				catch (Exception ex)
				{
					Debug.Log("ex: " + ex.StackTrace);
				}
			}
		}
		PlayerFriendRankView.instance.ShowRankListView();
	}

	public void SinaGetFriendshipsIdsOnComplete(string message)
	{
		GlobalFunctions.Log("NativeCallBack: SinaGetFriendshipsIdsOnComplete===>" + message);
		Dictionary<string, object> item = Json.Deserialize(message) as Dictionary<string, object>;
		// Converts every entry of the ids array to a string and stores both that list and the raw
		// message. If ids is absent, the indexer throws; if it is not an array, list is null and
		// the loop throws.
		List<object> list = item["ids"] as List<object>;
		List<string> tmpList = new List<string>();

		foreach (object var in list)
		{
			tmpList.Add(var.ToString());
		}
		LoginUtils.Instance.CurrentUserInfo.weiboFriendsIds = tmpList;
		LoginUtils.Instance.CurrentUserInfo.weiboFriendsIdsStr = message;
	}

	public void SinaOnLogoutOnComplete(string message)
	{
		GlobalFunctions.Log("NativeCallBack: SinaOnLogoutOnComplete===>" + message);
		SdkUtils.Instance.IsLoginWeibo = false;
	}

	/// <summary>
	/// The DX, MM and YD handlers below only log; they do not clear isPaying or resume the game.
	/// </summary>
	public void DXOnPaymentSuccess(string message)
	{
		GlobalFunctions.Log("NativeCallBack: DXOnPaymentSuccess===>" + message);
	}

	public void DXOnPaymentFail(string message)
	{
		GlobalFunctions.Log("NativeCallBack: DXOnPaymentFail===>" + message);
	}

	public void DXOnPaymentCancel(string message)
	{
		GlobalFunctions.Log("NativeCallBack: DXOnPaymentCancel===>" + message);
	}

	public void MMOnPaymentSuccess(string message)
	{
		GlobalFunctions.Log("NativeCallBack: MMOnPaymentSuccess===>" + message);
	}

	public void MMOnPaymentFail(string message)
	{
		GlobalFunctions.Log("NativeCallBack: MMOnPaymentFail===>" + message);
	}

	public void YDOnBillingResultSuccess(string message)
	{
		GlobalFunctions.Log("NativeCallBack: YDOnBillingResultSuccess===>" + message);
	}

	public void YDOnBillingResultFail(string message)
	{
		GlobalFunctions.Log("NativeCallBack: YDOnBillingResultFail===>" + message);
	}

	public void YDOnBillingResultCancel(string message)
	{
		GlobalFunctions.Log("NativeCallBack: YDOnBillingResultCancel===>" + message);
	}

	public void UnionOnPaymentSuccess(string message)
	{
		// The Union handlers resume the game and clear isPaying, checking first that
		// PayUtils.Instance exists.
		GameApp.Resume();
		GameApp.ResumeTime();
		if (PayUtils.Instance != null)
		{
			PayUtils.Instance.isPaying = false;
		}
		GlobalFunctions.Log("NativeCallBack: UnionOnPaymentSuccess===>" + message);
	}

	public void UnionOnPaymentFail(string message)
	{
		GlobalFunctions.Log("NativeCallBack: UnionOnPaymentFail===>" + message);
		GameApp.Resume();
		GameApp.ResumeTime();
		if (PayUtils.Instance != null)
		{
			PayUtils.Instance.isPaying = false;
		}
	}

	public void UnionOnPaymentCancel(string message)
	{
		GameApp.Resume();
		GameApp.ResumeTime();
		if (PayUtils.Instance != null)
		{
			PayUtils.Instance.isPaying = false;
		}
		GlobalFunctions.Log("NativeCallBack: UnionOnPaymentCancel===>" + message);
	}

	public void DKOnPaySupergiftSuccess(PayWay _pay, string _price, string _channel = "", string _orderid = "")
	{
		// Grants 388 diamonds, 2800 coins and three item stacks, sets getSuperGift to 1 and logs
		// the purchase with code "802". RefreshBase runs before the AddItem calls. The level-ready
		// and main-menu item lists are refreshed only if those views exist.
		UserData data = UserData.Instance;
		PLog.Write(LogType.BUY, PLog.SuperGift(_channel, _pay, _orderid, _price, "802"));
		data.baseData.sumDiamondNum += 388;
		data.baseData.coinNum += 2800;
		data.baseData.getSuperGift = 1;
		data.RefreshBase();
		this.AddItem(508, 10);
		this.AddItem(513, 8);
		this.AddItem(503, 10);
		GameAlert.Show("购买成功");
		LevelReadyUI levelReadyUI = UnityEngine.Object.FindObjectOfType<LevelReadyUI>();
		if (levelReadyUI != null)
		{
			levelReadyUI.RefreshItemList();
		}
		MainMenu mainMenu = UnityEngine.Object.FindObjectOfType<MainMenu>();
		if (mainMenu != null)
		{
			mainMenu.RefreshItemList();
		}
	}

	public void DKOnPayCharGiftSuccess()
	{
		// Covers three characters. Each one not yet unlocked is queued in charList and unlocked
		// through its card UI if that card object is in the scene, or directly on UserData
		// otherwise. Each one already unlocked is refunded its diamond price instead.
		PlayerCharacter[] cArr = new PlayerCharacter[] { PlayerCharacter.CHR_Nene, PlayerCharacter.CHR_Bochan, PlayerCharacter.CHR_Kazama };

		if(charList == null)
		{
			charList = new List<PlayerCharacter>();
		}

		UserData data = UserData.Instance;
		data.exData1.getChrGift = 1;
		int pay = 0;
		List<string> strList = new List<string>();
		for (int i = 0; i < cArr.Length; i++)
		{
			CharacterData c;
			// Assigns c and tests unlockCheck in one step; c is used again in the refund branch.
			if (!(c = data.FindCharacter(cArr[i])).unlockCheck)
			{
				GlobalFunctions.Log("dbg====>null" + cArr[i]);
				charList.Add(cArr[i]);
				string name = string.Empty;
				switch(cArr[i])
				{
					case PlayerCharacter.CHR_Nene:
						name = "Item2_nene";
						break;
					case PlayerCharacter.CHR_Bochan:
						name = "Item4_bochan";
						break;
					case PlayerCharacter.CHR_Kazama:
						name = "Item6_kazama";
						break;
					default:
						break;
				}

				// Card objects are looked up by name; the switch names all three characters in
				// cArr.
				GameObject go = GameObject.Find(name);
				if(go != null)
				{
					ChrCard crdUI = GameObject.Find(name).GetComponent<ChrCard>();

					crdUI.OnCharGiftPayCall(cArr[i]);
				}
				else
				{
					data.FindCharacter(cArr[i]).unlockCheck = true;
					data.RefreshChrInfo(cArr[i]);
				}
			}
			else
			{
				GlobalFunctions.Log("dbg====>not null" + cArr[i]);
				string price = CharacterManager.S.dic[(int)c.characterID].price;
				// The price string is split on '_' and its second part is taken as the diamond
				// refund. For example, "x_60" adds 60, and a non-numeric part adds 0 because
				// TryParse fails.
				string[] splitprice = price.Split(new char[] { '_' });

				int tmprice = 0;
				int.TryParse(splitprice[1], out tmprice);
				data.baseData.sumDiamondNum += tmprice;
				data.RefreshBase();
				pay += tmprice;
				CharacterModel cm = GlobalFunctions.GetCharInfo(c.characterID);
				// Remove(2) keeps only the first two characters of the description as the name
				// shown in the alert.
				string chrname = cm.desc.Remove(2);
				strList.Add(chrname);
			}
		}

		string alertStr = string.Empty;
		// Joins the names with commas, e.g. ["AB","CD"] gives "AB,CD"; IndexOf returns a name's
		// first position, so a name that matches the first entry gets no comma.
		foreach (string str in strList)
		{
			if (strList.IndexOf(str) == 0)
			{
				alertStr += str;
			}
			else
			{
				alertStr += ",";
				alertStr += str;
			}
		}
		// The alert is shown in every case; if nothing was refunded, it lists no names and 0
		// diamonds.
		string alert = string.Format("{0}已购买, 你将获得{1}钻石", alertStr, pay.ToString());

		// Only one reward panel opens per call. It shows charList[0], which is then removed.
		if(charList.Count > 0)
		{
			GameObject go = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 20, true);
			MapRwdUI mapRwdUI = go.GetComponent<MapRwdUI>();
			mapRwdUI.Refresh(charList[0]);
			charList.RemoveAt(0);
		}

		GameObject limitGo = GameObject.Find("LimitTimePay_android");
		LimitTimePayUI limitTimeUI = limitGo != null ? limitGo.GetComponent<LimitTimePayUI>() : null;
		if(limitTimeUI != null)
		{
			limitTimeUI.RefreshUI();
		}
		GameAlert.Show(alert);
	}

	public void DKOnPayFengBuySuccess()
	{
		// Assumes the "Item6_kazama" card object is in the scene. The card performs the unlock,
		// then the reward panel opens for that character.
		ChrCard crdUI = GameObject.Find("Item6_kazama").GetComponent<ChrCard>();

		crdUI.OnCharGiftPayCall(PlayerCharacter.CHR_Kazama);
		
		GameObject go = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 20, false);
		MapRwdUI mapRwdUI = go.GetComponent<MapRwdUI>();
		mapRwdUI.Refresh(PlayerCharacter.CHR_Kazama);
	}

	public void DKOnPayAstronBuySuccess()
	{
		// Same steps for the astronaut card, which must likewise be in the scene.
		ChrCard crdUI = GameObject.Find("Item5_astronaut").GetComponent<ChrCard>();
		
		crdUI.OnCharGiftPayCall(PlayerCharacter.CHR_Shin_Astronaut);

		GameObject go = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 20, false);
		MapRwdUI mapRwdUI = go.GetComponent<MapRwdUI>();
		mapRwdUI.Refresh(PlayerCharacter.CHR_Shin_Astronaut);
	}

	public void DKOnPayLimitChrSuccess(PlayerCharacter chr)
	{
		Debug.Log("limit success");
		// Unlocks chr directly on UserData, records a BUYCHR active parameter, opens the reward
		// panel and refreshes the limited-time pay view if it is present.
		UserData data = UserData.Instance;
		data.FindCharacter(chr).unlockCheck = true;
		data.baseData.AddActivePara(ActivePara.BUYCHR);

		data.RefreshChrInfo(chr);

		GameObject go = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 20, false);
		MapRwdUI mapRwdUI = go.GetComponent<MapRwdUI>();
		mapRwdUI.Refresh(chr);

		GameObject limitGo = GameObject.Find("LimitTimePay_android");
		LimitTimePayUI limitTimeUI = limitGo != null ? limitGo.GetComponent<LimitTimePayUI>() : null;
		if(limitTimeUI != null)
		{
			limitTimeUI.RefreshUI();
		}

		// The astronaut purchase also unlocks a card slot through UpdateSlotUnlock(1, 1).
		if(chr == PlayerCharacter.CHR_Shin_Astronaut)
		{
			UserData.Instance.baseData.UpdateSlotUnlock(1, 1);
			GameAlert.Show("已解锁白银卡槽");
		}
	}

	public void DKOnPayLimitPetSuccess()		// gift level pet.
	{
		// The same array goes to the reward panel for display and to SavePetsData for storage.
		int[] pets = new int[]{14, 31};

		GameObject go = PanelManager.S.Load(PanelID.GAME_PETRWD, 10, false);
		GamePetRwd rwdHandler = go.GetComponent<GamePetRwd>();
		rwdHandler.Refresh(pets);
		
		GlobalFunctions.SavePetsData(pets);

		GameObject limitGo = GameObject.Find("LimitTimePay_android");
		LimitTimePayUI limitTimeUI = limitGo != null ? limitGo.GetComponent<LimitTimePayUI>() : null;
		if(limitTimeUI != null)
		{
			limitTimeUI.RefreshUI();
		}
	}

	public void DKOnPayMaxLevelSuccess()
	{
		// Only the first view found, in the order CultureUI, MainMenu, LevelReadyUI, receives
		// OnMaxPayCall(0, null). If none of them is present, nothing happens.
		CultureUI culUI = GameObject.FindObjectOfType<CultureUI>();
		if(culUI != null)
		{
			culUI.OnMaxPayCall(0, null);
		}
		else
		{
			MainMenu mainMenu = GameObject.FindObjectOfType<MainMenu>();
			if(mainMenu != null)
			{
				mainMenu.OnMaxPayCall(0, null);
			}
			else
			{
				LevelReadyUI readyUI = GameObject.FindObjectOfType<LevelReadyUI>();
				if(readyUI != null)
				{
					readyUI.OnMaxPayCall(0, null);
				}
			}
		}
	}

	public void DKOnPayGoldVipSuccess()
	{
		// Sets both VIP flags and adds 10 diamonds, 2000 coins, 30 entrances and two item stacks,
		// then saves base and item data; no alert or view refresh follows.
		UserData data = UserData.Instance;
		BaseData baseData = data.baseData;

		data.exData1.isGoldVip = true;		// gold vip package.
		data.exData1.hasGetVipRwd = true;
		baseData.sumDiamondNum += 10;
		baseData.coinNum += 2000;
		baseData.entrainceNum += 30;
		data.AddItemCnt(511, 5);
		data.AddItemCnt(508, 5);

		data.RefreshBase();
		data.RefreshItem();
	}

	public void DKOnPayItemgiftSuccess(PayWay _pay, string _price, string _channel = "", string _orderid = "")
	{
		// Logs with code "801", sets getItemGift and adds six item stacks through AddItem; it
		// refreshes only the banner view, and only if BannerItemUI.S exists.
		UserData data = UserData.Instance;
		PLog.Write(LogType.BUY, PLog.SuperGift(_channel, _pay, _orderid, _price, "801"));

		data.baseData.getItemGift = 1;
		this.AddItem(508, 8);
		this.AddItem(510, 8);
		this.AddItem(503, 5);
		this.AddItem(509, 5);
		this.AddItem(511, 8);
		this.AddItem(507, 5);
		GameAlert.Show("购买成功");
		if(BannerItemUI.S != null)
			BannerItemUI.S.Refresh();
	}

	private void DKOnPayLockSuccess()
	{
		// Reads the loaded level map panel from PanelManager and adds the level returned by
		// GameMap.GoLevel to the unlimited levels.
		GameObject go = PanelManager.S.Get(PanelID.PANEL_LEVEL_MAP);
		GameMap map = go.GetComponent<GameMap>();
		UserData.Instance.baseData.AddUnlimitedLevel(map.GoLevel());
		GameAlert.Show("解锁成功");
	}

	private void AddItem(int itemId, int count)
	{
		UserData.Instance.AddItemCnt(itemId, count);
	}
}
