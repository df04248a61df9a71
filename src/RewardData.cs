using System;

/// <summary>
/// One reward of the server's reward list.
/// </summary>
public class RewardData
{
	public string rewardID;
	public string itemID;
	public int count;
	public bool received;
	public DateTime date;
	public int limit;
	public string title;
	public string description;
}
