/*
 * Holds one owned pet: id, level, count and a countdown in seconds. Setting time stamps lastTime
 * with the current Unix time from GlobalFunctions, and thisTime subtracts the seconds elapsed
 * since that stamp, floored at 0. The constructor derives the countdown from the pet table's skill
 * 11 parameter, while ReadPetData restores both the countdown and its stamp from a saved string.
 */
using System;


// ペット情報
public class PetData
{
    public int petid;
    public int level;
    public int count;

    // 残り時間
    int _time;
    public int time
    {
        get
        {
            return _time;
        }
        set
        {
            _time = value;
            // Every assignment restarts the countdown from now, so remaining time is measured from
            // the last set.
            lastTime = GlobalFunctions.GetUnixTime();
        }
    }
    public string lastTime = "";
    public int last
    {
        get
        {
            // With no stamp yet, the first read stamps now, so the elapsed time starts at 0.
            if (string.IsNullOrEmpty(lastTime))
            {
                lastTime = GlobalFunctions.GetUnixTime();
            }
            return int.Parse(lastTime);
        }
    }
    public int thisTime{
		get{
			// Example: time 3600 set 600 seconds ago gives 3600 - 600 = 3000; once 3600 seconds
			// have passed, or with time -1, the result is 0.
			int t = ( time-(int.Parse(GlobalFunctions.GetUnixTime())-last));
			return t>0? t : 0;
		}
	}

    public PetData() { }

    public PetData(int _id, int _lv, int _count)
    {
        petid = _id;
        level = _lv;
        count = _count;
        if (GameTools.IsPetAsset(_id))
        {
            PetModel tableEntity = PetManager.S.dic[_id];
            string para = "";

            // The first of the three skill slots, checked in order 1, 2, 3, whose id is 11
            // supplies the parameter.
            if (tableEntity.skillID1 == 11)
            {
                para = tableEntity.skillpara1;
            }
            else if (tableEntity.skillID2 == 11)
            {
                para = tableEntity.skillpara2;
            }
            else if (tableEntity.skillID3 == 11)
            {
                para = tableEntity.skillpara3;
            }

            int hour = 0;
            if (!string.IsNullOrEmpty(para))
            {
                string[] parts = para.Split('_');
                // The second '_' part is read as hours: a value of 2 gives 2 * 60 * 60 = 7200
                // seconds, and a part that does not parse leaves hour at 0.
                int.TryParse(parts[1], out hour);
            }
            time = hour * 60 * 60;
        }
        else
        {
            // Ids that are not pet assets get -1, which thisTime always reports as 0.
            time = -1;
        }
    }

    public bool ReadPetData(string info)
    {
        string[] infos = info.Split('_');
        bool ret = true;

        if (!int.TryParse(infos[0], out petid))
        {
            UnityEngine.Debug.LogError("parse level info error " + info);
            ret = false;
        }
        if (!int.TryParse(infos[1], out level))
        {
            UnityEngine.Debug.LogError("parse level info error " + info);
            ret = false;
        }
        if (!int.TryParse(infos[2], out count))
        {
            UnityEngine.Debug.LogError("parse count info error " + info);
            ret = false;
        }
        // Parsing into _time bypasses the setter, so the saved stamp from the fifth part is kept
        // instead of being reset to now; the format is petid_level_count_time_lastTime.
        if (!int.TryParse(infos[3], out _time))
        {
            UnityEngine.Debug.LogError("parse time info error " + info);
            ret = false;
        }
        lastTime = infos[4];

        return ret;
    }
}
