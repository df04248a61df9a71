/*
 * Loads the channel table from a CSV text resource into a dictionary keyed by id, and publishes
 * the component through the static field S. Awake registers the instance and then calls LoadByCSV.
 * LoadByCSV drops the header lines, builds one ChannelModel per data row and passes each one to
 * AddTextRes. Get and the indexer read that dictionary and return null for any id it lacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ChannelManager : MonoBehaviour {

    public static ChannelManager S = null;


    private int skip_line = 3;

    public Dictionary<int, ChannelModel> dic = new Dictionary<int, ChannelModel>();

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

    public ChannelModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/channel", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Channel is null");
            return;
        }


        // The text is split on line feed only, so a file with CRLF endings leaves a carriage
        // return on the last field, eg, which is stored untrimmed.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }

            if (l.Trim().Length == 0) {
                continue;
            }
            // This is a plain comma split with no quoting. The row 7,a,b,c,d gives id 7, desc a,
            // mm b, cu c and eg d. A row with fewer than five fields throws
            // IndexOutOfRangeException.
            string[] parse = l.Split(',');

            ChannelModel data = new ChannelModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.desc = parse[1];
                data.mm = parse[2];
                data.cu = parse[3];
                data.eg = parse[4];
            }
			
			AddTextRes(data);
        }
    }
	
	private void AddTextRes(ChannelModel data) {
        // When an id repeats, the first row is kept and later ones are only logged. Nothing here
        // empties dic before loading, so calling LoadByCSV a second time logs this for every row.
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public ChannelModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
