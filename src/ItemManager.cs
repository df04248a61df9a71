/*
 * Loads item rows from a CSV text resource into a dictionary keyed by id, reachable through the
 * static field S. Awake sets S and runs LoadByCSV. LoadByCSV discards three header lines and blank
 * lines, maps the nine comma-separated fields of each row onto an ItemModel, and registers it with
 * AddTextRes, which rejects repeated ids. Get and the indexer return null for ids not in the
 * table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ItemManager : MonoBehaviour {

    public static ItemManager S = null;


    /// <summary>
    /// With 3, the first data row is the fourth line of the resource.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, ItemModel> dic = new Dictionary<int, ItemModel>();

    void Awake() {
        if(S != null)
        {
            dic.Clear();
        }

        // A later instance's Awake overwrites S. The earlier instance keeps its own dictionary.
        S = this;

        LoadByCSV();
    }

    void OnDestroy() {
        S = null;
    }

    void Clear() {
        dic.Clear();
    }

    public ItemModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/item", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Item is null");
            return;
        }


        // Only line feeds separate rows. The last column, place, is parsed with int.Parse, which
        // tolerates the trailing carriage return of CRLF files.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }

            if (l.Trim().Length == 0) {
                continue;
            }

            // Columns are taken by position, 0 to 8. name, desc and icon stay text, and the other
            // six become ints. Fewer than nine fields, or non-numeric int text, throws and ends
            // the load.
            string[] parse = l.Split(',');

            ItemModel data = new ItemModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.name = parse[1];
                data.desc = parse[2];
                data.type = int.Parse(parse[3]);
                data.cost = int.Parse(parse[4]);
                data.icon = parse[5];
                data.useway = int.Parse(parse[6]);
                data.quality = int.Parse(parse[7]);
                data.place = int.Parse(parse[8]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// A repeated id is logged, and the row already stored is kept.
	/// </summary>
	private void AddTextRes(ItemModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public ItemModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
