/*
 * Loads random-task rows from a CSV text resource into a dictionary keyed by id, exposed through
 * the static field S. Awake registers the instance and runs LoadByCSV. LoadByCSV drops three
 * header lines and blank lines, parses each row's eight fields by position into a RandomtaskModel,
 * and stores it with AddTextRes. Get and the indexer return null for missing ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RandomtaskManager : MonoBehaviour {

    public static RandomtaskManager S = null;


    /// <summary>
    /// The header line count. The fourth line is the first one turned into a model.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, RandomtaskModel> dic = new Dictionary<int, RandomtaskModel>();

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

    public RandomtaskModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/randomtask", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Randomtask is null");
            return;
        }


        // temp, the last field, goes through int.Parse, which accepts a trailing CRLF carriage
        // return.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // The row 5,t,1,3,0,r1,r2,0 gives id 5, kind 1, para1 3, para2 0, reward1 r1, reward2
            // r2 and temp 0. description and the reward columns stay text, and the rest must be
            // integers.
            string[] parse = l.Split(',');

            RandomtaskModel data = new RandomtaskModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.description = parse[1];
                data.kind = int.Parse(parse[2]);
                data.para1 = int.Parse(parse[3]);
                data.para2 = int.Parse(parse[4]);
                data.reward1 = parse[5];
                data.reward2 = parse[6];
                data.temp = int.Parse(parse[7]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// A repeated id keeps the first task and writes an error log.
	/// </summary>
	private void AddTextRes(RandomtaskModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public RandomtaskModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
