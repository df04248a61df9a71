/*
 * Loads the stage table at Awake from the text asset at Resources path Config/stage into a
 * dictionary keyed by stage id. S points to the most recently woken instance. Get and the indexer
 * both return null for an id that is not in the table. If the asset is missing, an error is logged
 * and the table stays empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageManager : MonoBehaviour {

	public static StageManager S;
	
	public Dictionary<int, StageModel> dic = new Dictionary<int, StageModel>();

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
		// S is cleared only if it still points here, so destroying an older instance leaves a
		// newer one reachable.
		if (S == this) {
			S = null;
		}
	}


	private void Clear(){
		dic.Clear ();
	}

	public StageModel Get(int id){
		if (dic.ContainsKey(id)){
			return dic[id];
		}
		return null;
	}

	public void LoadByCSV(){
		TextAsset textasset = Resources.Load( "Config/" + "stage", typeof(TextAsset) ) as TextAsset;
		if (textasset == (TextAsset)null) {
			Debug.LogError("table Stage is null");
			return;
		}
		
		// With CRLF files each line keeps a trailing '\r'. int.Parse accepts it as trailing white
		// space in the last column.
		string[] lines = textasset.text.Split('\n'); 
		string str = string.Empty;
		
		int skipped = 0;
		foreach (string line in lines)
		{
			if (skipped++ < skip_line) {
				continue;
			}
			
			// Every data line needs at least eight comma-separated fields, or the index throws; blank
			// lines are skipped.
			if (line.Trim().Length == 0) {
				continue;
			}
			string[] tokens = line.Split(',');
			
			// Fields after the eighth are ignored.
			StageModel conf = new StageModel();
		for(int j = 0; j < tokens.Length; j++)
		{
							conf.id = int.Parse(tokens[0]);
							conf.desc = (tokens[1]);
							conf.map = int.Parse(tokens[2]);
							conf.character = int.Parse(tokens[3]);
							conf.starCnt = int.Parse(tokens[4]);
							conf.cage = (tokens[5]);
							conf.giveChr = int.Parse(tokens[6]);
							conf.tmp = int.Parse(tokens[7]);
			
		}
			AddTextRes(conf);
		}
	}
	
	private void AddTextRes(StageModel data)
	{
		// For a repeated id an error is logged and the first row is kept.
		if (dic.ContainsKey (data.id)) {
			Debug.LogError("read table error");
		} else {
			dic.Add(data.id, data);
		}
	}
	
	public StageModel this[int id]
	{
		get{
			if (dic.ContainsKey(id)){
				return dic[id];
			}
			return null;
		}
	}

}
