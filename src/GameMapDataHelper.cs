/*
 * Lazily created singleton with lookups over the global level table, where a level id's hundreds
 * digit gives its map (205 is on map 2), and over the player's saved level records. GetMapList is
 * what GameMap uses to pick which level points to spawn for the current mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMapDataHelper
{
    private static GameMapDataHelper instance;

    /// <summary>
    /// Created on first access and kept for the rest of the process.
    /// </summary>
    public static GameMapDataHelper Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new GameMapDataHelper();
            }
            return instance;
        }
    }



    public int[] GetMaps()
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
        {
            int mapid = pair.Key / 100;
            if (!list.Contains(mapid) )
            {
                list.Add(mapid);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Counts all levels of the map, in both modes.
    /// </summary>
    public int GetMapCnt(int mapId)
    {
        int cnt = 0;
        foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
        {
            if (pair.Key / 100 == mapId)
            {
                 cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Level ids of one map whose type2 matches the mode: 0 for General, 1 for any other mode. The
    /// order follows the table's enumeration.
    /// </summary>
    public List<int> GetMapList(int mapId)
    {
        List<int> list = new List<int>();
        if (GameApp.levelMode == LevelMode.General)
        {
            foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
            {
                if (pair.Key / 100 == mapId && pair.Value.type2 == 0)
                {
                    list.Add(pair.Key);
                }
            }
        }
        else
        {
            foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
            {
                if (pair.Key / 100 == mapId && pair.Value.type2 == 1)
                {
                    list.Add(pair.Key);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Copies the saved records whose isDiff equals the argument into a new dictionary keyed by
    /// level id.
    /// </summary>
    public Dictionary<int, LevelData> GetUserMapInfo(int isDiff)
    {
        Dictionary<int, LevelData> userMap = new Dictionary<int, LevelData>();
        foreach (int id in UserData.Instance.levelItems.Keys)
        {
            LevelData data = UserData.Instance.levelItems[id];
            if (data.isDiff == isDiff)
            {
                userMap.Add(id, data);
            }
        }
        return userMap;
    }

}
