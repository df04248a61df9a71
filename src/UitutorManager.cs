/*
 * Loads the UI tutorial table at Awake from the text asset at Resources path Config/uitutor into a
 * dictionary keyed by id. The first three lines are skipped. Lines with fewer than eighteen fields
 * are skipped, which also covers blank lines. Each remaining line fills one UitutorModel. S holds
 * the latest instance and becomes null when any instance is destroyed. Get and the indexer return
 * null for missing ids, and a repeated id logs an error and keeps the first row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UitutorManager : MonoBehaviour {

	public static UitutorManager S;
	
	public Dictionary<int, UitutorModel> dic = new Dictionary<int, UitutorModel>();

	private int skip_line = 3;


	void Awake()
	{
		if (S != null){
			dic.Clear();
		}
		S = this;

		LoadByCSV();
	}

	void OnDestroy()
	{
		S = null;
	}


	private void Clear(){
		dic.Clear ();
	}

	public UitutorModel Get(int id){
		if (dic.ContainsKey(id)){
			return dic[id];
		}
		return null;
	}

	public void LoadByCSV(){
		TextAsset textasset = Resources.Load( "Config/" + "uitutor", typeof(TextAsset) ) as TextAsset;
		if (textasset == (TextAsset)null) {
			Debug.LogError("table Uitutor is null");
			return;
		}
		
		string[] lines = textasset.text.Split('\n'); 
		string str = string.Empty;
		
		int skipped = 0;
		foreach (string line in lines)
		{
			if (skipped++ < skip_line) {
				continue;
			}
			
			string[] tokens = line.Split(',');
			// Short lines are skipped without logging, so a malformed row simply disappears from
			// the table.
			if (tokens.Length < 18) {
				continue;
			}
			
			UitutorModel conf = new UitutorModel();
		for(int j = 0; j < tokens.Length; j++)
		{
							conf.id = int.Parse(tokens[0]);
							conf.x = int.Parse(tokens[1]);
							conf.y = int.Parse(tokens[2]);
							conf.direction = int.Parse(tokens[3]);
							conf.desc = (tokens[4]);
							conf.nofifyObj = (tokens[5]);
							conf.notifyFunc = (tokens[6]);
							conf.interrupt = int.Parse(tokens[7]);
							conf.x1 = int.Parse(tokens[8]);
							conf.y1 = int.Parse(tokens[9]);
							conf.x2 = int.Parse(tokens[10]);
							conf.y2 = int.Parse(tokens[11]);
							// The invariant culture makes "0.5" parse as 0.5 whatever the device
							// locale.
							conf.wait = float.Parse(tokens[12], System.Globalization.CultureInfo.InvariantCulture);
							conf.face = (tokens[13]);
							conf.chatX = int.Parse(tokens[14]);
							conf.chatY = int.Parse(tokens[15]);
							conf.align = int.Parse(tokens[16]);
							// A CRLF '\r' on this last column is accepted by int.Parse as trailing
							// white space.
							conf.skip = int.Parse(tokens[17]);
			
		}
			AddTextRes(conf);
		}
	}
	
	private void AddTextRes(UitutorModel data)
	{
		if (dic.ContainsKey (data.id)) {
			Debug.LogError("read table error");
		} else {
			dic.Add(data.id, data);
		}
	}
	
	public UitutorModel this[int id]
	{
		get{
			if (dic.ContainsKey(id)){
				return dic[id];
			}
			return null;
		}
	}

}
