/*
 * Loads the addcharacter table from a CSV text asset into a dictionary keyed by id, one
 * AddcharacterModel per row, when the component wakes, and exposes it through the static S for
 * lookups by Get or the indexer. Rows after the first three lines are split on commas and mapped
 * to fields by fixed column position. A row whose id is already present is logged and dropped, so
 * the first row for an id wins. S is set back to null when the component is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;



public class AddcharacterManager : MonoBehaviour {

	public static AddcharacterManager S;

	/// <summary>
	/// Leading lines of the CSV passed over before rows are parsed; with 3, data starts on the
	/// fourth line.
	/// </summary>
	private int skip_line = 3;

    public Dictionary<int, AddcharacterModel> dic = new Dictionary<int, AddcharacterModel>();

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
	/// Returns null rather than throwing for an id not in the table; the indexer at the end behaves
	/// the same way.
	/// </summary>
	public AddcharacterModel Get(int id){
		if(dic.ContainsKey(id)){
			return dic[id];
		}
		return null;
	}
	

	public void LoadByCSV() {

    	// CSVファイルを読み込んでください。
        TextAsset getCSVFile = Resources.Load("Config/addcharacter") as TextAsset;
        
        if (getCSVFile == null)
        {
            Debug.LogError("table Addcharacter is null");
            return;
        }
        
        // 読み込んだCSVデータを「System.String」へ変換後に「 \n 」で改行して「Lines」に保存する
        string[] lines = getCSVFile.text.Split('\n');        

        int i = 0;
        foreach( string line in lines )
		{        	
            // i counts every line, blank ones included, so the skipped block is always the first
            // skip_line physical lines of the file.
            if( i++ < skip_line)
                continue;
            // Lines holding only whitespace, such as the empty string after a final newline,
            // produce no row.
            if (string.IsNullOrEmpty(line.Trim()))
                continue;
			// CSVファイルの「 , 」で区切られてた文字列を一つずつ「result」へ保存する
            string[] values = line.Split(',');

        	// CSVファイルデータを保存するための変数
            AddcharacterModel data = new AddcharacterModel();
            
            for (int column = 0; column < values.Length; column++)
            {
                // Columns are read by position 0 to 8 as id, score, coin, superman, robot, mallet,
                // magnet, cdtime, consume; a row with fewer than nine fields throws out of
                // LoadByCSV, and rows added before it stay loaded.
                data.id = int.Parse(values[0]); // ID
                data.score = int.Parse(values[1]);
                data.coin = int.Parse(values[2]); 
                // InvariantCulture makes '.' the decimal separator whatever the device locale, so
                // "1.5" parses as 1.5 everywhere.
                data.superman = float.Parse(values[3], CultureInfo.InvariantCulture);
                data.robot = float.Parse(values[4], CultureInfo.InvariantCulture);
                data.mallet = float.Parse(values[5], CultureInfo.InvariantCulture);
                data.magnet = float.Parse(values[6], CultureInfo.InvariantCulture);
                data.cdtime = float.Parse(values[7], CultureInfo.InvariantCulture);
                // Lines are split on '\n' only, so with CRLF line ends this last field keeps a
                // trailing '\r'; int.Parse accepts that as trailing white space, but this string
                // field keeps it.
                data.consume = values[8];
            }

            AddTextRes(data);
        }
    }

	
    void AddTextRes(AddcharacterModel data)
    {
        if (dic.ContainsKey(data.id))
    	{
    		Debug.LogError("read table error");
        	return ;
    	}
    	
        dic.Add(data.id, data);
    }
	
	public AddcharacterModel this[int id]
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
