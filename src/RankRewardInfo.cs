/*
 * Holds one world rank reward entry parsed from the reward reply.
 */
using UnityEngine;

public class RankRewardInfo {

	public string userId = string.Empty;
	public int userScore;
	public int userRank;
	public string rewardItemCode = string.Empty;
	public int rewardAmount;

}
