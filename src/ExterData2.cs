/*
 * Stores further user settings: a basic gift flag, selected characters for the level modes, fly
 * and run pet ids, version markers and a dash-separated string of red-dot notification flags. The
 * two selChr_Level properties turn a stored 0 into 100, so a missing key, read as 0, comes back as
 * 100 and is also written out as 100. GetPetRedPoint and SetPetRedPoint work on the copy held by
 * UserData.Instance.exData2, and setting a flag also stores the string here and refreshes the base
 * user data.
 */
using System.Collections;
using System.Collections.Generic;


public class ExterData2
{
    public bool isGetBasicGift = false;

    int _selChr_Level_General = 100;
    public int selChr_Level_General
    {
        get
        {
            // A 0 from a load or an assignment becomes 100 on the next read, so this property
            // never returns 0.
            if (_selChr_Level_General == 0)
            {
                _selChr_Level_General = 100;
            }
            return _selChr_Level_General;
        }
        set
        {
            _selChr_Level_General = value;
        }
    }
    int _selChr_Level_Diff = 100;
    public int selChr_Level_Diff
    {
        get
        {
            if (_selChr_Level_Diff == 0)
            {
                _selChr_Level_Diff = 100;
            }
            return _selChr_Level_Diff;
        }
        set
        {
            _selChr_Level_Diff = value;
        }
    }
    /// <summary>
    /// Unlike the two properties above, this field keeps 0 as 0.
    /// </summary>
    public int selChr_Level_Diff2 = 0;
    public int petIdFly = 0;
    public int petIdRun = 0;
    public int minMapver = 0;
    public int minNoticever = 0;

    /// <summary>
    //　ペットスクロールのpetidで管理する
    /// </summary>
    public Dictionary<int, int> petChipDic = new Dictionary<int, int>();

    /// <summary>
    /// フィールド上赤点通知管理
    /// index: 0, 遊ぶボタン
    /// index: 1, BOXボタン
    /// index: 2, レベルボタン
    /// index: 3, エンドレスレボタン
    /// index: 4, ショップ
    /// </summary>
    public string petRedPointNoti;
    public ExterData2()
    {
        // Starts with five zero flags; SetPetRedPoint grows the string when a higher index is set.
        petRedPointNoti = "0-0-0-0-0";
    }
    /// <summary>
    /// index:0 工場の赤点通知
    /// index:1 図鑑の赤点通知
    /// index:2 ペットBOX 
    /// index:3 新規ペット出現
    /// index:4 初回遊ぶボタンを押す
    /// index:5 boxボタンを押す
    /// index:6 チュートリアルの課金誘導
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool GetPetRedPoint(int index)
    {
        // Reads UserData.Instance.exData2, not this object. Example: with "0-1-0-0-0", index 1
        // gives true, index 2 false, and index 7 is past the end and gives false.
        string[] infos = UserData.Instance.exData2.petRedPointNoti.Split('-');
        if (index > infos.Length - 1)
        {
            return false;
        }
        return infos[index] == "1";
    }

    public void SetPetRedPoint(int index, int noti)
    {
        // An empty string, such as one loaded from data lacking the key, is reset to five zero
        // flags before splitting.
        if (UserData.Instance.exData2.petRedPointNoti == "")
        {
            UserData.Instance.exData2.petRedPointNoti = "0-0-0-0-0";
        }
        string[] infos = UserData.Instance.exData2.petRedPointNoti.Split('-');
        // An index past the stored entries grows the list with zero entries, and every entry is
        // written back.
        if (index >= infos.Length)
        {
            int oldLength = infos.Length;
            System.Array.Resize(ref infos, index + 1);
            for (int i = oldLength; i < infos.Length; i++)
            {
                infos[i] = "0";
            }
        }
        // noti is stored as its decimal text, and only "1" counts as set when read. Example:
        // SetPetRedPoint(6, 1) on "0-0-0-0-0" pads to seven entries and yields "0-0-0-0-0-0-1".
        infos[index] = noti + "";
        petRedPointNoti = string.Join("-", infos);
        // This object and the UserData copy both get the new string before RefreshBase runs.
        UserData.Instance.exData2.petRedPointNoti = petRedPointNoti;
        UserData.Instance.RefreshBase();
    }

    // データを読み込む
    public bool readExterData(string charaData)
    {
        System.Collections.Generic.IDictionary<string, object> dic = MiniJSON.Json.Deserialize(charaData) as System.Collections.Generic.IDictionary<string, object>;
        return readExterData(dic);
    }

    // データを読み込む
    public bool readExterData(System.Collections.Generic.IDictionary<string, object> charaData)
    {
        try
        {
            isGetBasicGift = JsonUtil.ReadBool(charaData, "isGetBasicGift", false);
            selChr_Level_General = JsonUtil.ReadInt(charaData, "selChr_Level_General", 0);
            selChr_Level_Diff = JsonUtil.ReadInt(charaData, "selChr_Level_Diff", 0);
            selChr_Level_Diff2 = JsonUtil.ReadInt(charaData, "selChr_Level_Diff2", 0);
            petIdFly = JsonUtil.ReadInt(charaData, "petIdFly", 0);
            petIdRun = JsonUtil.ReadInt(charaData, "petIdRun", 0);
            minMapver = JsonUtil.ReadInt(charaData, "minMapver", 0);
            minNoticever = JsonUtil.ReadInt(charaData, "minNoticever", 0);
            // A missing key leaves an empty string, which GetPetRedPoint reads as every flag off
            // and SetPetRedPoint resets before writing.
            petRedPointNoti = JsonUtil.ReadString(charaData, "petRedPointNoti", "");
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError(e.StackTrace);
            return false;
        }
        return true;
    }

    // データをJSON文字列にする
    public string writeExterData()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();

        dic.Add("isGetBasicGift", isGetBasicGift);
        // Written through the getters, so a stored 0 is saved as 100.
        dic.Add("selChr_Level_General", selChr_Level_General);
        dic.Add("selChr_Level_Diff", selChr_Level_Diff);
        dic.Add("selChr_Level_Diff2", selChr_Level_Diff2);
        dic.Add("petIdFly", petIdFly);
        dic.Add("petIdRun", petIdRun);
        dic.Add("minMapver", minMapver);
        dic.Add("minNoticever", minNoticever);
        dic.Add("petRedPointNoti", petRedPointNoti);

        return MiniJSON.Json.Serialize(dic);
	}
}
