/*
 * Builds a dictionary keyed by id of level rows from a CSV text resource, reachable through the
 * static field S. Awake registers the instance and calls LoadByCSV. LoadByCSV drops three header
 * lines, then maps each row's fields onto a LevelModel by position, parsing eleven of them as int.
 * Each model goes through AddTextRes, which keeps the first row for any repeated id. Get and the
 * indexer return null when the id is missing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class LevelManager : MonoBehaviour {

    public static LevelManager S = null;


    private int skip_line = 3;

    public Dictionary<int, LevelModel> dic = new Dictionary<int, LevelModel>();

    void Awake() {
        if(S != null)
        {
            dic.Clear();
        }

        // The newest instance to wake becomes S. An older instance is not touched apart from
        // losing that reference.
        S = this;

        LoadByCSV();
    }

    void OnDestroy() {
        // S stays null until another instance's Awake runs.
        S = null;
    }

    void Clear() {
        dic.Clear();
    }

    public LevelModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/level", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Level is null");
            return;
        }


        // Rows are split on line feed. tmp, the last field, is an int, so a CRLF carriage return
        // is absorbed by int.Parse.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }

            // A row must supply 24 fields. Blank lines are skipped; a short row or a non-numeric
            // value in any int column throws and aborts the remaining rows.
            if (l.Trim().Length == 0) {
                continue;
            }
            // There is no quote handling, so a comma inside a description field moves every later
            // column one place right.
            string[] parse = l.Split(',');

            LevelModel data = new LevelModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.type = int.Parse(parse[1]);
                data.type2 = int.Parse(parse[2]);
                // groupid, the des, sim and mis fields, addition1, display and firstpass are kept
                // as raw strings without parsing.
                data.groupid = parse[3];
                data.des1 = parse[4];
                data.des2 = parse[5];
                data.des3 = parse[6];
                data.sim1 = parse[7];
                data.sim2 = parse[8];
                data.sim3 = parse[9];
                data.mis1 = parse[10];
                data.mis2 = parse[11];
                data.mis3 = parse[12];
                data.x = int.Parse(parse[13]);
                data.y = int.Parse(parse[14]);
                data.distance = int.Parse(parse[15]);
                data.needlevel = int.Parse(parse[16]);
                data.addition1 = parse[17];
                data.rmbcost = int.Parse(parse[18]);
                data.isbonustime = int.Parse(parse[19]);
                data.display = parse[20];
                data.firstpass = parse[21];
                data.damage = int.Parse(parse[22]);
                data.tmp = int.Parse(parse[23]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// Duplicates are logged, and the earlier row stays in dic.
	/// </summary>
	private void AddTextRes(LevelModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public LevelModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
