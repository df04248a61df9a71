/*
 * Fills a dictionary keyed by id with daily-reward rows read from a CSV text resource, and exposes
 * it through the static field S. Awake registers the instance and calls LoadByCSV. LoadByCSV skips
 * three header lines and blank lines, builds a DailyrewardModel from each row's first three
 * comma-separated fields, and adds it through AddTextRes. Lookups by id return null on a miss.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DailyrewardManager : MonoBehaviour {

    public static DailyrewardManager S = null;


    /// <summary>
    /// The header line count. Lines at index 0 to 2 are skipped before any row is parsed.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, DailyrewardModel> dic = new Dictionary<int, DailyrewardModel>();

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

    public DailyrewardModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/dailyreward", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Dailyreward is null");
            return;
        }


        // On CRLF input the carriage return stays on reward, the last field, because only line
        // feeds are split and the text fields are not trimmed.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // The row 4,4,x gives id 4, day 4 and reward x. Fewer than three fields throws
            // IndexOutOfRangeException, and a non-numeric id or day throws FormatException.
            string[] parse = l.Split(',');

            DailyrewardModel data = new DailyrewardModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.day = int.Parse(parse[1]);
                data.reward = parse[2];
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// The first row with a given id wins. Duplicates are only logged.
	/// </summary>
	private void AddTextRes(DailyrewardModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public DailyrewardModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
