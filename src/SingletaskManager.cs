/*
 * Loads single-task rows from a CSV text resource into a dictionary keyed by id, exposed through
 * the static field S. Awake registers the instance and calls LoadByCSV. LoadByCSV skips three
 * header lines and blank lines, maps each row's seven fields onto a SingletaskModel, and stores it
 * with AddTextRes. Get and the indexer return the model, or null for an id that was not loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SingletaskManager : MonoBehaviour {

    public static SingletaskManager S = null;


    private int skip_line = 3;

    public Dictionary<int, SingletaskModel> dic = new Dictionary<int, SingletaskModel>();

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

    public SingletaskModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/singletask", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Singletask is null");
            return;
        }


        // reward2 is the last field and stays text, so on CRLF input it keeps a trailing carriage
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

            // Fields map by position: id, description, kind, para1, para2, reward1, reward2. The
            // int columns are id, kind, para1 and para2. Fewer than seven fields throws
            // IndexOutOfRangeException.
            string[] parse = l.Split(',');

            SingletaskModel data = new SingletaskModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.description = parse[1];
                data.kind = int.Parse(parse[2]);
                data.para1 = int.Parse(parse[3]);
                data.para2 = int.Parse(parse[4]);
                data.reward1 = parse[5];
                data.reward2 = parse[6];
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// A repeated id is only logged, and the first task is kept.
	/// </summary>
	private void AddTextRes(SingletaskModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public SingletaskModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
