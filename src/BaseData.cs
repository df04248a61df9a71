/*
 * Holds one player's base save record as public fields with defaults, converts it to and from a
 * JSON object through MiniJSON, and offers helpers for the dash-separated strings packed into
 * several fields. The helpers read and write the copy at UserData.Instance.baseData rather than
 * relying on the instance they are called on, and each editing helper calls UserData.RefreshBase
 * afterwards. readUserData overwrites every field from a JSON dictionary and writeBaseData emits
 * the same key set, so a new field must be added to both to survive a save and reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BaseData
{

	public bool isRegister = false;
	public bool isWeiboLogin = false;
	/// <summary>
	/// The default id joins a "mac_" prefix with the device identifier and is computed each time an
	/// instance is created.
	/// </summary>
	public string userId = string.Concat("mac_",GlobalFunctions.GetIdentifier());
	public string weiboId = string.Empty;
	public string userName = string.Empty;
	public int coinNum = 0;
	public int crayonNum = 10;
	public int entrainceNum = 0;
	public int buyedDiamondNum = 0;
	public int freeDiamondNum = 0;
	public int sumDiamondNum = 0;
	public int friendSlotNum = 3;
	public int distanceRanning = 3;
	public int distanceUseCoin = 0;
	public int distancePlaying = 0;
	public int friendshipCnt = 0;
	public int friendshipPoint = 0;
	public int tutorialProgress = 0;
	public int uiTutorialProgress = 0;
	public int bossTutorialProgress = 0;
	/// <summary>
	/// Three dash-separated flags, one per slot, read by GetSlotUnlock and rewritten by
	/// UpdateSlotUnlock.
	/// </summary>
	public string unlockSlot = @"1-0-0";       /// 1-0-0表示解锁的，0-1-1表示未解锁
	public int firToSndLevel = 1;         ///一关到二关解锁位置
	public int firToBossLevel = 1;         ///首周BOSS关解锁位置
	public int lastWorldRank = -1;        ///上周排名， 未开始 -1
	public int lastWorldScore = 0;          //上次世界分数
	public int todayWorldScore = -1;      ///当前世界分数, 未开始-1
	public int freeDayEntrance = 0;      ///今天领取的免费机会个数
	public int firstLogin = 1;           /// 是否为第一次登陆
	public string lastLoginTime = @"0";     /// 最后一次登陆时间
	public int endlessUnlock = 0;         /// 无尽模式解锁  0表示未解锁，1表示解锁
	public string mapRwd = @"0-0-0-0";       ///地图分数奖励  0-规划，1-旅游，2-周边，3-海外
	/// <summary>
	/// Eight dash-separated counters, indexed by the integer value of ActivePara; AddActivePara
	/// raises one and ResetActivePara zeroes them all.
	/// </summary>
	public string activePara = @"0-0-0-0-0-0-0-0"; //自身设定的参数， 使用花费的活力解决
	public int getSuperGift = 0;     ///  是否成功获取宝箱
	public int getItemGift = 0;      ///  是否成功获取道具礼包
	public int costActivePoint = 0; /// 已经使用的活力值
	/// <summary>
	/// Dash-separated integer values of PlayerCharacter, empty when none has been recorded.
	/// </summary>
	public string activeChrs = string.Empty; ///已经使用活力值解锁的角色
	/// <summary>
	/// Dash-separated level ids; AddUnlimitedLevel always prepends a dash, so the string reads like
	/// "-4-7" and splitting it yields an empty first part.
	/// </summary>
	public string unLimitedLevels = string.Empty;  ///无限使用体力的关卡
	public int versionNo = 3;         ///版本迭代用的，初始值是3， 随着游戏的更新会自动更新,达到新手2.0的效验值, 用于更新存档数据
	public int loginDay = 1;
	public int hasSigned = 0;		//是否已经签到奖励
	public int luckyrwd_level;
	public int luckyrwd_endless;
	public string lastQuitTime = string.Empty;     //最后一次退出界面的时间
	public int lastCrayTime;        //最后一次获取蜡笔的时间
	public bool firstLuckyFlag = true;

	public BaseData ()
	{
	}

	/// <summary>
	/// Returns true only when the flag at index is exactly "1"; an index past the last flag gives
	/// false.
	/// </summary>
	public bool GetSlotUnlock (int index)
	{
		string[] strs = UserData.Instance.baseData.unlockSlot.Split ('-');
		if (index > strs.Length - 1) {
			return false;
		} else {
			if (strs [index] == @"1") {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Replaces one flag and rebuilds the string from the first three parts, e.g. "1-0-0" with
	/// index 2 and unlock 1 becomes "1-0-1", then stores it on the shared record and refreshes.
	/// </summary>
	public void UpdateSlotUnlock (int index, int unlock)
	{
		string[] strs = UserData.Instance.baseData.unlockSlot.Split ('-');
		strs [index] = unlock.ToString ();
		unlockSlot = strs [0] + "-" + strs [1] + "-" + strs [2];

		UserData.Instance.baseData.unlockSlot = unlockSlot;
		UserData.Instance.RefreshBase ();
	}

	/// <summary>
	/// Parses the counter at the enum's position, e.g. "0-2-0-0-0-0-0-0" at position 1 gives 2.
	/// </summary>
	public int GetActivePara (ActivePara para)
	{
		string[] strs = UserData.Instance.baseData.activePara.Split ('-');
		return int.Parse (strs [(int)para]);
	}

	/// <summary>
	/// Increments one counter and joins the parts back with dashes, e.g. position 1 of
	/// "0-2-0-0-0-0-0-0" becomes "0-3-0-0-0-0-0-0", then stores the result on the shared record.
	/// </summary>
	public void AddActivePara (ActivePara para)
	{
		string[] strs = activePara.Split ('-');
		int val = int.Parse (strs [(int)para]);
		strs [(int)para] = (++val).ToString ();
		string ret = string.Empty;
		for (int i = 0; i < strs.Length-1; i++) {
			ret += strs [i] + @"-";
		}
		ret += strs [strs.Length-1];
		UserData.Instance.baseData.activePara = ret;
		UserData.Instance.RefreshBase ();
	}

	/// <summary>
	/// Appends levelid only when no part already equals it, so an id is recorded once; e.g. ""
	/// becomes "-5", then "-5-9".
	/// </summary>
	public void AddUnlimitedLevel (int levelid)
	{
		UserData ud = UserData.Instance;
		string[] strs = ud.baseData.unLimitedLevels.Split ('-');
		for (int i = 0; i < strs.Length; i++) {
			if (strs [i] == levelid.ToString ()) {
				return;
			}
		}
		ud.baseData.unLimitedLevels += @"-" + levelid;
		ud.RefreshBase ();
	}

	/// <summary>
	/// Compares whole parts, so level 1 is not found in "-11".
	/// </summary>
	public bool GetUnlimitedLevel (int levelid)
	{
		UserData ud = UserData.Instance;
		string[] strs = ud.baseData.unLimitedLevels.Split ('-');
		for (int i = 0; i < strs.Length; i++) {
			if (strs [i] == levelid.ToString ()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Acts only on a character that FindCharacter returns with unlockCheck false: it is appended
	/// to activeChrs, marked unlocked, and both its character info and the base record are
	/// refreshed. A repeat call does nothing because unlockCheck is then true.
	/// </summary>
	public void AddActiveChr (PlayerCharacter chr)
	{
		UserData ud = UserData.Instance;
		if (ud.FindCharacter (chr) != null && !ud.FindCharacter (chr).unlockCheck) {
			if (string.IsNullOrEmpty (activeChrs)) {
				ud.baseData.activeChrs = ((int)chr).ToString ();
			} else {
				ud.baseData.activeChrs += @"-" + ((int)chr).ToString ();
			}
			ud.FindCharacter (chr).unlockCheck = true;
			ud.RefreshChrInfo (chr);
			ud.RefreshBase ();
		}
	}

	/// <summary>
	/// Zeroes all eight counters and the spent points, clears unlockCheck on each character listed
	/// in activeChrs, then empties that list and refreshes.
	/// </summary>
	public void ResetActivePara ()
	{
		UserData ud = UserData.Instance;
		ud.baseData.activePara = @"0-0-0-0-0-0-0-0";
		ud.baseData.costActivePoint = 0;
		if (!string.IsNullOrEmpty (ud.baseData.activeChrs)) {
			string[] strs = ud.baseData.activeChrs.Split ('-');
			for (int i = 0; i < strs.Length; i++) {
				PlayerCharacter chr = ((PlayerCharacter)int.Parse (strs [i]));
				ud.FindCharacter (chr).unlockCheck = false;
				ud.RefreshChrInfo (chr);
			}
		}
		ud.baseData.activeChrs = string.Empty;
		ud.RefreshBase ();
	}

	///读取自身信息
	public bool readUserData (string charaData)
	{
		// Parses the text with MiniJSON; anything other than a JSON object is passed on as null.
		IDictionary<string,object> dic = MiniJSON.Json.Deserialize (charaData) as IDictionary<string, object>;
		return readUserData (dic);
	}

	/// <summary>
	/// Each field takes its key's value or the default given here, which can differ from the field
	/// initializer, e.g. crayonNum falls back to 0 rather than 10 and freeDiamondNum to 1. An
	/// exception is logged and returns false, with fields read before it already overwritten.
	/// </summary>
	public bool readUserData (IDictionary<string,object> charaData)
	{
		try{
				userId = JsonUtil.ReadString(charaData,@"userId", string.Empty);
				weiboId = JsonUtil.ReadString(charaData,@"weiboId", string.Empty );
				userName = JsonUtil.ReadString(charaData, @"userName", string.Empty);
				isRegister = JsonUtil.ReadBool(charaData,@"isRegister", false);
				isWeiboLogin = JsonUtil.ReadBool(charaData, @"isWeiboLogin", false);
				coinNum = JsonUtil.ReadInt(charaData,@"coinNum", 0);
				crayonNum = JsonUtil.ReadInt(charaData,@"crayonNum", 0);
				entrainceNum = JsonUtil.ReadInt(charaData, @"entrainceNum", 0);
				buyedDiamondNum = JsonUtil.ReadInt(charaData, @"buyedDiamondNum", 0);
				freeDiamondNum = JsonUtil.ReadInt(charaData,@"freeDiamondNum", 1);
				sumDiamondNum = JsonUtil.ReadInt(charaData,@"sumDiamondNum", 0);
				friendSlotNum = JsonUtil.ReadInt(charaData,@"friendSlotNum", 0);
				distanceRanning = JsonUtil.ReadInt(charaData,@"distanceRanning", 0);
				distanceUseCoin = JsonUtil.ReadInt(charaData,@"distanceUseCoin", 0);
				distancePlaying = JsonUtil.ReadInt(charaData,@"distancePlaying", 0);
				friendshipCnt = JsonUtil.ReadInt(charaData,@"friendshipCnt", 0);
				friendshipPoint = JsonUtil.ReadInt(charaData,@"friendshipPoint", 0);
				tutorialProgress = JsonUtil.ReadInt(charaData,@"tutorialProgress", 0);
				uiTutorialProgress = JsonUtil.ReadInt(charaData,@"uiTutorialProgress", 0);
				bossTutorialProgress = JsonUtil.ReadInt(charaData,@"bossTutorialProgress", 0);
				unlockSlot = JsonUtil.ReadString(charaData,@"unlockSlot", string.Empty);
				firToSndLevel = JsonUtil.ReadInt(charaData,@"firToSndLevel", 0);
				firToBossLevel = JsonUtil.ReadInt(charaData,@"firToBossLevel", 0);
				lastWorldRank = JsonUtil.ReadInt(charaData,@"lastWorldRank", 0);
				lastWorldScore = JsonUtil.ReadInt(charaData,@"lastWorldScore", 0);
				todayWorldScore = JsonUtil.ReadInt(charaData,@"todayWorldScore", 0);
				firstLogin = JsonUtil.ReadInt(charaData,@"firstLogin", 0);
				freeDayEntrance = JsonUtil.ReadInt(charaData,@"freeDayEntrance", 0);
				lastLoginTime = JsonUtil.ReadString(charaData,@"lastLoginTime", string.Empty);
				endlessUnlock = JsonUtil.ReadInt(charaData,@"endlessUnlock", 0);
				mapRwd = JsonUtil.ReadString(charaData,@"mapRwd", string.Empty);
				activePara = JsonUtil.ReadString(charaData,@"activePara", string.Empty);
				getSuperGift = JsonUtil.ReadInt(charaData,@"getSuperGift", 0);
				getItemGift = JsonUtil.ReadInt(charaData,@"getItemGift", 0);
				costActivePoint = JsonUtil.ReadInt(charaData,@"costActivePoint", 0);
				activeChrs = JsonUtil.ReadString(charaData,@"activeChrs", string.Empty);
				unLimitedLevels = JsonUtil.ReadString(charaData,@"unLimitedLevels", string.Empty);
				versionNo = JsonUtil.ReadInt(charaData,@"versionNo", 0);
				loginDay = JsonUtil.ReadInt(charaData, @"loginDay", 0);
				hasSigned = JsonUtil.ReadInt(charaData,@"hasSigned", 0);
				luckyrwd_endless = JsonUtil.ReadInt(charaData,@"luckyrwd_endless", 0);
				luckyrwd_level = JsonUtil.ReadInt(charaData,@"luckyrwd_level", 0);
				lastQuitTime = JsonUtil.ReadString(charaData, @"lastQuitTime", string.Empty);
				lastCrayTime = JsonUtil.ReadInt(charaData, @"lastCrayTime", 0);
				firstLuckyFlag = JsonUtil.ReadBool(charaData, @"firstLuckyFlag", false);
		} catch (Exception ex) {
			Debug.LogError (ex.StackTrace);
			return false;
		}
		return true;
	}


	/// <summary>
	/// Writes every field under its own name into a JSON object string, the format readUserData
	/// reads back.
	/// </summary>
	public string writeBaseData ()
	{
		Dictionary<string,object> dic = new Dictionary<string, object> ();
		dic.Add (@"userId", userId);
		dic.Add (@"weiboId", weiboId);
		dic.Add (@"userName", userName);
		dic.Add (@"isRegister", isRegister);
		dic.Add (@"isWeiboLogin", isWeiboLogin);
		dic.Add (@"coinNum", coinNum);
		dic.Add (@"crayonNum", crayonNum);
		dic.Add (@"entrainceNum", entrainceNum);
		dic.Add (@"buyedDiamondNum", buyedDiamondNum);
		dic.Add (@"freeDiamondNum", freeDiamondNum);
		dic.Add (@"sumDiamondNum", sumDiamondNum);
		dic.Add (@"friendSlotNum", friendSlotNum);
		dic.Add (@"distanceRanning", distanceRanning);
		dic.Add (@"distanceUseCoin", distanceUseCoin);
		dic.Add (@"distancePlaying", distancePlaying);
		dic.Add (@"friendshipCnt", friendshipCnt);
		dic.Add (@"friendshipPoint", friendshipPoint);
		dic.Add (@"tutorialProgress", tutorialProgress);
		dic.Add (@"uiTutorialProgress", uiTutorialProgress);
		dic.Add (@"bossTutorialProgress", bossTutorialProgress);
		dic.Add (@"unlockSlot", unlockSlot);
		dic.Add (@"firToSndLevel", firToSndLevel);
		dic.Add (@"firToBossLevel", firToBossLevel);
		dic.Add (@"lastWorldRank", lastWorldRank);
		dic.Add (@"lastWorldScore", lastWorldScore);
		dic.Add (@"todayWorldScore", todayWorldScore);
		dic.Add (@"firstLogin", firstLogin);
		dic.Add (@"freeDayEntrance", freeDayEntrance);
		dic.Add (@"lastLoginTime", lastLoginTime);
		dic.Add (@"endlessUnlock", endlessUnlock);
		dic.Add (@"mapRwd", mapRwd);
		dic.Add (@"activePara", activePara);
		dic.Add (@"getSuperGift", getSuperGift);
		dic.Add (@"getItemGift", getItemGift);
		dic.Add (@"costActivePoint", costActivePoint);
		dic.Add (@"activeChrs", activeChrs);
		dic.Add (@"unLimitedLevels", unLimitedLevels);
		dic.Add (@"versionNo", versionNo);
		dic.Add (@"loginDay", loginDay);
		dic.Add (@"hasSigned", hasSigned);
		dic.Add (@"luckyrwd_level", luckyrwd_level);
		dic.Add (@"luckyrwd_endless", luckyrwd_endless);
		dic.Add (@"lastQuitTime", lastQuitTime);
		dic.Add (@"lastCrayTime", lastCrayTime);
		dic.Add (@"firstLuckyFlag", firstLuckyFlag);
		return MiniJSON.Json.Serialize (dic);
	}
}
