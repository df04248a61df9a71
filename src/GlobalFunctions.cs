/*
 * Static helpers shared across the game: string hashing and DES encryption, progression lookups
 * over the LevelManager tables, weighted random picks for traps and lucky rewards, reward
 * granting, energy regeneration, pet list upkeep, an asset-bundle loader and payment dispatch.
 * Most helpers read the UserData.Instance singleton and, after changing it, call RefreshBase or
 * RefreshPet. The asset helpers share static state (assetId queue, assetsPool, bundle, progress
 * fields) and expect an order: ClearAssetsObj, then AutoPushAssets or PushAsset, then LoadAssets
 * run as a coroutine while getState is polled, then GetObj. Lucky rewards are also split in two
 * steps: AddRandLucky stores a drawn id in base data and HanderLucky later consumes and applies
 * it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;

public class GlobalFunctions
{
	public static string GetIdentifier()
	{
		string id = string.Empty;
		id = SystemInfo.deviceUniqueIdentifier;
		return id;
	}

	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, two per byte from the
	/// "x2" format.
	/// </summary>
	public static string GetMD5(string myString)
	{
		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] fromData = System.Text.Encoding.UTF8.GetBytes(myString);
		byte[] targetData = md5.ComputeHash(fromData);
		string byte2String = null;
        	
		for (int i = 0; i < targetData.Length; i++) 
		{
			byte2String += targetData[i].ToString("x2");
		}
      	return byte2String;
    } 
  

	/// <summary>
	/// Used as the DES IV by both EncryptDES and DecryptDES, so text encrypted here only decrypts
	/// with this same array.
	/// </summary>
	private static byte[] Keys = {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};
	public static string EncryptDES(string encryptString)
    {
		return EncryptDES (encryptString, "YOUR_KEY");
    }
 
    /// <summary>
    /// Only the first 8 characters of the key are used, giving an 8-byte DES key when they are
    /// ASCII; a key shorter than 8 characters makes Substring throw. Any exception is caught and
    /// the input comes back unchanged, so the result is either Base64 ciphertext or the original
    /// text.
    /// </summary>
    public static string EncryptDES(string encryptString, string encryptKey)
    {
		try {
	        byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
	        byte[] rgbIV = Keys;
	        byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
	        var dCSP = new DESCryptoServiceProvider();
	        MemoryStream mStream = new MemoryStream();
 
	        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
	        cStream.Write(inputByteArray, 0, inputByteArray.Length);
	        cStream.FlushFinalBlock();
 
	        return Convert.ToBase64String(mStream.ToArray());
		} catch {
			return encryptString;
		}
    }
	
    public static string DecryptDES(string decryptString)
    {
		return DecryptDES (decryptString, "YOUR_KEY");
    }
 
    /// <summary>
    /// Reverses EncryptDES: Base64-decodes, decrypts with the shared IV and reads UTF-8. On any
    /// exception, including input that is not Base64, it returns the input unchanged.
    /// </summary>
    public static string DecryptDES(string decryptString, string decryptKey)
    {
		try {
	        byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
	        byte[] rgbIV = Keys;
	        byte[] inputByteArray = Convert.FromBase64String(decryptString);
	        var dCSP = new DESCryptoServiceProvider();
	        MemoryStream mStream = new MemoryStream();
 
	        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
	        cStream.Write(inputByteArray, 0, inputByteArray.Length);
	        cStream.FlushFinalBlock();
 
	        return Encoding.UTF8.GetString(mStream.ToArray());
		} catch {
			return decryptString;
		}
    }

	/// <summary>
	/// Scans every entry of RewardManager.S.dic and returns those whose levelid matches, in the
	/// dictionary's enumeration order; an empty array when none match.
	/// </summary>
	public static RewardModel[] GetlevelModel(int levelid)
	{
		List<RewardModel> list = new List<RewardModel>();
		foreach(var item  in RewardManager.S.dic)
		{
			if(item.Value.levelid == levelid)
			{
				list.Add(item.Value);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Level ids are read as map * 100 + n. The highest recorded level that is not of type 3 or 4
	/// decides the result. Example: the highest is 107, so map = 1; if IsNextMap(107), map becomes
	/// 2 and level is 201; otherwise level is 108.
	/// </summary>
	public static void GetCurrLevel(out int map, out int level)
	{
		Dictionary<int, LevelData> dic;
		if(GameApp.levelMode == LevelMode.General)
		{
			dic = GameMapDataHelper.Instance.GetUserMapInfo(PlayerMode.LEVEL_MODE);
		} else {
			dic = GameMapDataHelper.Instance.GetUserMapInfo(PlayerMode.STREET_RUSH);
		}
		int maxLv = 0;
		foreach(var e in dic)
		{
			// Every key in the user's map info must exist in LevelManager.S.dic or this lookup
			// throws.
			int type = LevelManager.S.dic[e.Key].type;
			if (e.Key > maxLv && type != 3 && type != 4)
			{
				maxLv = e.Key;
			}
		}

		// With no qualifying record the player resumes GameApp.lastLevelId on map 1.
		if(maxLv == 0)
		{
			level = GameApp.lastLevelId; 
			map = 1;
		}
		else
		{

            LevelModel model = LevelManager.S.dic[maxLv];
            if(model == null)
            {
                Debug.LogError("level manager not contain this model, id: " + maxLv);
            }
			
			map = (int)(maxLv / 100);
			if(IsNextMap(maxLv))
			{
				map ++;
				// Map numbers are capped at 2; past that the player stays on the last counted
				// level rather than moving to a 301-style id.
				if(map > 2)
				{
					map = 2;
					level = model.id;
				} else {
					level = map * 100 + 1;
				}
			}
			else
			{
				level = ++maxLv;
			}
		}
	}

	/// <summary>
	/// True when levelid is of type 2 and the next id exists with type 3. The type of levelid is
	/// read first, so an id missing from the table throws even when no next level exists.
	/// </summary>
	public static bool IsNextMap(int levelid)
	{
		int type = LevelManager.S.dic[levelid].type;
		if(LevelManager.S.dic.ContainsKey(levelid + 1) )
		{
			return LevelManager.S.dic[levelid+1].type == 3 && type == 2;
		}
		return false;
	}

	/// <summary>
	/// Returns whole seconds since 1970-01-01 taken as local time. Round-tripping Now through
	/// ToString drops the sub-second part, and removing the last 7 digits of the tick count divides
	/// by 10,000,000 ticks per second: 1000 seconds is 10,000,000,000 ticks, giving "1000".
	/// CheckCray parses this result with int.Parse.
	/// </summary>
	public static string GetUnixTime()
	{
		DateTime epochStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		DateTime aa = DateTime.Parse(DateTime.Now.ToString());
		TimeSpan span = aa.Subtract(epochStart);
		string timestamp = span.Ticks.ToString();
		timestamp = timestamp.Substring(0, timestamp.Length -7 );
		return timestamp;
	}

	/// <summary>
	/// Local time, zero-padded, 24-hour clock.
	/// </summary>
	public static string GetFormatTime()
	{
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// Sums the array; the weighted picks below use it as the total weight.
	/// </summary>
	public static int GetArrayCnt(int[] arr)
	{
		int sum = 0;
		for(int i = 0; i < arr.Length; i ++)
		{
			sum += arr[i];
		}
		return sum;
	}

	/// <summary>
	/// Weighted pick over three slots where only slot 1 gets weight, 100 plus the character's space
	/// values per filled deck slot plus a pet bonus. Slots 0 and 2 stay zero, so with a positive
	/// total the result is TRAP_FLY_TO_SPACE. With an empty deck the total is 0, Random.Range(0, 0)
	/// returns 0, no slot matches, and index stays 0, giving NONE.
	/// </summary>
	public static StageObjectType CulRandHighType()
	{
		int[] rate = new int[3];
		
		for(int i = 0; i < GameApp.player_deck.Count; i++)
		{
			if (GameApp.player_deck[i].chr == PlayerCharacter.NONE) continue;
			CharacterModel model = CharacterManager.S.dic[(int)GameApp.player_deck[i].chr];
			rate[1] += 100 + model.spaceorg + model.spaceadd * UserData.Instance.FindCharacter(GameApp.player_deck[i].chr).characterLevel + GameTools.GetPetsAdd(6);
		}
		
		int kk = 0;
		// Random.Range with int arguments excludes the maximum, so ss lies in [0, total); the
		// first slot whose running sum exceeds ss wins.
		int ss = UnityEngine.Random.Range(0, GetArrayCnt(rate));
		int index = 0;
		for(var i = 0; i < rate.Length; i ++)
		{
			kk += rate[i];
			if ( ss < kk)
			{
				index = i;
				break;
			}
		}
		if (0 == index)
		{
			return StageObjectType.NONE;
		} else if (1 == index) {
			return StageObjectType.TRAP_FLY_TO_SPACE;
		} else {
			return StageObjectType.TRAP_JUMP_PORTAL;
		}
	}

	/// <summary>
	/// Same weighted pick as CulRandHighType, but slot 0 keeps a fixed weight of 100. Example: the
	/// deck adds 25 to slot 1, total 125; ss below 100 gives NONE, and ss from 100 to 124 gives
	/// TRAP_FLY_TO_SPACE.
	/// </summary>
	public static StageObjectType CulRandLowType()
	{
		int[] rate = new int[]{100, 0, 0};
		for(int i = 0; i < GameApp.player_deck.Count; i++)
		{
			if (GameApp.player_deck[i].chr == PlayerCharacter.NONE) continue;
			CharacterModel model = CharacterManager.S.dic[(int)GameApp.player_deck[i].chr];
			rate[1] += model.spaceorg + model.spaceadd * UserData.Instance.FindCharacter(GameApp.player_deck[i].chr).characterLevel;
		}
		
		int kk = 0;
		int ss = UnityEngine.Random.Range(0, GetArrayCnt(rate));
		int index = 0;
		for(var i = 0; i < rate.Length; i ++)
		{
			kk += rate[i];
			if ( ss < kk)
			{
				index = i;
				break;
			}
		}
		if (0 == index)
		{
			return StageObjectType.NONE;
		} else if (1 == index) {
			return StageObjectType.TRAP_FLY_TO_SPACE;
		} else {
			return StageObjectType.TRAP_JUMP_PORTAL;
		}
	}

	/// <summary>
	/// Expects "id_count"; text with no underscore throws IndexOutOfRangeException at itemLine[1].
	/// </summary>
	public static void ParseGameRwd(string item)
	{
		var itemLine = item.Split('_');
		string _id = itemLine[0];
		string _val = itemLine[1];
		ParseGameRwd(_id, _val);
	}

	/// <summary>
	/// Builds display data (icon, name, count) for an "id_count" reward without changing user data;
	/// ParseGameRwd(id, val) is the version that grants it.
	/// </summary>
	public static GameRwd GetGameRwd(string item)
	{
		var line = item.Split('_');
		string _id = line[0];
		string _val = line[1];
		GameRwd g;

		int sId = 100;
		// TryParse sets its out value to 0 on failure, so a bad id becomes 0 despite the initial
		// 100 and falls into the zero branch unless isCoinItem accepts it.
		if(!int.TryParse(_id, out sId))
		{
			Debug.LogError("config parse error " + _id);
		}

		int _cnt = 0; 
		if(!int.TryParse(_val, out _cnt))
		{
			Debug.LogError("config parse error " + _val);
		}

		if (GamePlay.isCoinItem ((StageObjectType)sId)) {
			g = new GameRwd("item_coin", "金币", _cnt);
		} else if (sId == 791) {// diamond
			g = new GameRwd("item_dia", "钻石", _cnt);
		} else if (sId == 780) {// crayon
			g = new GameRwd("item_energy", "饼干", _cnt);
		} else if (sId == 781) {// entrance
			g = new GameRwd("item_entrance", "门票", _cnt);
		} else if (sId == 0) {
			g = new GameRwd(string.Empty, string.Empty, 0);
		} else {
			int t = sId;
			// Any other id must exist in ItemManager.S.dic or the lookup throws.
			string name = ItemManager.S.dic[t].name;
			string icon = ItemManager.S.dic[t].icon;
			g = new GameRwd(icon, name, _cnt);
		}
		return g;
	}

	/// <summary>
	/// Grants the reward. The coin, diamond, cookie and ticket branches add to base data, persist
	/// through RefreshBase and show an alert. Other non-zero ids go to the item inventory and
	/// GetItemUI. Id 0, also reached when the id fails to parse, grants nothing.
	/// </summary>
	public static void ParseGameRwd(string _id, string _val)
	{
		int sId = 100;
		if(!int.TryParse(_id, out sId))
		{
			Debug.LogError("config parse error " + _id);
		}
		
		int _cnt = 0; 
		if(!int.TryParse(_val, out _cnt))
		{
			Debug.LogError("config parse error " + _val);
		}
		
		UserData d = UserData.Instance;
		if (GamePlay.isCoinItem ((StageObjectType)sId)) {
			d.baseData.coinNum += _cnt;
			d.RefreshBase();
			GameAlert.Show("获得金币" + _cnt);
		} else if (sId == 791) {// diamond
			d.baseData.sumDiamondNum += _cnt;
			d.RefreshBase();
			GameAlert.Show("获得钻石" + _cnt);
		} else if (sId == 780) {// crayon
			d.baseData.crayonNum += _cnt;
			d.RefreshBase();
			GameAlert.Show("获得饼干" + _cnt);
		} else if (sId == 781) {// entrance
			d.baseData.entrainceNum += _cnt;
			d.RefreshBase();
			GameAlert.Show("获得门票" + _cnt);
		} else if (sId == 0) {
			Debug.LogWarning("There is no such rwd!");
			return;
		} else {
			int t = sId;
			UserData.Instance.AddItemCnt( t, _cnt);
			string name = ItemManager.S.dic[t].name;
			GetItemUI.Show(t, _cnt);
		}
	}

	/// <summary>
	/// Display-only reward record; GetGameRwd returns empty strings and a zero count for id 0.
	/// </summary>
	public struct GameRwd
	{
		public string icon;
		public string name;
		public int count;
		public GameRwd(string _icon, string _name, int _cnt)
		{
			icon = _icon;
			name = _name;
			count = _cnt;
		}
	}
    
	/// <summary>
	/// Blanks each listed save key, then PlayerPrefs.DeleteAll removes every stored preference,
	/// including keys not listed here.
	/// </summary>
	public static void ClearLoccalData()
	{
		Debug.LogError( "clear all local data" );
		PlayerPrefs.SetString( DataType.BASE.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.EXTER.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.EXTER1.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.EXTER2.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.ITEM.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.LEVEL.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.PET.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_DEFAUT.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_NENE.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_BOCHAN.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_MASAO.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_SHIN_ASTRONAUT.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_SHIN_PENGUIN.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_KAZAMA.ToString(), string.Empty );
		PlayerPrefs.SetString( DataType.CHR_HIMAWARI.ToString(), string.Empty );

		PlayerPrefs.DeleteAll();
	}

	public static bool FirstToSndLevel()
	{
		// True only while playing level 102 with firToSndLevel equal to 1.
		return GameApp.levelId == 102 && UserData.Instance.baseData.firToSndLevel == 1;
	}

	public static bool FirstToBossLevel()
	{
		return GameApp.levelId == 105 && UserData.Instance.baseData.firToBossLevel == 1;
	}

	/// <summary>
	/// Replaces the "{serverzone}@{userid}" placeholder with the zone and the server user id. It
	/// logs the original message as an error when the result contains "mac" or the user id is
	/// empty, but returns the replaced text either way.
	/// </summary>
	public static string ReplaceLog(string msg)
	{
		string old_msg = msg;
		string content = msg.Replace("{serverzone}@{userid}", PLog.serverzone + "@" + GameServer.Instance.UserID);
		if(content.Contains ("mac" ) || string.IsNullOrEmpty(GameServer.Instance.UserID) )
		{
			Debug.LogError("log error: " + old_msg);
		}
		return content;
	}

	public static void Log(string msg)
	{
	}

	/// <summary>
	/// 30 tickets when GameMap.rotateMapID is 1, otherwise 45.
	/// </summary>
	public static int needEntranNum { // 需要门票的数量
		get { 
			int rotateMaxId = GameMap.rotateMapID;

			return rotateMaxId == 1?30:45;
		}
	}

	/// <summary>
	/// With no cookies left it alerts the player, opens the power store popup and returns false;
	/// callers should stop starting a run on false.
	/// </summary>
	public static bool CheckCrayEnough()
	{
		if (UserData.Instance.baseData.crayonNum <= 0) {
			GameAlert.Show ("没有饼干，跑不动了");
			PanelManager.S.Load(PanelID.POPUP_STORE_POWER, 20, false);
			return false;
		}

		return true;

	}

	/// <summary>
	/// Concatenates each argument's string form; StringBuilder.Append(object) adds nothing for a
	/// null element.
	/// </summary>
	public static string Append(params object[] strs)
	{
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < strs.Length; i++) {
			sb.Append (strs [i]);
		}
		return sb.ToString ();
	}

	/// <summary>
	/// Checks the cray.
	/// </summary>
	public static void CheckCray()
	{

		UserData data = UserData.Instance;
		if (data == null || data.baseData == null) {
			Debug.LogError ("CheckCray Usredata is null");
			return;
		}

		// With no recorded quit time the energy is reset to 10 and the regeneration timer to 0.
		if (string.IsNullOrEmpty (data.baseData.lastQuitTime)) {
			Debug.LogError ("CheckCray quittime is null");
			ShowFPS.leftTime = 0;
			data.baseData.crayonNum = 10;
			data.RefreshBase ();
			return;
		}

		// Energy regenerates one cookie per 300 seconds, up to 5. lastCrayTime holds the seconds
		// that were left on the timer at quit. Example: 120 left, 1000 seconds away: 880 past the
		// timer gives leftTime 300 - 880 % 300 = 20 and cnt = 880 / 300 + 1 = 3, so 2 cookies
		// become min(5, 5) = 5. Only 50 seconds away would leave 70 on the timer and add nothing.
		int now = int.Parse (GetUnixTime ());
		int lastQuit = int.Parse (data.baseData.lastQuitTime);
		int lastTime = data.baseData.lastCrayTime;
		int timeOff = now - lastQuit;
		Debug.Log("CheckCray off:" + timeOff + " now: " + now + " last:" + lastQuit);
		if (timeOff < lastTime) {
			ShowFPS.leftTime = lastTime - timeOff;
		} else {
			ShowFPS.leftTime = 300 - (timeOff - lastTime) % 300;
			int cnt = (timeOff - lastTime) / 300 + 1;
			if (data.baseData.crayonNum < 5) {
				data.baseData.crayonNum = Mathf.Min (5, data.baseData.crayonNum + cnt);
			} else {
				// At or above the cap of 5 the timer stops at 0 and nothing is added.
				ShowFPS.leftTime = 0;
			}
		}
		// Counted from now on, so a start without a quit in between does not count them again.
		data.baseData.lastQuitTime = now.ToString ();
		// Stored so the next CheckCray resumes the timer from the remaining seconds.
		data.baseData.lastCrayTime = ShowFPS.leftTime;

		data.RefreshBase ();
	}

	/// <summary>
	/// True in level mode when the current level's type is 4; GameApp.levelId must exist in
	/// LevelManager.S.dic.
	/// </summary>
	public static bool isGoldEntrance
	{
		get {
			LevelModel levelModel = LevelManager.S.dic[GameApp.levelId];
			return (GameApp.gameMode == GameMode.LevelModel && levelModel.type == 4);
		}
	}

	/// <summary>
	/// True when no record exists yet for level + 1 and the player is in level mode on that level.
	/// </summary>
	public static bool isFirstToLevel(int level)
	{
		UserData data = UserData.Instance;
		return !data.levelItems.ContainsKey(level+1) && 
				GameApp.gameMode == GameMode.LevelModel && 
					GameApp.levelId == level;
	}

	/// <summary>
	/// Expands to cnt copies of petid, so the pet's count rises by cnt; with cnt 0 nothing is added
	/// but the list is still sorted and saved.
	/// </summary>
	public static void SavePetsData(int petid, int cnt)
	{
		List<int> petIds = new List<int>();
		for(int i = 0; i < cnt; i ++)
		{
			petIds.Add(petid);
		}
		SavePetsData(petIds.ToArray());
		PetDataHelper.Instance.SetPetRedPoint(petid);
	}

	/// <summary>
	/// Each array entry adds one to an owned pet's count or creates a PetData with count 1;
	/// duplicates in the array therefore stack.
	/// </summary>
	public static void SavePetsData(int[] pets)
	{
		UserData data = UserData.Instance;
		
		for (int i = 0; i < pets.Length; ++i)
		{
			if (data.petItems.ContainsKey(pets[i]))
			{
				data.petItems[pets[i]].count ++;
			}
			else
			{
				data.petItems.Add(pets[i], new PetData(pets[i], 1, 1));
			}

			PetDataHelper.Instance.SetPetRedPoint(pets[i]);
		}

		SortPetDic();
        data.RefreshPet();

	}

	/// <summary>
	/// Orders pets by rate, S then A then B then any other, and by ascending petid within a rate.
	/// The same dictionary object is cleared and refilled in that order rather than replaced, so
	/// code holding UserData.Instance.petItems keeps the same reference.
	/// </summary>
	public static void SortPetDic()
	{
		Dictionary<int, PetData> t = UserData.Instance.petItems;
		List<PetData> l = new List<PetData>(t.Values);
		l.Sort( delegate (PetData left, PetData right){
			// Every owned petid must exist in PetManager.S.dic or the comparison throws.
			int leftRate = Rate(PetManager.S.dic[left.petid]);
			int rightRate = Rate(PetManager.S.dic[right.petid]);
			if( leftRate < rightRate )
				return 1;
			else if( leftRate > rightRate )
				return -1;
			
			if( left.petid < right.petid )
				return -1;
			else if( left.petid > right.petid )
				return 1;
			return 0;
		});
		t.Clear();
		for(int i = 0; i < l.Count; i ++) {
			t.Add(l[i].petid, l[i]);
		}
		
	}
	
	/// <summary>
	/// Rank used by SortPetDic: S = 4, A = 3, B = 2, any other value = 1.
	/// </summary>
	private static int Rate(PetModel pm)
	{
		if(pm.rate.Equals("S"))
		{
			return 4;
		}
		if(pm.rate.Equals("A"))
		{
			return 3;
		}
		if(pm.rate.Equals("B"))
		{
			return 2;
		}
		return 1;
	}

	/// <summary>
	/// PayDiamond calls this with 0 when the cost came from the balance and 1 when a purchase was
	/// started instead.
	/// </summary>
	public delegate void PayedDiamond(int para, object o);

	public delegate void IOSPayedDiamond(bool para);

	public delegate void CancelDiamond(bool isSuccess);

	public static PayedDiamond payedDiamond;

	public static CancelDiamond cancelDiamond;

	public static IOSPayedDiamond iosPayedDiamond;

	/// <summary>
	/// Progress snapshot: the description, the number of bundles loaded so far, the number queued,
	/// and the current download's progress, or 1 when no download object exists.
	/// </summary>
	public static AssetState getState()
	{
		return new AssetState(stateDesc, stateCurr, assetId.Count, bundle != null ? bundle.progress : 1);
	}

	/// <summary>
	/// Returns the GameObject that LoadAssets pooled under this asset id, or null with an error log
	/// when it is not there.
	/// </summary>
	public static GameObject GetObj(int id)
	{
		if (assetsPool.ContainsKey(id))
		{
			return assetsPool[id];
		}
		Debug.LogError("There is not the asset in pool, id: " + id);
		return null;
	}

	/// <summary>
	/// Resets the download error flag, then queues Himawari's asset once for each deck slot holding
	/// her (PushAsset drops repeats) and the assets of any chosen flying and running pet. A pet id
	/// of 0 means none is chosen.
	/// </summary>
	public static void AutoPushAssets()
	{
		downloadException = false;
		for(int j = 0; j < GameApp.player_deck.Count; j ++)
		{
			if(GameApp.player_deck[j].chr == PlayerCharacter.CHR_Himawari)
			{
                Debug.Log("hima: " + AssetsManager.S.SearchType(1) + " dic: " + AssetsManager.S.dic.Count);
				PushAsset(AssetsManager.S.SearchType(1));
			}
		}

		ExterData2 exData2 = UserData.Instance.exData2;
		if(exData2.petIdFly != 0)
		{
			PushAsset(AssetsManager.S.SearchType(exData2.petIdFly + ASSET_TYPE_PET_OFFSET));
		}

		if(exData2.petIdRun != 0)
		{
			PushAsset(AssetsManager.S.SearchType(exData2.petIdRun + ASSET_TYPE_PET_OFFSET));
		}
	}

	/// <summary>
	/// Keeps each id once in the queue, so LoadAssets downloads each bundle only once.
	/// </summary>
	public static void PushAsset(int id)
	{
        Debug.Log("push: " + id);

		if (!assetId.Contains(id)) {
			assetId.Add (id);
		} else {
			Debug.Log("assetid has id: " + id);
		}
    }


    /// <summary>
    /// Pet asset types are the pet id plus 1000, for example a pet id of 5 is type 1005. LoadAssets
    /// treats types from 1000 to 1999 as pets.
    /// </summary>
    const int ASSET_TYPE_PET_OFFSET = 1000;

	/// <summary>
	/// Disposes the current download, empties the queue and pool, and resets progress before Unity
	/// unloads unreferenced assets; pooled GameObjects from GetObj should not be used after this.
	/// </summary>
	public static void ClearAssetsObj()
	{
		if (bundle != null)
		{
			bundle.Dispose();
			bundle = null;
		}
		assetId.Clear();
		assetsPool.Clear();
		stateCurr = 0;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Coroutine that loads each queued bundle in order. Version 0 lets Unity reuse a cached copy.
	/// On the first error it sets downloadException and stops, leaving later ids unloaded and
	/// stateCurr at the count already done.
	/// </summary>
	public static IEnumerator LoadAssets()
	{
		string url = AssetsManager.S.url;
		for (int i = 0; i < assetId.Count; i++)
		{
			AssetsModel data = AssetsManager.S.dic[assetId[i]];

			stateDesc = "正在加载";

			bundle = WWW.LoadFromCacheOrDownload(url + data.path + ".assetbundle", 0);     //申请www对象
			yield return bundle;
			if (!string.IsNullOrEmpty(bundle.error) )
			{
				downloadException = true;
				Debug.LogError("error: " + bundle.error);
				yield break;
			}
			// The object name is the second segment of the path: "a/b" loads "b", or "pet_b" for
			// pet types. A path with no '/' throws here.
			string objName = data.path.Split('/')[1];
			if(data.type >= ASSET_TYPE_PET_OFFSET && data.type < ASSET_TYPE_PET_OFFSET+1000)
			{
				objName = "pet_" + objName;
			}
			GameObject go = bundle.assetBundle.Load(objName, typeof(GameObject)) as GameObject;
			// Unload(false) frees the bundle but keeps the GameObject just loaded, which the pool
			// then holds.
			bundle.assetBundle.Unload(false);
			if(go == null)
			{
				Debug.LogError("go is null");
			}
			if(!assetsPool.ContainsKey(assetId[i]))
				assetsPool.Add(assetId[i], go);
			
			// Progress advances only after waiting a frame, so getState counts a bundle only once
			// it is pooled.
			yield return new WaitForEndOfFrame();
			stateCurr = i + 1;
		}
	}

	private static string stateDesc = string.Empty;
	/// <summary>
	/// Number of queued bundles fully loaded; getState reports it next to assetId.Count.
	/// </summary>
	private static int stateCurr = 0;
	public static bool downloadException = false;

	static List<int> assetId = new List<int>();

	static Dictionary<int, GameObject> assetsPool = new Dictionary<int, GameObject>();

	/// <summary>
	/// Current download; kept so getState can read its progress.
	/// </summary>
	static WWW bundle = null;

	public static CharacterModel GetCharInfo(PlayerCharacter chr)
	{
		if (CharacterManager.S.dic.ContainsKey((int)chr))
		{
			return CharacterManager.S.dic[(int)chr];
		}
		Debug.LogError("not exist chr " + chr);
		return null;
	}

	/// <summary>
	/// Reads the column for chr from the row for level lv and divides by 100, so a stored 25 gives
	/// 0.25. Unlisted characters use the shin column. A level missing from AddskillManager.S.dic
	/// throws.
	/// </summary>
	public static float GetChrAddSkill(PlayerCharacter chr, int lv)
	{
		AddskillModel skillModel = AddskillManager.S.dic[lv];
		if(skillModel == null)
		{
			Debug.LogError("add skill model is null " + lv);
		}
		int cntskill = 1;
		switch(chr)
		{
		case PlayerCharacter.CHR_DEFAULT: cntskill = skillModel.shin; break;
		case PlayerCharacter.CHR_Bochan: cntskill = skillModel.bochan; break;
		case PlayerCharacter.CHR_Kazama: cntskill = skillModel.kazama; break;
		case PlayerCharacter.CHR_Masao: cntskill = skillModel.masao; break;
		case PlayerCharacter.CHR_Nene: cntskill = skillModel.nene; break;
		case PlayerCharacter.CHR_Shin_Astronaut: cntskill = skillModel.astronaut; break;
		case PlayerCharacter.CHR_Himawari: cntskill = skillModel.himawaro; break;
		default: cntskill = skillModel.shin; break;
		}
		return (float)cntskill / 100F;
	}

	/// <summary>
	/// Sums the level-based score bonus of each filled deck slot, using each character's own level.
	/// </summary>
	public static int GetBodyAddScore()
	{
		int score = 0;
		for (int i = 0; i < GameApp.player_deck.Count; i ++)
		{
			if(GameApp.player_deck[i].chr != PlayerCharacter.NONE) {
				int lv = UserData.Instance.FindCharacter(GameApp.player_deck[i].chr).characterLevel;
				AddcharacterModel acm = AddcharacterManager.S.dic[lv];
				if(acm == null) {
					Debug.LogError("acm is null lv: " + lv);
				}
				score += acm.score;
			}
		}
		return score;
	}

	/// <summary>
	/// Coin bonus for a character level, level 1 by default; lv must exist in
	/// AddcharacterManager.S.dic.
	/// </summary>
	public static int GetBodyAddCoin(int lv = 1)
	{
		AddcharacterModel acm = AddcharacterManager.S.dic[lv];
		if(acm == null) {
			Debug.LogError("acm is null, lv: " + lv);
		}
		return acm.coin;
	}

	/// <summary>
	/// Resets the per-run score bonus that HanderLucky may set. For the listed characters in deck
	/// slot 0 it reloads allCharacterArray[0] from the stored CHR_DEFAUT data; other values, NONE
	/// included, change nothing.
	/// </summary>
	public static void ClearTempData()
	{
		GameApp.extScoreAdd = 0;

		if(GameApp.player_deck.Count > 0 )
		{
			UserData data = UserData.Instance;
			
			PlayerCharacter chr = GameApp.player_deck[0].chr;
			switch(chr)
			{
			case PlayerCharacter.CHR_DEFAULT:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			case PlayerCharacter.CHR_Nene:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			case PlayerCharacter.CHR_Masao:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			case PlayerCharacter.CHR_Bochan:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			case PlayerCharacter.CHR_Kazama:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			case PlayerCharacter.CHR_Shin_Astronaut:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			case PlayerCharacter.CHR_Himawari:
				data.allCharacterArray[0].readCharacterData(Database.S.Get(DataType.CHR_DEFAUT));
				break;
			}
		}

	}

	/// <summary>
	/// True as soon as any unlocked character's next upgrade is affordable. The cost is
	/// "prefix_amount": prefix "C" checks coins, any other prefix checks diamonds. Example: "C_500"
	/// needs coinNum of at least 500. An amount that fails to parse becomes 0 and always passes.
	/// </summary>
	public static bool EnoughLvup()
	{
		UserData data = UserData.Instance;
		for(int i = 0; i < data.allCharacterArray.Count; i ++)
		{
			if(data.allCharacterArray[i].unlockCheck)
			{
				int lv = data.allCharacterArray[i].characterLevel;
				string consume = "C_100";
				AddcharacterModel acm = AddcharacterManager.S.dic[lv];
				consume = acm.consume;
				string[] csm = consume.Split(new char[]{'_'});
				int cnt = 0;
				int.TryParse(csm[1], out cnt);
				bool isCoin = csm[0].Equals("C");
				if(isCoin) {
					if(data.baseData.coinNum >= cnt) {
						return true;
					}
				} else {
					if(data.baseData.sumDiamondNum >= cnt) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Draws random characters until one the user owns comes up, with at most six draws; if none is
	/// owned, the last draw is returned anyway.
	/// </summary>
	public static PlayerCharacter GetTeamExpChr()
	{
		int chrCnt = 0;
		PlayerCharacter chr = GetRandChr();
		while(!ContainChr(chr))
		{
			chr = GetRandChr();
			chrCnt ++;
			if(chrCnt > 4)
			{
				break;
			}
		}
		return chr;
	}

	public static bool ContainChr(PlayerCharacter chr)
	{
		UserData data = UserData.Instance;
		return data.FindCharacter(chr) == null ? false : true;
	}

	/// <summary>
	/// Uniform pick among the six listed characters; Himawari and the penguin form are never
	/// returned.
	/// </summary>
	public static PlayerCharacter GetRandChr()
	{
		PlayerCharacter[] aaa = new PlayerCharacter[] {
			PlayerCharacter.CHR_DEFAULT,
			PlayerCharacter.CHR_Nene,
			PlayerCharacter.CHR_Kazama,
			PlayerCharacter.CHR_Masao,
			PlayerCharacter.CHR_Shin_Astronaut,
			PlayerCharacter.CHR_Bochan,
		};
		int rr = UnityEngine.Random.Range(0, aaa.Length);
		return aaa[rr];
	}

	/// <summary>
	/// These loaders give back only empty strings.
	/// </summary>
	public static void LoadMap(out string mapinfo, out string map)
	{
		mapinfo = string.Empty;
		map = string.Empty;
	}


	public static void LoadTutorInfo(out string charinfo, string csv = "tutotext.csv")
	{
		charinfo = string.Empty;
	}

	public static void LoadCharInfo(out string charinfo)
	{
		charinfo = string.Empty;
	}

	public static void LoadStreetBossInfo(out string bossinfo)
	{
		bossinfo = string.Empty;
	}

	/// <summary>
	/// Keeps the lucky rewards allowed in the current mode (chance 0 endless, 1 level, 2 both) and
	/// picks one by weight. Example: weights 50, 30, 20 and rand 65 give running sums 50 then 80,
	/// so the second wins. A winner of kind 3 is re-drawn through GetLuckyChrRwd; with no
	/// candidates or a zero total the result is 1.
	/// </summary>
	public static int GetRandLuckyRwd()
	{
		int maxRate = 0;
		Dictionary<int, LuckyrewardModel> luckyDic = new Dictionary<int, LuckyrewardModel> ();
		foreach (var pair in LuckyrewardManager.S.dic) 
		{
			if (GameApp.gameMode == GameMode.EndlessMode)
			{
				if (pair.Value.chance == RE_TYPE_ENDLESS || pair.Value.chance == RE_TYPE_BOTH) 
				{
					luckyDic.Add (pair.Key, pair.Value);
				}
			} 
			else 
			{ 
				if (pair.Value.chance == RE_TYPE_LEVEL || pair.Value.chance == RE_TYPE_BOTH) 
				{
					luckyDic.Add (pair.Key, pair.Value);
				}
			}
		}

		foreach (var pair in luckyDic) 
		{
			maxRate += pair.Value.probability;
		}

		int rand = UnityEngine.Random.Range (0, maxRate);
		int curRand = 0;
		// Both loops enumerate the same unchanged luckyDic, so the order used for the running sum
		// matches the order used for the total.
		foreach (var pair in luckyDic)
		{
			curRand += pair.Value.probability;
			if (curRand > rand)
			{
				if (pair.Value.kind == 3) 
				{
                    return GetLuckyChrRwd();
				}
				return pair.Key;
			}
		}
		return 1;
	}

	const int RE_TYPE_ENDLESS = 0;
	const int RE_TYPE_LEVEL = 1;
	const int RE_TYPE_BOTH = 2;
	/// <summary>
	/// Lucky reward kind that grants a character.
	/// </summary>
	const int PLAYER_RWD_ID = 3;

	/// <summary>
	/// Weighted pick restricted to kind-3 rewards whose quality is a character not yet unlocked. It
	/// returns 1 when every character is unlocked or no such reward exists.
	/// </summary>
	public static int GetLuckyChrRwd()
	{
		if(JudgeAllUnlock()) {
			return 1;
		}
		int maxRate = 0;
		Dictionary<int, LuckyrewardModel> luckyDic = new Dictionary<int, LuckyrewardModel> ();
		foreach (var pair in LuckyrewardManager.S.dic) 
		{
			if (GameApp.gameMode == GameMode.EndlessMode)
			{
				if (pair.Value.chance == RE_TYPE_ENDLESS || pair.Value.chance == RE_TYPE_BOTH) 
				{
					if (pair.Value.kind == PLAYER_RWD_ID && !JudgeContainChr(pair.Value.quality)) 
					{
					luckyDic.Add (pair.Key, pair.Value);
				}
			}
			} 
			else 
			{ 
				if (pair.Value.chance == RE_TYPE_LEVEL || pair.Value.chance == RE_TYPE_BOTH) 
				{
					if (pair.Value.kind == PLAYER_RWD_ID && !JudgeContainChr(pair.Value.quality)) 
					{
						luckyDic.Add (pair.Key, pair.Value);
					}
				}
			}
		}

		foreach (var pair in luckyDic) 
		{
			maxRate += pair.Value.probability;
		}

		int rand = UnityEngine.Random.Range (0, maxRate);
		int curRand = 0;
		foreach (var pair in luckyDic)
		{
			curRand += pair.Value.probability;
			if (curRand > rand)
			{
				return pair.Key;
			}
		}
		return 1;
	}

	/// <summary>
	/// True when any deck slot already holds the character id carried in the reward's quality.
	/// </summary>
	public static bool JudgeSameChrType(LuckyrewardModel lm)
	{
		for(int i = 0, len = GameApp.player_deck.Count; i < len; i ++)
		{
			if((int)GameApp.player_deck[i].chr == lm.quality) {
				return true;
			}
		}
		return false;
	}

	public static bool JudgeContainChr(int chr)
	{
		foreach(var item in UserData.Instance.allCharacterArray)
		{
			if((int)item.characterID == chr && item.unlockCheck) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when every character is unlocked, and also when the array is empty.
	/// </summary>
	public static bool JudgeAllUnlock()
	{
		bool isAll = true;
		foreach(var item in UserData.Instance.allCharacterArray)
		{
			if(!item.unlockCheck) {
				isAll = false;
			}
		}
		return isAll;
	}

	/// <summary>
	/// Draws a lucky reward now and stores its id for the next HanderLucky. The first draw in
	/// endless mode is overridden by a fixed id and clears firstLuckyFlag so this happens once.
	/// RefreshBase persists the stored id.
	/// </summary>
	public static void AddRandLucky()
	{
		UserData data = UserData.Instance;
		int lucky = GetRandLuckyRwd ();
		if (GameApp.gameMode == GameMode.EndlessMode)
		{
			if(data.baseData.firstLuckyFlag) {
				data.baseData.luckyrwd_endless = 10; // force to start
				data.baseData.firstLuckyFlag = false;
			} else {
				data.baseData.luckyrwd_endless = lucky;
			}
		}
		else
		{
			data.baseData.luckyrwd_level = lucky;
		}
		data.RefreshBase ();
	}

	/// <summary>
	/// Applies a stored reward at most once: the slot is zeroed and saved before the reward is
	/// applied, so a second call returns false. A stored id missing from LuckyrewardManager.S.dic
	/// throws at the lookup.
	/// </summary>
	public static bool HanderLucky()
	{
		bool flag = false;
		LuckyrewardModel lm = null;
		UserData data = UserData.Instance;
		if (GameApp.gameMode == GameMode.EndlessMode)
		{
			if(data.baseData.luckyrwd_endless > 0 ) {
				flag = true;
				lm = LuckyrewardManager.S.dic[data.baseData.luckyrwd_endless];
				data.baseData.luckyrwd_endless = 0;
				Log("clear lucky");
			}
		}

		else
		{
			if(data.baseData.luckyrwd_level > 0 ) {
				flag = true;
				lm = LuckyrewardManager.S.dic[data.baseData.luckyrwd_level];
				data.baseData.luckyrwd_level = 0;
			}
		}
		data.RefreshBase ();
		if (lm != null)
		{
			HanderLucky(lm);
		}
		return flag;
	}

	/// <summary>
	/// Kind 1 sets the run's extra score, kind 2 adds one item whose id is quality, and kind 3
	/// replaces deck slot 0 with that character unless the deck already holds it; other kinds do
	/// nothing.
	/// </summary>
	private static void HanderLucky(LuckyrewardModel lm)
	{
		if(lm != null) {
			switch (lm.kind) {
			case 1:
				GameApp.extScoreAdd = lm.quality;
				break;
			case 2:
				UserData.Instance.AddItemCnt(lm.quality, 1);
				break;
			case 3:
				PlayerCharacter c = (PlayerCharacter)(lm.quality);
				if(GameApp.player_deck.Count > 0 && !JudgeSameChrType(lm)) {
					GameApp.player_deck[0] = new PlayDeckData(c);
				}
				break;
			}
		}
	}


	/// <summary>
	/// With enough diamonds it deducts cnt, saves and reports 0. Otherwise it starts a store
	/// purchase, choosing the pack by cost and by getSuperGift, and reports 1 at once without
	/// waiting for the purchase to finish.
	/// </summary>
	public static void PayDiamond(int cnt, PayedDiamond hander, object para = null)
	{
		UserData data = UserData.Instance;

		if(data.baseData.sumDiamondNum < cnt)
		{
			if(cnt <= 220) {
				DKPay(18, 1868, "220钻石", 0);
				hander (1, para);
			} else {
				if(data.baseData.getSuperGift == 1) {
					DKPay(30, 1869, "370钻石", 0);
				} else {
					DKPay(30, 2161, "超值钻石大礼包", 250);
				}
				hander (1, para);
			}
		} else {
			data.baseData.sumDiamondNum -= cnt;
			data.RefreshBase();
			hander (0, para);
        }
    }

	public static void LackDiamond()
	{
		GameAlert.Show("支付取消！");
    }

	/// <summary>
	/// Builds the store request with price and id as strings. The user id is replaced by
	/// UNKOWN_USERID when it is null, longer than 10 characters or contains the separator. The
	/// platform item id comes from PayUtils.getIDWithItemId.
	/// </summary>
	public static void DKPay(float andPrice, int andId, string andName, int iosPrice, IOSPayedDiamond iosHander)
	{
        ShinItem item = new ShinItem();
        item.ItemPrice = andPrice+"";
        item.ItemId = andId + "";
        item.ItemName = andName;
        string userId = UserData.Instance.baseData.userId;
		if (userId == null|| userId.Length > 10 || userId.Contains(PSeparator1) ) {
            userId = UNKOWN_USERID;
        }
        item.UserData = userId;
        item.ItemMMId = PayUtils.getIDWithItemId(item.ItemId);
        DkPay(item);
	}

	public static void DKPay(int andPrice, int andId, string andName, int iosPrice)
	{
		DKPay(andPrice, andId, andName, iosPrice,null);
	}

	private static void DkPay(ShinItem item)
	{
		PayUtils.Instance.dkPay (item);
	}

    /// <summary>
    /// Character not allowed in the user id sent with a purchase.
    /// </summary>
    private static readonly string PSeparator1 = "_";

    private static string UNKOWN_USERID = "unknow";
}
