/*
 * Fills a dictionary keyed by id with lucky-reward rows from a CSV text resource, and exposes it
 * through the static field S. Awake registers the instance and calls LoadByCSV. LoadByCSV drops
 * three header lines and blank lines, parses six comma-separated fields per row into a
 * LuckyrewardModel, and hands it to AddTextRes. Get and the indexer return the stored model, or
 * null when the id is absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class LuckyrewardManager : MonoBehaviour {

    public static LuckyrewardManager S = null;


    /// <summary>
    /// Three header lines are discarded before parsing begins.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, LuckyrewardModel> dic = new Dictionary<int, LuckyrewardModel>();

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

    public LuckyrewardModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/luckyreward", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Luckyreward is null");
            return;
        }


        // probability, the last field, is an int, so int.Parse absorbs a trailing CRLF carriage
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

            // Positional mapping: id, desc, kind, quality, chance, probability. desc is the only
            // text column. An empty or non-numeric value in the other five throws FormatException
            // and stops the load.
            string[] parse = l.Split(',');

            LuckyrewardModel data = new LuckyrewardModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.desc = parse[1];
                data.kind = int.Parse(parse[2]);
                data.quality = int.Parse(parse[3]);
                data.chance = int.Parse(parse[4]);
                data.probability = int.Parse(parse[5]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// Duplicates are logged, and the row loaded earlier is kept.
	/// </summary>
	private void AddTextRes(LuckyrewardModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public LuckyrewardModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
