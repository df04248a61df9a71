/*
 * Starts Android purchases and credits goods bought with diamonds. buyDiamond maps a price to an
 * item ID, name and diamond amount, builds a ShinItem and passes its JSON to the current activity
 * through dkPay. The result returns to NativeCallBack, whose success path calls buyDimondSuccess
 * to add the stored amount. purchasingItemAmount must therefore survive from dkPay to that
 * callback, and it tracks one purchase at a time. buyCoin, buyPower and buyEntrance instead spend
 * diamonds through GlobalFunctions.PayDiamond and add the amount in their callbacks.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class PayUtils : MonoBehaviour
{
	// Define
	private static PayUtils instance;

	// Value
	private int userDiamondNum;
	private string purchasingItemId;
	private string purchasingItemName;
	private int purchasingItemAmount;
	/// <summary>
	/// Set by dkPay and cleared by the native result handlers in NativeCallBack.
	/// </summary>
	public bool isPaying;

	private float showPopupTimeout = 2.0f;

	private static Dictionary<string, int> fw;
	private static Dictionary<string, int> fx;
	private static Dictionary<string, int> fy;


	private PayUtils()
	{
	}

	/// <summary>
	/// The component set in Awake. It is null until some instance has woken, and the last one to
	/// wake replaces any earlier one.
	/// </summary>
	public static PayUtils Instance
	{
		get
		{
			return PayUtils.instance;
		}
	}

	private void Awake()
	{
		PayUtils.instance = this;


	}

	private void Start()
	{
	}

	public void buyCoin(int price, int amount)
	{
		GlobalFunctions.PayDiamond(price, new GlobalFunctions.PayedDiamond(this.OnBuyCoinCall), amount);
	}

	private void OnBuyCoinCall(int para, object o)
	{
		// para 0 means the diamond payment went through; o is unboxed to int, so it must arrive as
		// a boxed int. Any other value closes the coin store popup.
		if (para == 0)
		{
			UserData.Instance.baseData.coinNum += (int)o;
			UserData.Instance.RefreshBase();
			GameAlert.Show("购买金币成功");
		}
		else
		{
			PanelManager.S.Remove(PanelID.POPUP_STORE_COIN);
		}
	}

	public void buyPower(int price, int amount)
	{
		GlobalFunctions.PayDiamond(price, new GlobalFunctions.PayedDiamond(this.OnBuyPowCall), amount);
	}

	private void OnBuyPowCall(int para, object o)
	{
		if (para == 0)
		{
			UserData.Instance.baseData.crayonNum += (int)o;
			UserData.Instance.RefreshBase();
			GameAlert.Show("购买饼干成功");
		}
		else
		{
			PanelManager.S.Remove(PanelID.POPUP_STORE_POWER);
		}
	}

	public void buyEntrance(int price, int amount)
	{
		GlobalFunctions.PayDiamond(price, new GlobalFunctions.PayedDiamond(this.OnBuyEntraceCall), amount);
	}

	private void OnBuyEntraceCall(int para, object o)
	{
		if (para == 0)
		{
			UserData.Instance.baseData.entrainceNum += (int)o;
			UserData.Instance.RefreshBase();
			GameAlert.Show("购买门票成功");
		}
		else
		{
			PanelManager.S.Remove(PanelID.POPUP_STORE_ENTRANCE);
		}
	}

	public void buyDiamond(int price, int amount)
	{
		getItemIdItemName(price);
		ShinItem shinItem = new ShinItem();
		shinItem.ItemPrice = price.ToString();
		shinItem.ItemId = this.purchasingItemId;
		shinItem.ItemName = this.purchasingItemName;
		string userData = UserData.Instance.baseData.userId;
		// A null user ID, or one longer than 10 characters or containing '_', is sent as "unknow".
		// For example, "ab_1" becomes "unknow" and "12345" stays.
		if (userData == null || userData.Length > 10 || userData.Contains("_"))
		{
			userData = "unknow";
		}
		shinItem.UserData = userData;
		// The pay code depends on GameApp.payMode, which sdkInfoRespond sets. For an unlisted
		// price ItemId is null, so getIDWithItemId logs and returns null.
		shinItem.ItemMMId = getIDWithItemId(shinItem.ItemId);
		this.dkPay(shinItem);
	}

	public void buyDimondSuccess(PayWay _payway, string _price, string _channel, string _orderId)
	{
		// purchasingItemAmount is the value that getItemIdItemName or CheckPayAmount set last.
		PLog.Write(LogType.BUY, PLog.BuyDiamond(_channel, _payway, _orderId, _price, this.userDiamondNum, this.purchasingItemAmount));
		UserData data = UserData.Instance;
		data.baseData.sumDiamondNum += this.purchasingItemAmount;
		data.RefreshBase();
		UnityEngine.Debug.LogError("purchase: " + purchasingItemAmount + " dia: " + data.baseData.sumDiamondNum);
		if (MainMenuCommon.S != null)
		{
			MainMenuCommon.S.RefreshTitle();
		}
		PanelManager.S.Remove(PanelID.POPUP_STORE_DIAMOND);
	}

	public void dkPay(ShinItem item)
	{
		this.isPaying = true;
		Dictionary<string, object> dictionary = item.ToDictionary();
		string str = Json.Serialize(dictionary);
		GlobalFunctions.Log("dbg====>itemInfo: " + str);
		// CheckPayAmount sets the amount again from the item ID. For an ID it does not list, the
		// amount keeps its earlier value.
		CheckPayAmount(item.ItemId);
		// Calls dkPayClicked on the current Unity Android activity with the JSON string; the using
		// blocks dispose the Java references.
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				androidJavaObject.Call("dkPayClicked", new object[] { str });
			}
		}
	}

	public void sdkInfoReq()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// NativeCallBack.sdkInfoRespond stores the channel and mode that come back for
				// this request.
				androidJavaObject.Call("sdkRequest", (object[])null);
			}
		}
	}

	private void CheckPayAmount(string itemId)
	{
		if (itemId.Equals("1831"))
		{
			purchasingItemAmount = 21;
		}
		if (itemId.Equals("1867"))
		{
			purchasingItemAmount = 66;
		}
		if (itemId.Equals("1868"))
		{
			purchasingItemAmount = 220;
		}
		if (itemId.Equals("1869"))
		{
			purchasingItemAmount = 370;
		}
		if (itemId.Equals("2361"))
		{
			purchasingItemAmount = 900;
		}
		if (itemId.Equals("2362"))
		{
			purchasingItemAmount = 2400;
		}
	}

	private void getItemIdItemName(int price)
	{
		// Price-to-pack table; e.g. 18 gives ID "1868" and 220 diamonds. An unknown price clears
		// the ID and name but leaves the amount from the previous purchase.
		switch (price)
		{
			case 2:
				this.purchasingItemId = "1831";
				this.purchasingItemName = "21钻石";
				this.purchasingItemAmount = 21;
				break;
			case 6:
				this.purchasingItemId = "1867";
				this.purchasingItemName = "66钻石";
				this.purchasingItemAmount = 66;
				break;
			case 18:
				this.purchasingItemId = "1868";
				this.purchasingItemName = "220钻石";
				this.purchasingItemAmount = 220;
				break;
			case 30:
				this.purchasingItemId = "1869";
				this.purchasingItemName = "370钻石";
				this.purchasingItemAmount = 370;
				break;
			case 68:
				this.purchasingItemId = "2361";
				this.purchasingItemName = "900钻石";
				this.purchasingItemAmount = 900;
				break;
			case 168:
				this.purchasingItemId = "2362";
				this.purchasingItemName = "2400钻石";
				this.purchasingItemAmount = 2400;
				break;
			default:
				this.purchasingItemId = null;
				this.purchasingItemName = null;
				break;
		}
	}

	public static string getIDWithItemId(string itemId)
	{
		int id = 2161;
		if (!int.TryParse(itemId, out id))
		{
			Debug.LogError("parse PayUtils error! " + itemId);
			return null;
		}
		// The parsed ID must be a key of ChannelManager.S.dic. Mode "MM" selects mm, "CU" selects
		// cu, and any other mode selects eg.
		ChannelModel cm = ChannelManager.S.dic[id];
		Debug.Log("payMode: " + GameApp.payMode);

		if(GameApp.payMode.Equals("MM"))
		{
			return cm.mm;
		}
		else if(GameApp.payMode.Equals("CU"))
		{
			return cm.cu;
		}

		return cm.eg;
	}

	public static string getMMIdWithItemId(string itemId)
	{
		string result;
		// Fixed table from item IDs to pay codes; any other ID gives null. getUnicomIdWithItemId
		// and getEgameIdWithItemId below map the same IDs in the same order.
		switch (itemId)
		{
			case "2161":
				result = "MM_PAYCODE_01";
				break;
			case "1831":
				result = "MM_PAYCODE_02";
				break;
			case "1867":
				result = "MM_PAYCODE_03";
				break;
			case "1868":
				result = "MM_PAYCODE_04";
				break;
			case "1869":
				result = "MM_PAYCODE_05";
				break;
			case "2166":
				result = "MM_PAYCODE_06";
				break;
			case "3454":
				result = "MM_PAYCODE_07";
				break;
			case "3349":
				result = "MM_PAYCODE_08";
				break;
			case "3348":
				result = "MM_PAYCODE_09";
				break;
			case "3347":
				result = "MM_PAYCODE_10";
				break;
			case "3346":
				result = "MM_PAYCODE_11";
				break;
			case "3338":
				result = "MM_PAYCODE_12";
				break;
			case "3337":
				result = "MM_PAYCODE_13";
				break;
			case "3208":
				result = "MM_PAYCODE_14";
				break;
			default:
				result = null;
				break;
		}
		return result;
	}

	public static string getUnicomIdWithItemId(string itemId)
	{
		string result;
		switch (itemId)
		{
			case "2161":
				result = "001";
				break;
			case "1831":
				result = "002";
				break;
			case "1867":
				result = "003";
				break;
			case "1868":
				result = "004";
				break;
			case "1869":
				result = "005";
				break;
			case "2166":
				result = "006";
				break;
			case "3454":
				result = "007";
				break;
			case "3349":
				result = "008";
				break;
			case "3348":
				result = "009";
				break;
			case "3347":
				result = "010";
				break;
			case "3346":
				result = "011";
				break;
			case "3338":
				result = "012";
				break;
			case "3337":
				result = "013";
				break;
			case "3208":
				result = "014";
				break;
			default:
				result = null;
				break;
		}
		return result;
	}

	public static string getEgameIdWithItemId(string itemId)
	{
		string result;
		switch (itemId)
		{
			case "2161":
				result = "EGAME_PAYCODE_01";
				break;
			case "1831":
				result = "EGAME_PAYCODE_02";
				break;
			case "1867":
				result = "EGAME_PAYCODE_03";
				break;
			case "1868":
				result = "EGAME_PAYCODE_04";
				break;
			case "1869":
				result = "EGAME_PAYCODE_05";
				break;
			case "2166":
				result = "EGAME_PAYCODE_06";
				break;
			case "3454":
				result = "EGAME_PAYCODE_07";
				break;
			case "3349":
				result = "EGAME_PAYCODE_08";
				break;
			case "3348":
				result = "EGAME_PAYCODE_09";
				break;
			case "3347":
				result = "EGAME_PAYCODE_10";
				break;
			case "3346":
				result = "EGAME_PAYCODE_11";
				break;
			case "3338":
				result = "EGAME_PAYCODE_12";
				break;
			case "3337":
				result = "EGAME_PAYCODE_13";
				break;
			case "3208":
				result = "EGAME_PAYCODE_14";
				break;
			default:
				result = null;
				break;
		}
		return result;
	}
}
