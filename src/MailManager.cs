/*
 * Loads the mail table from a CSV text resource into a dictionary keyed by id, published through
 * the static field S. Awake registers the instance and calls LoadByCSV. LoadByCSV skips three
 * header lines and blank lines, takes the first two comma-separated fields of each row as id and
 * name, and stores a MailModel through AddTextRes. Get and the indexer return null for unknown
 * ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MailManager : MonoBehaviour {

    public static MailManager S = null;


    /// <summary>
    /// With 3, the first data row is the fourth line.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, MailModel> dic = new Dictionary<int, MailModel>();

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

    public MailModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/mail", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Mail is null");
            return;
        }


        // With CRLF endings name, the last field, keeps a trailing carriage return, since it is
        // stored as text without trimming.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // There is no quoting, so a name with a comma keeps only the text before it, and the
            // rest is ignored. A row without a comma throws IndexOutOfRangeException.
            string[] parse = l.Split(',');

            MailModel data = new MailModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.name = parse[1];
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// A repeated id logs an error and keeps the first MailModel.
	/// </summary>
	private void AddTextRes(MailModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public MailModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
