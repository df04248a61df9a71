/*
 * Builds a dictionary keyed by id of reward rows from a CSV text resource, published through the
 * static field S. Awake sets S and calls LoadByCSV. LoadByCSV skips three header lines and blank
 * lines, parses all eight comma-separated fields of each row as int into a RewardModel, and adds
 * it via AddTextRes. Get and the indexer give null when the id is absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RewardManager : MonoBehaviour {

    public static RewardManager S = null;


    /// <summary>
    /// With 3, the first three lines of the resource are never parsed.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, RewardModel> dic = new Dictionary<int, RewardModel>();

    void Awake() {
        if(S != null)
        {
            dic.Clear();
        }

        S = this;

        LoadByCSV();
    }

    void OnDestroy() {
        S = null;
    }

    void Clear() {
        dic.Clear();
    }

    public RewardModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/reward", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Reward is null");
            return;
        }


        // Every column is numeric, so a CRLF carriage return on the last field is absorbed by
        // int.Parse.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // All eight fields go through int.Parse with the current culture. An empty cell, text
            // or a value beyond the int range throws and stops the remaining rows. The row
            // 1,2,3,4,5,6,7,8 fills id through tmp in declaration order.
            string[] parse = l.Split(',');

            RewardModel data = new RewardModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.levelid = int.Parse(parse[1]);
                data.item = int.Parse(parse[2]);
                data.number = int.Parse(parse[3]);
                data.probability = int.Parse(parse[4]);
                data.percent_min = int.Parse(parse[5]);
                data.percent_max = int.Parse(parse[6]);
                data.tmp = int.Parse(parse[7]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// Duplicates are logged, and the earlier row stays.
	/// </summary>
	private void AddTextRes(RewardModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public RewardModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
