/*
 * Holds the player's saved data in memory and writes it out through Database as strings. Instance
 * finds or creates one persistent object that also carries the game's manager components, so the
 * first access sets all of them up. Each Write* method serializes one section, and the matching
 * Refresh* writes it and then calls the matching Database getter. The test region builds records
 * with default values and returns their serialized strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserData : MonoBehaviour
{
    /// <summary>
    /// Cached singleton. Unity's bool test on objects treats a destroyed instance as missing, so a
    /// new lookup follows.
    /// </summary>
    private static UserData _instance;
    public BaseData baseData;
    public ExterData exData;
    public ExterData1 exData1;
    public ExterData2 exData2;
    public List<CharacterData> allCharacterArray;
    public Dictionary<int, PlayerItem> playerItems = new Dictionary<int, PlayerItem>();
    public Dictionary<int, LevelData> levelItems = new Dictionary<int, LevelData>();
    public Dictionary<int, PetData> petItems = new Dictionary<int, PetData>();
    public DayRecord dayRecord;

    public static UserData Instance {
        get {
            // Lookup order: the cached field, then any UserData already in the scene, then a newly
            // created object.
            if (!_instance) {
                _instance = FindObjectOfType(typeof(UserData)) as UserData;

                if (!_instance) {
                    GameObject obj = new GameObject();
                    obj.name = "UserDataObj";
                    // All the managers below go onto this same object, in this order. Unity runs
                    // each component's Awake inside its AddComponent call, so a component added
                    // earlier cannot find a later one during its Awake.
                    _instance = obj.AddComponent(typeof(UserData)) as UserData;
					obj.AddComponent<GameState>();
                    obj.AddComponent<NativeCallBack>();
                    obj.AddComponent<PayUtils>();
                    obj.AddComponent<SdkUtils>();
                    obj.AddComponent<CharacterManager>();
                    obj.AddComponent<RewardManager>();
                    obj.AddComponent<LevelManager>();
                    obj.AddComponent<ItemManager>();
                    obj.AddComponent<StageManager>();
                    obj.AddComponent<AddscoreManager>();
                    obj.AddComponent<AddskillManager>();
                    obj.AddComponent<AddcharacterManager>();
                    obj.AddComponent<Database>();
                    obj.AddComponent<StageitemManager>();
                    obj.AddComponent<LivenessquestManager>();
                    obj.AddComponent<LivenessrewardManager>();
                    obj.AddComponent<UitutorManager>();
                    obj.AddComponent<LuckyrewardManager>();
                    obj.AddComponent<RandomtaskManager>();
                    obj.AddComponent<SingletaskManager>();
                    obj.AddComponent<ChannelManager>();
                    obj.AddComponent<ShowFPS>();
                    obj.AddComponent<PetManager>();
                    obj.AddComponent<Notification>();
                    obj.AddComponent<AssetsManager>();
                    // Passing the component keeps its whole game object, with every manager above,
                    // across scene loads. A UserData found in the scene is not marked here.
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Linear search by characterID; returns null when the list is unset or has no match.
    /// </summary>
    public CharacterData FindCharacter(PlayerCharacter chr) {
        if (allCharacterArray != null) {
            foreach (CharacterData cd in allCharacterArray) {
                if (cd.characterID == chr) {
                    return cd;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces all four data sections with new defaults, but keeps a character list that already
    /// has entries.
    /// </summary>
    public void init() {
        baseData = new BaseData();
        exData = new ExterData();
        exData1 = new ExterData1();
        exData2 = new ExterData2();

        if (allCharacterArray == null || allCharacterArray.Count <= 0) {
            allCharacterArray = new List<CharacterData>();
        }
    }

    /// <summary>
    /// Total is free plus bought; for example, 30 free and 20 bought give 50.
    /// </summary>
    public void subDiamonds()
    {
        baseData.sumDiamondNum = baseData.freeDiamondNum + baseData.buyedDiamondNum;
    }
    public void WriteBase()
    {
        Database.S.Save(DataType.BASE, baseData.writeBaseData());
    }

    public void WriteExter()
    {
        Database.S.Save(DataType.EXTER, exData.writeExterData());
    }

    public void WriteExter1()
    {
        Database.S.Save(DataType.EXTER1, exData1.writeExterData());
    }

    public void WriteExter2()
    {
        Database.S.Save(DataType.EXTER2, exData2.writeExterData());
    }

    /// <summary>
    /// Saves all four sections before calling the Database base getter, then refreshes the main
    /// menu title if a main menu exists.
    /// </summary>
    public void RefreshBase()
    {
        WriteBase();
        WriteExter();
        WriteExter1();
        WriteExter2();
        Database.S.GetBaseInfo();
        if(MainMenuCommon.S != null)
            MainMenuCommon.S.RefreshTitle();
    }

    /// <summary>
    /// A missing record is logged and nothing is saved. Characters other than these seven are found
    /// but not written.
    /// </summary>
    public void WriteChrInfo(PlayerCharacter chr)
    {
        CharacterData cd = FindCharacter(chr);
        if (cd == null)
        {
            Debug.LogError("chr is null  " + chr);
            return;
        }
        switch (chr)
        {
            case PlayerCharacter.CHR_DEFAULT:
                Database.S.Save(DataType.CHR_DEFAUT, cd.writeCharacterData());
                break;
            case PlayerCharacter.CHR_Masao:
                Database.S.Save(DataType.CHR_MASAO, cd.writeCharacterData());
                break;
            case PlayerCharacter.CHR_Bochan:
                Database.S.Save(DataType.CHR_BOCHAN, cd.writeCharacterData());
                break;
            case PlayerCharacter.CHR_Nene:
                Database.S.Save(DataType.CHR_NENE, cd.writeCharacterData());
                break;
            case PlayerCharacter.CHR_Kazama:
                Database.S.Save(DataType.CHR_KAZAMA, cd.writeCharacterData());
                break;
            case PlayerCharacter.CHR_Shin_Astronaut:
                Database.S.Save(DataType.CHR_SHIN_ASTRONAUT, cd.writeCharacterData());
                break;
		    case PlayerCharacter.CHR_Himawari:
                Database.S.Save(DataType.CHR_HIMAWARI, cd.writeCharacterData());
                break;
        }
    }

    public void RefreshChrInfo(PlayerCharacter chr)
    {
        WriteChrInfo(chr);
        // Casts the character value straight to DataType, so this load depends on each character's
        // numeric value matching its DataType entry.
        Database.S.GetChrInfo((DataType)chr);
    }

    /// <summary>
    /// Writes "id_count;" for each item in dictionary order; for example, item 3 with 5 and item 7
    /// with 1 give "3_5;7_1;". An empty dictionary saves "".
    /// </summary>
    public void WriteItem() {
        string info = string.Empty;
        foreach (KeyValuePair<int, PlayerItem> kv in playerItems) {
            info = info + kv.Key + "_" + kv.Value.count + ";";
        }
        if (info.Length > 1) {
            info.Remove(info.Length - 2);
        }
        Database.S.Save(DataType.ITEM, info);
    }

    public void RefreshItem() {
        WriteItem();
        Database.S.GetItemInfo();
    }

    private void WriteLevel() {
        string info = string.Empty;
        foreach (KeyValuePair<int, LevelData> kv in levelItems) {
			// Each level record is key_star1_star2_star3_highscore_isDiff followed by ";".
			info = info + kv.Key + "_" + kv.Value.star1 + "_" + kv.Value.star2 + "_" + kv.Value.star3 + "_" + kv.Value.highscore + "_" + kv.Value.isDiff + ";";
        }
        if (info.Length > 1) {
            info.Remove(info.Length - 2);
        }
        Database.S.Save(DataType.LEVEL, info);
    }

    public void RefreshLevel() {
        WriteLevel();
        Database.S.GetLevelInfo();
    }
    private void WritePet()
    {
        string info = string.Empty;
        foreach (KeyValuePair<int, PetData> kv in petItems)
        {
            // Each pet record is key_level_count_time_lastTime followed by ";".
            info = info + kv.Key + "_" + kv.Value.level + "_" + kv.Value.count + "_" + kv.Value.time + "_" + kv.Value.lastTime + ";";
        }
        if (info.Length > 1)
        {
            info.Remove(info.Length - 2);
        }
        Database.S.Save(DataType.PET, info);
    }
    public void RefreshPet()
    {
        WritePet();
        Database.S.GetPetInfo();
    }

    /// <summary>
    /// Joins character ids with "_" and no trailing separator; ids 0, 2 and 5 give "0_2_5", and an
    /// empty or unset list gives "".
    /// </summary>
    public string GetChrsStr() {
        string res = string.Empty;
        if (allCharacterArray != null && allCharacterArray.Count > 0) {
            for (int i = 0; i < allCharacterArray.Count - 1; i++) {
                res = res + (int)allCharacterArray[i].characterID + "_";
            }
            res = res + (int)allCharacterArray[allCharacterArray.Count - 1].characterID;
        }
        return res;
    }

    /// <summary>
    /// A level key holds its map in key / 100, so 203 belongs to map 2. Stars are summed separately
    /// for isDiff 0 and isDiff 1, and other values are ignored. The result is the normal total in
    /// General mode and the difficult total otherwise.
    /// </summary>
    public int GetMapStarsCnt(int map) {
		int count = 0;		//normal
		int count1 = 0;		// diff
        foreach (KeyValuePair<int, LevelData> kv in levelItems) {
            if (kv.Key / 100 == map) {
                LevelData ld = kv.Value;
                if (ld.isDiff == 0) {
                    count += kv.Value.GetStarCnt();
                } else if(ld.isDiff == 1) {
                	count1 += kv.Value.GetStarCnt();
				}
            }
        }
        if (GameApp.levelMode == LevelMode.General) {
            return count;
        }
        return count1;   // diff
    }

    public bool GetMapRwd(int map){
        // mapRwd holds "-"-separated flags, where entry map-1 belongs to map; "1-0-1" with map 2
        // gives false.
        string[] rwd = baseData.mapRwd.Split('-');
        return rwd[map - 1] == "1";
    }

    /// <summary>
    /// Replaces entry map-1 and joins the entries again with "-"; "1-0-1" with map 2 and rwd 1
    /// becomes "1-1-1". RefreshBase then saves all four sections.
    /// </summary>
    public void UpdateMapRwd(int map, int rwd){
        string[] str = baseData.mapRwd.Split('-');
        str[map-1] = rwd.ToString();
        string info = string.Empty;
        for(int i = 0; i < str.Length - 1; i++){
            info = info + str[i] + "-";
        }
        info = info + str[str.Length - 1];
        baseData.mapRwd = info;
        RefreshBase();
    }

    /// <summary>
    /// Adds count to an existing entry or creates a new one, with no lower bound on the result. It
    /// then saves and reloads the items and refreshes the item list of any LevelReadyUI or MainMenu
    /// that exists. It works on Instance rather than this object.
    /// </summary>
    public void AddItemCnt(int itemId, int count) {
        Dictionary<int, PlayerItem> dic = Instance.playerItems;
            if (dic.ContainsKey(itemId)) {
                dic[itemId].count += count;
            } else {
                PlayerItem pi = new PlayerItem(itemId, count);
                dic.Add(itemId, pi);
            }
        Instance.playerItems = dic;
        Instance.RefreshItem();
        LevelReadyUI lu = FindObjectOfType<LevelReadyUI>();
        if (lu != null) {
            lu.RefreshItemList();    
        }
        MainMenu mm = FindObjectOfType<MainMenu>();
        if (mm != null) {
            mm.RefreshItemList();
        }
    }

#region test

    /// <summary>
    /// Each property here builds a new record with default values and returns its serialized
    /// string; nothing is stored on this object.
    /// </summary>
    public string baseinfo {
        get {
            BaseData bd = new BaseData();
            return bd.writeBaseData();
        }
    }

    public string exterinfo {
        get {
            ExterData ed = new ExterData();
            return ed.writeExterData();
        }
    }

    public string exterinfo1 {
        get {
            ExterData1 ed = new ExterData1();
            return ed.writeExterData();
        }
    }

    public string exterinfo2 {
        get {
            ExterData2 ed = new ExterData2();
            return ed.writeExterData();
        }
    }

    public string chr_defaut {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_DEFAULT, "shinchan", "ready", 1, 1, 2, 2, 2, 2, 5, 5, 5, 1, true, true, 0, 0, 0);
            return cd.writeCharacterData();
        }
    }

    public string chr_masao {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_Masao, "masao", "ready", 1, 1, 2, 2, 2, 1, 2, 2, 5, 1, true, false, -1, 1000, 100);
            return cd.writeCharacterData();
        }
    }

    public string chr_bochan {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_Bochan, "bochan", "ready", 1, 1, 2, 2, 2, 1, 2, 2, 5, 1, true, false, -1, 1000, 120);
            return cd.writeCharacterData();
        }
    }

    public string chr_nene {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_Nene, "nene", "ready", 1, 1, 2, 2, 2, 1, 2, 2, 5, 1, true, false, -1, 10000, 150);
            return cd.writeCharacterData();
        }
    }

    public string chr_kazama {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_Kazama, "kazama", "ready", 1, 1, 2, 2, 2, 1, 2, 2, 5, 1, true, false, -1, 10000, 160);
            return cd.writeCharacterData();
        }
    }
    public string chr_shinchan_astronaut {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_Shin_Astronaut, "Shinchan_Astronaut", "ready", 1, 1, 2, 2, 2, 1, 2, 2, 5, 1, true, false, -1, 10000, 160);
            return cd.writeCharacterData();
        }
    }
	
    public string chr_hima {
        get {
            CharacterData cd = new CharacterData(PlayerCharacter.CHR_Himawari, "hima", "ready", 1, 1, 2, 2, 2, 1, 2, 2, 5, 1, true, false, -1, 10000, 160);
            return cd.writeCharacterData();
        }
    }
#endregion
}
