/*
 * Holds one ranked player's data; the friend-rank parser fills it and the row and detail views
 * read it.
 */
using UnityEngine;
using System.Text;

public class PlayerRankInfo
{
	public int rankNum;
	public int recordScore = 0;
	/// <summary>
	/// All four arrays stay null until parsed, so views that index them depend on the parser having
	/// filled them.
	/// </summary>
	public int[] charsPortraitArray = null;
	public int[] charsLevelArray = null;
	public int[] lastCharsPortraitArray = null;
	public int[] lastCharsLevelArray = null;
	public int coin;
	public int distance;
	public int lastBestScore;
	public int lastCoin;
	public int lastDistance;
	public int worldGoldAmount;
	public int worldSilvAmount;
	public int worldBronAmount;
	public int friendGoldAmount;
	public int friendSilvAmount;
	public int friendBronAmount;
	public long time;

	public string nickName = string.Empty;
	public string information = string.Empty;
	public string lastInformation = string.Empty;
	public string playerPortraitUrl = string.Empty;
	public string playerCharacterUrl = string.Empty;
	public string userId = string.Empty;

	
	/// <summary>
	/// Logs a subset of the fields as key=value pairs joined by '&amp;', e.g. "userId =
	/// u1&amp;rankNum=4&amp;nickName=..."; the arrays and medal counts are left out.
	/// </summary>
	public override string ToString () 
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("userId = {0}", userId);
		sb.AppendFormat("&rankNum={0}", rankNum.ToString());
		sb.AppendFormat("&nickName={0}", nickName);
		sb.AppendFormat("&recordScore={0}", recordScore.ToString());
		sb.AppendFormat("&playerPortraitUrl={0}", playerPortraitUrl);
		sb.AppendFormat("&playerCharacterUrl={0}", playerCharacterUrl);
		sb.AppendFormat("&time={0}", time.ToString());
		return sb.ToString();
	}
}
