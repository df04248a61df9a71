/*
 * Fills a player detail panel from one PlayerRankInfo. The child widgets are found by path in
 * Start, or earlier by Set if Set is called before Start runs. Set then writes the last-game stats
 * and medal counts, picks the remote portrait or the default sprite, and shows up to three
 * characters.
 */
using UnityEngine;

public class PlayerInfoView : MonoBehaviour
{
	/// <summary>
	/// Lets Set build the widget references itself when it runs before Start.
	/// </summary>
	private bool initialized;
	
	private UILabel textNick;
	private UILabel textLastScore;
	private UILabel textLastDis;
	private UILabel textLastCoin;
	private UILabel textWorldGoldAmt;
	private UILabel textWorldSilvAmt;
	private UILabel textWorldBronAmt;
	private UILabel textFriendGoldAmt;
	private UILabel textFriendSilvAmt;
	private UILabel textFriendBronAmt;
	private HttpImageView imgPortrait;
	private UISprite imgPortraitDefault;
	private Body imgChar1;
	private Body imgChar2;
	private Body imgChar3;
	
	void Start()
	{
		InitObjs();
	}
	
	private void InitObjs()
	{
		// Paths are relative to this object; a renamed child makes FindChild return null and the
		// following GetComponent call throws.
		textNick = transform.FindChild("Player_Name").GetComponent<UILabel>();
		textLastScore = transform.FindChild("Player_Score").GetComponent<UILabel>();
		textLastDis = transform.FindChild("Player_Distance").GetComponent<UILabel>();
		textLastCoin = transform.FindChild("Player_Coin").GetComponent<UILabel>();
		textWorldGoldAmt = transform.FindChild("Node_world/gold_amount").GetComponent<UILabel>();
		textWorldSilvAmt = transform.FindChild("Node_world/silv_amount").GetComponent<UILabel>();
		textWorldBronAmt = transform.FindChild("Node_world/bron_amount").GetComponent<UILabel>();
		textFriendGoldAmt = transform.FindChild("Node_friend/gold_amount").GetComponent<UILabel>();
		textFriendSilvAmt = transform.FindChild("Node_friend/silv_amount").GetComponent<UILabel>();
		textFriendBronAmt = transform.FindChild("Node_friend/bron_amount").GetComponent<UILabel>();
		imgPortrait = transform.FindChild("Player_Portrait").GetComponent<HttpImageView>();
		imgPortraitDefault = transform.FindChild("Player_Portrait_default").GetComponent<UISprite>();
		imgChar1 = transform.FindChild("Node_character/Char1/Body").GetComponent<Body>();
		imgChar2 = transform.FindChild("Node_character/Char2/Body").GetComponent<Body>();
		imgChar3 = transform.FindChild("Node_character/Char3/Body").GetComponent<Body>();

		initialized = true;
	}
	
	public void Set(PlayerRankInfo playerRankInfo)
	{
		if(!initialized)
		{
			InitObjs();
		}
		
		textNick.text = playerRankInfo.nickName;
		textLastScore.text = playerRankInfo.lastBestScore.ToString();
		textLastDis.text = playerRankInfo.lastDistance.ToString();
		textLastCoin.text = playerRankInfo.lastCoin.ToString();
		textWorldGoldAmt.text = playerRankInfo.worldGoldAmount.ToString();
		textWorldSilvAmt.text = playerRankInfo.worldSilvAmount.ToString();
		textWorldBronAmt.text = playerRankInfo.worldBronAmount.ToString();
		textFriendGoldAmt.text = playerRankInfo.friendGoldAmount.ToString();
		textFriendSilvAmt.text = playerRankInfo.friendSilvAmount.ToString();
		textFriendBronAmt.text = playerRankInfo.friendBronAmount.ToString();
		
		// A non-empty URL loads the remote portrait and hides the default sprite; a null or empty
		// URL names the default sprite and disables the remote view.
		if (playerRankInfo.playerPortraitUrl != null && playerRankInfo.playerPortraitUrl.Length > 0)
		{
			imgPortrait.url = playerRankInfo.playerPortraitUrl;
			imgPortraitDefault.enabled = false;
		}
		else
		{
			imgPortraitDefault.spriteName = "portait_default";
			imgPortrait.enabled = false;
		}
		
		// Code 0 marks an empty slot and maps to NONE; any other code is cast straight to
		// PlayerCharacter. charsPortraitArray must be non-null and at most three long, e.g. [100,
		// 0, 0] refreshes the first slot with code 100 and shows cards 1 and 2 in the other two.
		PlayerCharacter[] charsPortraitInfo = new PlayerCharacter[3];
		for (int i = 0; i < playerRankInfo.charsPortraitArray.Length; i++)
		{
			GlobalFunctions.Log("rank====>chars:  " + playerRankInfo.charsPortraitArray[i].ToString());
			int charsCode = playerRankInfo.charsPortraitArray[i];
			if (charsCode != 0)
			{
				charsPortraitInfo[i] = (PlayerCharacter)charsCode;
			}
			else
			{
				charsPortraitInfo[i] = PlayerCharacter.NONE;
			}
		}
		// The first slot is always refreshed, even with NONE; only the second and third slots fall
		// back to a card.
		imgChar1.Refresh(charsPortraitInfo[0]);
		if (charsPortraitInfo[1] == PlayerCharacter.NONE)
		{
			imgChar2.SetCard(1);
		}
		else
		{
			imgChar2.Refresh(charsPortraitInfo[1]);
		}
		
		if (charsPortraitInfo[2] == PlayerCharacter.NONE)
		{
			imgChar3.SetCard(2);
		}
		else
		{
			imgChar3.Refresh(charsPortraitInfo[2]);
		}
		
	}
}
