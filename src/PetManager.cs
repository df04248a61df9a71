/*
 * Reads the pet table from a CSV text resource into a dictionary keyed by id, reachable through
 * the static field S. Awake makes the instance S and calls LoadByCSV. LoadByCSV skips three header
 * lines and blank lines, maps twenty comma-separated fields per row onto a PetModel, and registers
 * each model with AddTextRes. Get and the indexer return the model for an id, or null if the id
 * was never loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PetManager : MonoBehaviour {

    public static PetManager S = null;


    private int skip_line = 3;

    public Dictionary<int, PetModel> dic = new Dictionary<int, PetModel>();

    void Awake() {
        if(S != null)
        {
            dic.Clear();
        }

        // Each new instance's Awake replaces S. The earlier instance keeps its own table.
        S = this;

        LoadByCSV();
    }

    void OnDestroy() {
        S = null;
    }

    void Clear() {
        dic.Clear();
    }

    public PetModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/pet", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Pet is null");
            return;
        }


        // price, the last field, is an int, so a CRLF carriage return is absorbed by int.Parse.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }
            if (l.Trim().Length == 0) {
                continue;
            }

            // A row needs fields 0 to 19. description, name, picture, rate, skilldes and the three
            // skillpara fields stay text, and the other twelve become ints. A short row or bad
            // number throws and ends the load.
            string[] parse = l.Split(',');

            PetModel data = new PetModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                data.id = int.Parse(parse[0]);
                data.description = parse[1];
                data.name = parse[2];
                data.picture = parse[3];
                data.rate = parse[4];
                data.type = int.Parse(parse[5]);
                data.skilldes = parse[6];
                // Each skillID comes with the skillpara text at the next column index, giving the
                // pairs 7 and 8, 9 and 10, and 11 and 12.
                data.skillID1 = int.Parse(parse[7]);
                data.skillpara1 = parse[8];
                data.skillID2 = int.Parse(parse[9]);
                data.skillpara2 = parse[10];
                data.skillID3 = int.Parse(parse[11]);
                data.skillpara3 = parse[12];
                data.basicrare = int.Parse(parse[13]);
                data.minrare = int.Parse(parse[14]);
                data.maxrare = int.Parse(parse[15]);
                data.weight = int.Parse(parse[16]);
                data.collect = int.Parse(parse[17]);
                data.collectid = int.Parse(parse[18]);
                data.price = int.Parse(parse[19]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// When an id repeats, the first pet stays and the later one is only logged.
	/// </summary>
	private void AddTextRes(PetModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public PetModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
