/*
 * Loads the liveness-reward table from a CSV text resource into a dictionary keyed by id, and
 * exposes it through the static field S. Awake sets S and runs LoadByCSV. LoadByCSV skips three
 * header lines and blank lines, maps each row's five fields onto a LivenessrewardModel, and adds
 * it through AddTextRes. Lookups through Get or the indexer return null when the id is absent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class LivenessrewardManager : MonoBehaviour {

    public static LivenessrewardManager S = null;


    private int skip_line = 3;

    public Dictionary<int, LivenessrewardModel> dic = new Dictionary<int, LivenessrewardModel>();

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

    public LivenessrewardModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/livenessreward", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Livenessreward is null");
            return;
        }


        // display, the last field, is parsed as int, so a CRLF carriage return does not break the
        // row.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // The row 1,3,b,50,0 gives id 1, level 3, quality b, probability 50 and display 0.
            // quality is the only column left as text. Fewer than five fields throws.
            string[] parse = l.Split(',');

            LivenessrewardModel data = new LivenessrewardModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.level = int.Parse(parse[1]);
                data.quality = parse[2];
                data.probability = int.Parse(parse[3]);
                data.display = int.Parse(parse[4]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// When an id repeats, the first row stays and the later one is only logged.
	/// </summary>
	private void AddTextRes(LivenessrewardModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public LivenessrewardModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
