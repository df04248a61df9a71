/*
 * Keeps the player's reward entries in one component shared through Instance. Instance finds a
 * live component or creates a persistent one. Load discards the current list and rebuilds it from
 * a list of dictionaries, reading each field by key through JsonUtil. date is read without a third
 * argument, while the other fields pass one.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardList : MonoBehaviour
{
    public List<RewardData> rewards = new List<RewardData>();

    private static RewardList _instance = null;
    public static RewardList Instance
    {
        get
        {
            // Unity's bool conversion also treats a destroyed component as missing.
            if (!_instance)
            {
                // search for any existing Mbe
                _instance = FindObjectOfType(typeof(RewardList)) as RewardList;
                if (!_instance)
                {
                    // create new instance & config
                    GameObject obj = new GameObject("RewardList");
                    _instance = obj.AddComponent(typeof(RewardList)) as RewardList;
                    DontDestroyOnLoad(_instance);
                }
            }
            return _instance;
        }
    }

    public void Load(List<object> reward_list)
    {
        rewards.Clear();

        // Each element must be a dictionary, or the cast throws.
        foreach (Dictionary<string, object> reward_object in reward_list)
        {
            RewardData p = new RewardData();

            p.rewardID = JsonUtil.ReadString(reward_object, "rewardID", string.Empty);
            p.itemID = JsonUtil.ReadString(reward_object, "itemID", string.Empty);
            p.count = JsonUtil.ReadInt(reward_object, "count", 1);
            p.received = JsonUtil.ReadBool(reward_object, "received", true);
            p.date = JsonUtil.ReadDateTime(reward_object, "date");
            p.limit = JsonUtil.ReadInt(reward_object, "limit", 0);
            p.title = JsonUtil.ReadString(reward_object, "title", string.Empty);
            p.description = JsonUtil.ReadString(reward_object, "description", string.Empty);

            // Entries are appended without checking rewardID, so repeated IDs all stay in the
            // list.
            rewards.Add(p);
        }
    }

}
