/*
 * Builders only return body strings, and nothing is kept until a caller passes one to Write, which
 * appends a time-stamped dictionary to the shared records list. Send runs as a coroutine: it notes
 * how many records are pending, posts exactly those, and yields a frame at a time until the
 * HttpPost callback clears isSending. isSending is also the guard that makes a second Send return
 * at once while a post is in flight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Play log for the game server. The builders make a record body
/// ("{serverzone}@{userid}|action|key=value&..."), Write keeps it with its time and type, the zone
/// and user filled in by GlobalFunctions.ReplaceLog, and Send posts the pending records to
/// BASE_URL + "log/add" through GameServer.HttpPost (fields userID, zone, logs = JSON array of
/// {time, type, body}, signed as every post) and drops them once the server accepts them.
/// </summary>
public static class PLog
{
	private const string SEND_PATH = "log/add";

	public static string serverzone = "1";
	/// <summary>
	/// Set before the post and cleared only inside the callback, whatever the outcome.
	/// </summary>
	public static bool isSending;

	/// <summary>
	/// Holds dictionaries, so Json.Serialize turns the pending slice into a JSON array of objects.
	/// </summary>
	private static List<object> records = new List<object>();

	public static void Write(LogType type, string body)
	{
		// The enum name in lower case, e.g. LogType.BUY is logged as "buy".
		Write(type.ToString().ToLower(), body);
	}

	public static void Write(string type, string body)
	{
		Dictionary<string, object> record = new Dictionary<string, object>();
		// The time is taken when the record is written, not when it is sent.
		record.Add("time", GlobalFunctions.GetFormatTime());
		record.Add("type", type);
		record.Add("body", GlobalFunctions.ReplaceLog(body));
		records.Add(record);
	}

	/// <summary>
	/// Posts the records pending when it starts; records written meanwhile wait for the next
	/// send. On an error they all stay.
	/// </summary>
	public static IEnumerator Send()
	{
		if (isSending || records.Count == 0)
		{
			yield break;
		}
		isSending = true;
		// Example: with 3 pending, if Write adds 2 during the post, a success removes the first 3
		// and the 2 newer ones stay for the next send.
		int count = records.Count;
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("userID", GameServer.Instance.UserID);
		param.Add("zone", serverzone);
		param.Add("logs", Json.Serialize(records.GetRange(0, count)));
		GameServer.Instance.HttpPost(SEND_PATH, param, delegate(WWW www)
		{
			if (www.error == null && IsAccepted(www.text))
			{
				// Removing from the front is correct here because Write only appends at the end
				// while the post runs.
				records.RemoveRange(0, count);
			}
			isSending = false;
		});
		// Keeps the coroutine alive until the reply, so a caller yielding on Send resumes only
		// after the records are kept or dropped.
		while (isSending)
		{
			yield return null;
		}
	}

	private static bool IsAccepted(string text)
	{
		try
		{
			// A reply that fails to parse counts as a rejection, so the records stay.
			return GameServer.ParseResult(text).isValid();
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	public static string OnLoginGame()
	{
		BaseData bd = UserData.Instance.baseData;
		return Body("login_game", "day", bd.loginDay, "coin", bd.coinNum, "diamond", bd.sumDiamondNum,
			"crayon", bd.crayonNum, "ticket", bd.entrainceNum);
	}

	public static string LogBodyNewUser()
	{
		// The device identifier is sent with a "mac_" prefix.
		return Body("new_user", "dev_id", "mac_" + GlobalFunctions.GetIdentifier());
	}

	public static string GetTutorInfo(int type, int step)
	{
		return Body("tutor", "type", type, "step", step);
	}

	public static string GetLevelsInfo(int levelId, string stars, string success)
	{
		return Body("level", "level", levelId, "stars", stars, "success", success);
	}

	public static string GetEndlessInfo(string score, string team)
	{
		return Body("endless", "score", score, "team", team);
	}

	public static string GetWeiboAccount(string id, string name)
	{
		return Body("weibo", "id", id, "name", name);
	}

	public static string BuyEnergy(int diamond, int price, int crayon, int amount)
	{
		return Body("buy_energy", "diamond", diamond, "price", price, "crayon", crayon, "amount", amount);
	}

	public static string BuyEntrace(int diamond, int price, int crayon, int amount)
	{
		return Body("buy_entrance", "diamond", diamond, "price", price, "crayon", crayon, "amount", amount);
	}

	public static string BuyItem(int before, int price, int itemId, bool isCoin)
	{
		return Body("buy_item", "before", before, "price", price, "item", itemId, "currency", Currency(isCoin));
	}

	public static string BuyChar(int before, int price, PlayerCharacter chr, bool isCoin)
	{
		// The character is logged as its numeric id, not its enum name.
		return Body("buy_char", "before", before, "price", price, "chr", (int)chr, "currency", Currency(isCoin));
	}

	public static string LvUpChar(int before, int price, PlayerCharacter chr, bool isCoin)
	{
		return Body("lvup_char", "before", before, "price", price, "chr", (int)chr, "currency", Currency(isCoin));
	}

	public static string BuySingleAlive(int before, int price, PlayerCharacter chr)
	{
		return Body("single_alive", "before", before, "price", price, "chr", (int)chr);
	}

	public static string AllAlive(int before, int price)
	{
		return Body("all_alive", "before", before, "price", price);
	}

	public static string StarUnlock(int before, int price, int levelId)
	{
		return Body("star_unlock", "before", before, "price", price, "level", levelId);
	}

	public static string SuperGift(string channel, PayWay pay, string orderId, string price, string giftId)
	{
		// PayWay is appended through ToString, so it is logged as its name, e.g. "IOS".
		return Body("gift", "channel", channel, "pay", pay, "order", orderId, "price", price, "gift", giftId);
	}

	public static string BuyDiamond(string channel, PayWay pay, string orderId, string price, int diamondNum, int amount)
	{
		return Body("buy_diamond", "channel", channel, "pay", pay, "order", orderId, "price", price,
			"diamond", diamondNum, "amount", amount);
	}

	private static string Currency(bool isCoin)
	{
		return isCoin ? "coin" : "diamond";
	}

	/// <summary>
	/// "{serverzone}@{userid}|action|k1=v1&k2=v2", from alternating keys and values.
	/// </summary>
	private static string Body(string action, params object[] pairs)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder("{serverzone}@{userid}|").Append(action);
		// Pairs are read two at a time, and a trailing key with no value is dropped. Example:
		// Body("tutor", "type", 2, "step", 5) gives "{serverzone}@{userid}|tutor|type=2&step=5".
		for (int i = 0; i + 1 < pairs.Length; i += 2)
		{
			sb.Append(i == 0 ? "|" : "&").Append(pairs[i]).Append('=').Append(pairs[i + 1]);
		}
		return sb.ToString();
	}
}
