/*
 * Per-day counters of collected items, jumps, double jumps, attacks, score, score items and coins,
 * filled from a parsed JSON dictionary by Load.
 */
using UnityEngine;

/// <summary>
/// 一日で入手したアイテムの個数
/// </summary>
public struct DayRecord {
	public int getItems;
	public int jump;
	public int doubleJump;
	public int attack;
	public int score;
	public int getScoreItems;
	public int coins;
	
	/// <summary>
	/// Missing keys read as 0. Being a struct, Load changes only the instance it is called on, so
	/// calling it on a copy returned by a property or a List indexer leaves the stored record
	/// unchanged.
	/// </summary>
	public void Load( System.Collections.Generic.Dictionary<string, object> recordDic ) {
		this.getItems = JsonUtil.ReadInt( recordDic, "getItems", 0 );
		this.jump = JsonUtil.ReadInt( recordDic, "jump", 0 );
		this.doubleJump = JsonUtil.ReadInt( recordDic, "doubleJump", 0 );
		this.attack = JsonUtil.ReadInt( recordDic, "attack", 0 );
		this.score = JsonUtil.ReadInt( recordDic, "score", 0 );
		this.getScoreItems = JsonUtil.ReadInt( recordDic, "getScoreItems", 0 );
		this.coins = JsonUtil.ReadInt( recordDic, "coins", 0 );
	}
}
