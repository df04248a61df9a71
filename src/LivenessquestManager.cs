/*
 * Reads the liveness-quest table from a CSV text resource into a dictionary keyed by id, published
 * through the static field S. Awake registers the instance and calls LoadByCSV. LoadByCSV ignores
 * three header lines and blank lines, turns the six comma-separated fields of each row into a
 * LivenessquestModel, and stores it with AddTextRes. Get and the indexer hand back the stored
 * model, or null for an unknown id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class LivenessquestManager : MonoBehaviour {

    public static LivenessquestManager S = null;


    /// <summary>
    /// Header rows to drop. With 3, line index 3 is the first one parsed.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, LivenessquestModel> dic = new Dictionary<int, LivenessquestModel>();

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

    public LivenessquestModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/livenessquest", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Livenessquest is null");
            return;
        }


        // With CRLF endings the carriage return lands on type, the last field. int.Parse accepts
        // trailing white space, so it still parses.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // Fields map by position: id, name, maxnum, point, goui, type. Only name stays text.
            // The row 2,q,5,10,1,3 gives id 2, maxnum 5, point 10, goui 1 and type 3.
            string[] parse = l.Split(',');

            LivenessquestModel data = new LivenessquestModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.name = parse[1];
                data.maxnum = int.Parse(parse[2]);
                data.point = int.Parse(parse[3]);
                data.goui = int.Parse(parse[4]);
                data.type = int.Parse(parse[5]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// A repeated id keeps the first model and writes an error log instead of throwing.
	/// </summary>
	private void AddTextRes(LivenessquestModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public LivenessquestModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
