/*
 * Holds one level's record: its id, three star values and high score. ReadLevelData fills it from
 * an underscore-separated string, GetStarCnt sums the stars, and isDiff looks up the level's type2
 * in LevelManager.S to mark difficult levels.
 */
using System;

// csvのエリア情報を格納する
public class LevelData
{
	// ステージのID
	public int levelid;
	public int star1;
	public int star2;
	public int star3;
	public int highscore;
	
	public LevelData() { }
	
	public LevelData(int _id, int _star1, int _star2, int _star3, int _hs)
	{
		levelid = _id;
		star1 = _star1;
		star2 = _star2;
		star3 = _star3;
		highscore = _hs;
		
	}

	// 難しいレベルかどうか
	public int isDiff {
		get {
			// levelid must be in LevelManager's table, since the dictionary indexer throws on a
			// missing key; any nonzero type2 maps to 1.
			return LevelManager.S.dic[levelid].type2 == 0 ? 0 : 1;
		}
	}
	
	// 取得した勲章の合計を返す
	public int GetStarCnt(){
		return star1+star2+star3;
	}
	
	// レベルデータを読み込む
	public bool ReadLevelData( string level ){
		// Expects id_star1_star2_star3_highscore; for example "12_1_0_1_3400" gives level 12,
		// stars 1, 0 and 1 and high score 3400. Each bad number is logged and makes the result
		// false while later parts are still parsed, and fewer than five parts throws.
		string[] infos = level.Split('_');
		bool ret = true;
		
		if( !int.TryParse( infos[0], out levelid ) ){
			UnityEngine.Debug.LogError("parse level info error "+level );
			ret = false;
		}
		if( !int.TryParse( infos[1], out star1 ) ){
			UnityEngine.Debug.LogError("parse level info error "+level );
			ret = false;
		}
		if( !int.TryParse( infos[2], out star2 ) ){
			UnityEngine.Debug.LogError("parse level info error "+level );
			ret = false;
		}
		if( !int.TryParse( infos[3], out star3 ) ){
			UnityEngine.Debug.LogError("parse level info error "+level );
			ret = false;
		}
		if( !int.TryParse( infos[4], out highscore ) ){
			UnityEngine.Debug.LogError("parse level info error "+level );
			ret = false;
		}
		
		return ret;
	}
}
