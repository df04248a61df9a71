/*
 * Holds one player character's state: level, skill level, timing values for its abilities, score
 * and coin multipliers, purchase and unlock flags, slot position and coin and diamond counts.
 * writeCharacterData builds a dictionary of these fields and serializes it with MiniJSON, and
 * readCharacterData reads values back through JsonUtil, falling back to defaults for missing keys.
 * SetLv overwrites the ability times and level from the AddcharacterManager table, so that manager
 * must have loaded first. Skill level is stored raw, and a value from GameTools is added each time
 * it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;  

// csvのキャラクタ情報を格納する
public class CharacterData
{
	// ID
    public PlayerCharacter characterID;
	// 解放するかどうか
	public bool unlockCheck;
    public int coinCount;
    public int diamondCount;

	// キャラクタ名
	public string characterName="shin";
	// キャラクタの説明
	public string characterDescription="ready";
	// キャラクタのlv
	public int characterLevel=1;
	// キャラクタスキルのlv
	private int _skillLevel=1;

	// 空闇ロボットを生み出す時間
	public float kantamRoboTime = 2.0f;
	// バリアを展開する時間
	public float barrierTime = 2.0f;
	// バリアを展開する時間
	public float barrier3Time = 2.0f;
	// アクションカメンを生み出す時間
	public float actionKamenTime = 1.0f;
	// アイテムを引き寄せる時間
	public float magnetTime = 2.0f;
	// フットスタンプを生み出す時間
	public float hammerTime = 2.0f;
	// 得点アップ倍数
	public float scorePersent = 5;
	// インベントリ入手コイン倍数
	public float coinPersent = 5;
	// 個人スキル
	public int personalActionType = 1;

	// 購入したかどうか
	public bool buyCheck = true;
	// 何番目か
	public int chrPos = -1;

    /// <summary>
    /// Keeps the field initializer values; Init resets fields to a different set of defaults.
    /// </summary>
    public CharacterData() { }

    /// <summary>
    /// Copies each argument to its matching field; _skillLv goes through the skillLevel setter, so
    /// it is stored raw and the GameTools value is added only on read, and barrier3Time keeps its
    /// initializer.
    /// </summary>
    public CharacterData(PlayerCharacter _chr, string _name, string _desc, int _lv, int _skillLv, float _robo, float _barrier, float _action, float _magnet, float _hammer, float _score, float _coin, int _actionType, bool _buy, bool _unlocked, int _chrPos, int _coinCnt, int _diaCnt)
    {
        characterID = _chr;
        characterName = _name;
        characterDescription = _desc;
        characterLevel = _lv;
        skillLevel = _skillLv;
        kantamRoboTime = _robo;
        barrierTime = _barrier;
        actionKamenTime = _action;
        magnetTime = _magnet;
        hammerTime = _hammer;
        scorePersent = _score;
        coinPersent = _coin;
        personalActionType = _actionType;
        buyCheck = _buy;
        unlockCheck = _unlocked;
        chrPos = _chrPos;
        coinCount = _coinCnt;
        diamondCount = _diaCnt;
    }

	// キャラクタスキルのlv
	public int skillLevel {
		get {
			// Adds GameTools.GetPetsAdd(5) on every read: with a stored level of 3 and that call
			// returning 2, the property reads 5 while _skillLevel stays 3.
			return _skillLevel + GameTools.GetPetsAdd(5);
		}
		set{
			_skillLevel = value;	
		}
	}

    /// <summary>
    /// Resets to an empty slot: characterID NONE, null name and description, zero multipliers and
    /// action type, both flags false and chrPos -1; the time values differ from the initializers,
    /// for example kantamRoboTime 8 instead of 2.
    /// </summary>
    public void Init()
    {
        characterID = PlayerCharacter.NONE;
        // キャラクタ名
        characterName = null;
        // キャラクタの説明
        characterDescription = null;
        // キャラクタのlv
        characterLevel = 1;
        // キャラクタスキルのlv
        skillLevel = 1;
        // 空闇ロボットを生み出す時間
        kantamRoboTime = 8.0f;
        // バリアを展開する時間
        barrierTime = 1.0f;
        // アクションカメンを生み出す時間
        actionKamenTime = 2.0f;
        // アイテムを引き寄せる時間
        magnetTime = 1.0f;
        // フットスタンプを生み出す時間
        hammerTime = 1.0f;
        // 得点アップ倍数
        scorePersent = 0;
        // インベントリ入手コイン倍数
        coinPersent = 0;
        // 個人スキル
        personalActionType = 0;

        // 購入したかどうか
        buyCheck = false;
        //解放するかどうか
        unlockCheck = false;
        // 何番目か
        chrPos = -1;

        coinCount = 0;
        diamondCount = 0;
    }

    // キャラクターUP
    public void SetLv(int lv)
    {
        // lv must be an id already loaded from the addcharacter table, since the dictionary
        // indexer throws for a missing key.
        AddcharacterModel model = AddcharacterManager.S.dic[lv];
        if (model != null)
        {
            // Maps table columns to fields: robot to kantamRoboTime, magnet to magnetTime, mallet
            // to hammerTime and superman to actionKamenTime; barrierTime, the multipliers and the
            // table's score, coin, cdtime and consume are left as they are.
            kantamRoboTime = model.robot;
            magnetTime = model.magnet;
            hammerTime = model.mallet;
            actionKamenTime = model.superman;
            characterLevel = lv;
        }
    }
    
    // キャラクタデータを読み込む
    public bool readCharacterData(string charaData){
        // The as cast yields null when the JSON text is not an object.
        System.Collections.Generic.IDictionary<string, object> dic = MiniJSON.Json.Deserialize(charaData) as System.Collections.Generic.IDictionary<string, object>;
		return readCharacterData(dic);
	}

    // キャラクタデータを読み込む
	public bool readCharacterData(System.Collections.Generic.IDictionary<string, object> charaData){
		try{
			// A missing characterID reads as 0, and the enum cast does not check that the number
			// is a defined PlayerCharacter.
			characterID = (PlayerCharacter)JsonUtil.ReadInt(charaData, "characterID", 0);
            bool isPlayer = (characterID == PlayerCharacter.CHR_DEFAULT);

			characterName = JsonUtil.ReadString(charaData, "characterName", "");
			characterDescription = JsonUtil.ReadString(charaData, "characterDescription", "");
			characterLevel = JsonUtil.ReadInt(charaData, "characterLevel", 1);
			
			skillLevel = JsonUtil.ReadInt(charaData, "skillLevel", 1);

			kantamRoboTime = JsonUtil.ReadFloat(charaData, "kantamRoboTime", 0.0f);
			barrierTime = JsonUtil.ReadFloat(charaData, "barrierTime", 0.0f);
			actionKamenTime = JsonUtil.ReadFloat(charaData, "actionKamenTime", 0.0f);
			magnetTime = JsonUtil.ReadFloat(charaData, "magnetTime", 0.0f);
			hammerTime = JsonUtil.ReadFloat(charaData, "hammerTime", 0.0f);
			scorePersent = JsonUtil.ReadFloat(charaData, "scorePersent", 0.0f);
			coinPersent = JsonUtil.ReadFloat(charaData, "coinPersent", 0.0f);

            // The default character is forced bought and unlocked whatever the stored flags say.
            if (isPlayer)
            {
                buyCheck = true;
                unlockCheck = true;
            }
            else
            {
                buyCheck = JsonUtil.ReadBool(charaData, "buyCheck", false);
                unlockCheck = JsonUtil.ReadBool(charaData, "unlockCheck", false);
            }
			// A missing chrPos reads as 0, not the -1 used by the initializer and by Init.
			chrPos = JsonUtil.ReadInt(charaData, "chrPos", 0);
			coinCount = JsonUtil.ReadInt(charaData, "coinCount", 0);
			diamondCount = JsonUtil.ReadInt(charaData, "diamondCount", 0);

		}catch(System.Exception e){
			// Any exception aborts with false, but fields assigned before it keep their new
			// values.
			UnityEngine.Debug.LogError(e.StackTrace);
			return false;
		}
		return true;
	}
	
	// キャラクタ情報をJSON文字列にする
	public string writeCharacterData(){
		Dictionary<string, Object> dic = new Dictionary<string, Object>();
		
		dic.Add("characterID", (int)characterID);
		dic.Add("characterName", characterName);
		dic.Add("characterDescription", characterDescription);
		dic.Add("characterLevel", characterLevel);
		// This writes the stored level without the pet bonus, which the getter adds when it is
		// read back.
		dic.Add("skillLevel", _skillLevel);
		dic.Add("kantamRoboTime", kantamRoboTime);
		dic.Add("barrierTime", barrierTime);
		dic.Add("actionKamenTime", actionKamenTime);
		dic.Add("magnetTime", magnetTime);
		dic.Add("hammerTime", hammerTime);
		dic.Add("scorePersent", scorePersent);
		dic.Add("coinPersent", coinPersent);
		dic.Add("personalActionType", personalActionType);

        // Flags are written as the integers 1 or 0 rather than JSON booleans.
        dic.Add("buyCheck", buyCheck ? 1 : 0);
        dic.Add("unlockCheck", unlockCheck ? 1 : 0);
		dic.Add("chrPos", chrPos);
	    dic.Add("coinCount", coinCount);
	    dic.Add("diamondCount", diamondCount);
		
		return MiniJSON.Json.Serialize(dic);
	}

    // キャラクタを購入する
    public void setCharaBuyed(bool characterBuyFlag){
		// Buying also unlocks: both flags always take the same value.
		unlockCheck = characterBuyFlag;
		buyCheck = characterBuyFlag;
	}
}
