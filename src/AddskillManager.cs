/*
 * Loads the addskill table from a CSV text asset into a dictionary keyed by id when the component
 * wakes, and serves rows through the static S by Get or the indexer. The first three lines are
 * skipped and blank lines ignored; each other line is split on commas and mapped by position into
 * an AddskillModel. A repeated id is logged and the later row dropped. S is set back to null when
 * the component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class AddskillManager : MonoBehaviour {

	public static AddskillManager S;

	/// <summary>
	/// Leading lines of the CSV passed over before rows are parsed; with 3, data starts on the
	/// fourth line.
	/// </summary>
	private int skip_line = 3;

    public Dictionary<int, AddskillModel> dic = new Dictionary<int, AddskillModel>();

	void Awake() {
		if(S != null)
		{
			dic.Clear();
		}
		
		S = this;
		
		// CSVファイル読み込み
		LoadByCSV();
	}

    void OnDestroy()
    {
        S = null;
    }

	void Clear(){
		
		dic.Clear();
	}
	
	/// <summary>
	/// Returns null for an id not in the table instead of throwing.
	/// </summary>
	public AddskillModel Get(int id){
		if(dic.ContainsKey(id)){
			return dic[id];
		}
		return null;
	}
	

	public void LoadByCSV() {

    	// CSVファイルを読み込んでください。
        TextAsset getCSVFile = Resources.Load("Config/addskill") as TextAsset;
        
        if (getCSVFile == null)
        {
            Debug.LogError("table Addskill is null");
            return;
        }
        
        // 読み込んだCSVデータを「System.String」へ変換後に「 \n 」で改行して「Lines」に保存する
        string[] lines = getCSVFile.text.Split('\n');        

        int i = 0;
        foreach( string line in lines )
		{        	
            // The counter advances on every line, blank or not, so the skipped block is the first
            // skip_line physical lines.
            if( i++ < skip_line)
                continue;
            if (string.IsNullOrEmpty(line.Trim()))
                continue;
			// CSVファイルの「 , 」で区切られてた文字列を一つずつ「result」へ保存する
            string[] values = line.Split(',');

        	// CSVファイルデータを保存するための変数
            AddskillModel data = new AddskillModel();
            
            for (int column = 0; column < values.Length; column++)
            {
                // Sixteen columns are needed: 0 id, 1 to 10 the named integers, 11 changelevel, 12
                // star, 13 price kept as text, 14 nextLv and 15 tmp; a shorter row or a
                // non-numeric integer field throws and ends the load.
                data.id = int.Parse(values[0]); // ID
                data.shin = int.Parse(values[1]);
                data.astronaut = int.Parse(values[2]);
                data.shin_musasabi = int.Parse(values[3]);
                data.shin_usagi = int.Parse(values[4]);
                data.shin_pen = int.Parse(values[5]);
                data.nene = int.Parse(values[6]);
                data.bochan = int.Parse(values[7]);
                data.kazama = int.Parse(values[8]);
                data.himawaro = int.Parse(values[9]);
                data.masao = int.Parse(values[10]);
                data.changelevel = int.Parse(values[11]);
                data.star = int.Parse(values[12]);
                data.price = values[13];
                data.nextLv = int.Parse(values[14]);
                data.tmp = int.Parse(values[15]);
            }

            AddTextRes(data);
        }
    }

	
    void AddTextRes(AddskillModel data)
    {
        if (dic.ContainsKey(data.id))
    	{
    		Debug.LogError("read table error");
        	return ;
    	}
    	
        dic.Add(data.id, data);
    }
	
	public AddskillModel this[int id]
    {
    	get{
    		if(dic.ContainsKey(id))
    		{
    			return dic[id];
    		}
    		return null;
    	}
    }
}
