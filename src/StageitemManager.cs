/*
 * Loads the stage item table at Awake from the text asset at Resources path Config/stageitem into
 * a dictionary keyed by item id. S holds the latest instance. Get and the indexer return null for
 * ids not in the table. If the asset is missing, an error is logged and the table stays empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageitemManager : MonoBehaviour {

	public static StageitemManager S;
	
	public Dictionary<int, StageitemModel> dic = new Dictionary<int, StageitemModel>();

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
		// S becomes null whenever any instance is destroyed.
		S = null;
	}


	private void Clear(){
		dic.Clear ();
	}

	public StageitemModel Get(int id){
		if (dic.ContainsKey(id)){
			return dic[id];
		}
		return null;
	}

	public void LoadByCSV(){
		TextAsset textasset = Resources.Load( "Config/" + "stageitem", typeof(TextAsset) ) as TextAsset;
		if (textasset == (TextAsset)null) {
			Debug.LogError("table Stageitem is null");
			return;
		}
		
		// A trailing '\r' on CRLF lines ends up in the last column, which int.Parse tolerates as
		// trailing white space.
		string[] lines = textasset.text.Split('\n'); 
		string str = string.Empty;
		
		int skipped = 0;
		foreach (string line in lines)
		{
			// The first skip_line lines, three by default, are headers.
			if (skipped++ < skip_line) {
				continue;
			}
			
			// Each data line needs six fields; a short line throws on indexing or int.Parse, and
			// blank lines are skipped.
			if (line.Trim().Length == 0) {
				continue;
			}
			string[] tokens = line.Split(',');
			
			StageitemModel conf = new StageitemModel();
		for(int j = 0; j < tokens.Length; j++)
		{
							conf.id = int.Parse(tokens[0]);
							conf.desc = (tokens[1]);
							conf.score = int.Parse(tokens[2]);
							conf.algin = int.Parse(tokens[3]);
							conf.snd = (tokens[4]);
							conf.tmp = int.Parse(tokens[5]);
			
		}
			AddTextRes(conf);
		}
	}
	
	private void AddTextRes(StageitemModel data)
	{
		// A repeated id logs an error and keeps the earlier row.
		if (dic.ContainsKey (data.id)) {
			Debug.LogError("read table error");
		} else {
			dic.Add(data.id, data);
		}
	}
	
	public StageitemModel this[int id]
	{
		get{
			if (dic.ContainsKey(id)){
				return dic[id];
			}
			return null;
		}
	}

}
