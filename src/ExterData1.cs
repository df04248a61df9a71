/*
 * Holds extra per-user flags: VIP state, a payment limit type, a character gift counter and
 * first-time flags for level and endless starts, the level-up screen and character selection.
 * readExterData fills them from a MiniJSON object through JsonUtil, and writeExterData serializes
 * them back under the same keys, with the bool flags written as JSON booleans.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;  

// 追加のユーザ情報を格納する
public class ExterData1
{
	// Vip
    public bool isGoldVip;
    public bool hasGetVipRwd;
    public int getChrGift;
	//　課金制限　0：なし　１：課金した後　２：アンイン後
	public int limitPayType = 1;

	// 初回プレイした際の給与フラグ
	public bool isLevelStartFirst = true;
	// 初回プレイした際の給与フラグ
	public bool isEndlessStartFirst = true;

	//　LvUP画面を初めて開けた
	public bool isLvupFirst = true;
	//　課金誘導ダイアログ
	public bool isChrSelectFirst_level = true;
	public bool isChrSelectFirst_endless = true;
	public bool isChrSelectFirst_endless2 = true;
    /// <summary>
    /// Keeps the initializer values, under which every first-time flag is true and limitPayType is
    /// 1.
    /// </summary>
    public ExterData1() { }
    
    // データを読み込む
    public bool readExterData(string charaData){
        System.Collections.Generic.IDictionary<string, object> dic = Json.Deserialize(charaData) as System.Collections.Generic.IDictionary<string, object>;
        return readExterData(dic);
    }

    // データを読み込む
    public bool readExterData(System.Collections.Generic.IDictionary<string, object> charaData)
    {
        try
        {
            // Read defaults differ from the initializers: a missing first-time key becomes false
            // and a missing limitPayType becomes 0, so an empty object marks every first-time
            // event as already seen.
            isGoldVip = JsonUtil.ReadBool(charaData, "isGoldVip", false); 
            hasGetVipRwd = JsonUtil.ReadBool(charaData, "hasGetVipRwd", false);
			limitPayType = JsonUtil.ReadInt(charaData, "limitPayType",0);
			isLevelStartFirst = JsonUtil.ReadBool(charaData, "isLevelStartFirst", false);
			isEndlessStartFirst = JsonUtil.ReadBool(charaData, "isEndlessStartFirst", false);
			getChrGift = JsonUtil.ReadInt(charaData, "getChrGift", 0);
			isLvupFirst =  JsonUtil.ReadBool(charaData, "isLvupFirst", false);
			isChrSelectFirst_level =  JsonUtil.ReadBool(charaData, "isChrSelectFirst_level", false);
			isChrSelectFirst_endless =  JsonUtil.ReadBool(charaData, "isChrSelectFirst_endless", false);
			isChrSelectFirst_endless2 =  JsonUtil.ReadBool(charaData, "isChrSelectFirst_endless2", false);
        }
        catch (System.Exception e)
        {
            // Fields read before the exception keep their new values, and the method returns
            // false.
            UnityEngine.Debug.LogError(e.StackTrace);
            return false;
        }
        return true;
    }

	// データをJSON文字列にする
	public string writeExterData()
	{
		Dictionary<string, Object> dic = new Dictionary<string, Object>();

        dic.Add("isGoldVip", isGoldVip); 
        dic.Add("hasGetVipRwd", hasGetVipRwd); 
		dic.Add("limitPayType", limitPayType); 
		dic.Add("isLevelStartFirst", isLevelStartFirst);
		dic.Add("isEndlessStartFirst", isEndlessStartFirst);
		dic.Add("getChrGift", getChrGift);
		dic.Add("isLvupFirst", isLvupFirst);
		dic.Add("isChrSelectFirst_level", isChrSelectFirst_level);
		dic.Add("isChrSelectFirst_endless", isChrSelectFirst_endless);
		dic.Add("isChrSelectFirst_endless2", isChrSelectFirst_endless2);
		
		return Json.Serialize(dic);
	}
}
