/*
 * Reads the character table from a CSV text resource into a dictionary keyed by id, and exposes it
 * through the static field S. Awake makes this instance S and calls LoadByCSV. LoadByCSV turns
 * each row after the three header lines into a CharacterModel by column position, parsing the
 * numeric columns, and stores it through AddTextRes. Get and the indexer are read-only lookups
 * that return null for unknown ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class CharacterManager : MonoBehaviour {

    public static CharacterManager S = null;


    /// <summary>
    /// The first three lines are dropped, blank or not, so data starts on the fourth line of the
    /// resource.
    /// </summary>
    private int skip_line = 3;

    public Dictionary<int, CharacterModel> dic = new Dictionary<int, CharacterModel>();

    void Awake() {
        if(S != null)
        {
            dic.Clear();
        }

        // The instance that wakes last replaces any earlier one in S. Each instance loads and
        // keeps its own dic.
        S = this;

        LoadByCSV();
    }

    void OnDestroy() {
        // S stays null until another instance's Awake runs, so callers going through S need a null
        // check.
        S = null;
    }

    void Clear() {
        dic.Clear();
    }

    public CharacterModel Get(int id) {
        if (dic.ContainsKey(id)) {
            return dic[id];
        }
        return null;
    }

    public void LoadByCSV() {

        TextAsset textAsset = Resources.Load("Config/character", typeof(TextAsset)) as TextAsset;

        if ((textAsset == null)) {
            Debug.LogError("table Character is null");
            return;
        }


        // With CRLF endings the last column keeps a carriage return. That column, temp, goes
        // through int.Parse, which accepts trailing white space, so the row still parses.
        string[] lines = textAsset.text.Split('\n');
        int line_cnt = 0;

        foreach (string l in lines) {
            if (line_cnt++ < skip_line) {
                continue;
            }

            if (l.Trim().Length == 0) {
                continue;
            }

            // A row needs at least 34 fields, indexes 0 to 33. A shorter row, or an empty or
            // non-numeric value in an int column, throws out of LoadByCSV and Awake. Only the rows
            // before it stay in dic.
            string[] parse = l.Split(',');

            CharacterModel data = new CharacterModel();
            for (int i = 0 ; i < parse.Length ; i++) {
                // Column 0 becomes the dictionary key in AddTextRes. The other int columns also
                // use int.Parse with the current culture.
                data.id = int.Parse(parse[0]);
                data.desc = parse[1];
                data.icon = parse[2];
                data.grayIcon = parse[3];
                data.cdTime = int.Parse(parse[4]);
                data.original = parse[5];
                data.player_name = parse[6];
                data.label_name = parse[7];
                data.org = parse[8];
                data.ui_name = parse[9];
                data.ui_color = parse[10];
                data.max_level = int.Parse(parse[11]);
                data.max_diamond = int.Parse(parse[12]);
                data.burst_coin = int.Parse(parse[13]);
                data.skill_desc = parse[14];
                data.skillID = int.Parse(parse[15]);
                // float.Parse uses the invariant culture, so "1.5" parses even where the decimal
                // separator is a comma.
                data.skillmax = float.Parse(parse[16], System.Globalization.CultureInfo.InvariantCulture);
                // price stays as raw text, unlike the numeric columns around it.
                data.price = parse[17];
                data.spaceorg = int.Parse(parse[18]);
                data.spaceadd = int.Parse(parse[19]);
                data.namepre = parse[20];
                data.ani_x = int.Parse(parse[21]);
                data.ani_y = int.Parse(parse[22]);
                data.wait = int.Parse(parse[23]);
                data.relation = parse[24];
                data.snd_start = parse[25];
                data.snd_intro = parse[26];
                data.snd_damage = parse[27];
                data.snd_action = parse[28];
                data.snd_jump1 = parse[29];
                data.snd_jump2 = parse[30];
                data.skill_name = parse[31];
                data.skill_icon = parse[32];
                data.temp = int.Parse(parse[33]);
            }
			
			AddTextRes(data);
        }
    }
	
	/// <summary>
	/// A repeated id keeps the first row and only logs the later one.
	/// </summary>
	private void AddTextRes(CharacterModel data) {
        if (dic.ContainsKey(data.id)) {
            Debug.LogError("read table error");
            return;
        }
        dic.Add(data.id, data);
    }

    public CharacterModel this[int id] {
        get {
            if (dic.ContainsKey(id)) {
                return dic[id];
            }
            return null;
        }
    }
}
