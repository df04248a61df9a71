/*
 * Shows one row of a rank list and opens the player detail popup when clicked. Set fills the
 * labels, sizes the rank number by its digit count, swaps the number for a medal in the top three,
 * and highlights the signed-in player's row. The ids "aaa" and "bbb" instead turn the row into an
 * unclickable text-only line. getMiniCharName maps the first character code to a small sprite
 * name.
 */
using UnityEngine;

public class PlayerRankItem : MonoBehaviour
{
	private bool initialized;
	
	private UILabel textNick;
	private UILabel textScore;
	private UILabel textRank;
	private UILabel textCharLevel;
	private UILabel textPetLevel;
	private HttpImageView imgPlayerPortait;
	private UISprite imgPlayerPortrait_default;
	private UISprite imgPlayerCharacter;
	private UISprite imgMedal;
	private UISprite imgBg;
	private UISprite imgBg2;
	/// <summary>
	/// Set does not assign this, so it must be set before a click, because OnClick calls
	/// info.ToString().
	/// </summary>
	public PlayerRankInfo info;
	
	private void InitObjs()
	{
		textNick = transform.FindChild("Name").GetComponent<UILabel>();
		textScore = transform.FindChild("Score").GetComponent<UILabel>();
		textRank = transform.FindChild("Rank").GetComponent<UILabel>();
		textCharLevel = transform.FindChild("char_level").GetComponent<UILabel>();
		imgPlayerPortait = transform.FindChild("Player_portrait").GetComponent<HttpImageView>();
		imgPlayerPortrait_default = transform.FindChild("Player_portrait_default").GetComponent<UISprite>();
		imgPlayerCharacter = transform.FindChild("Character_Portrait").GetComponent<UISprite>();
		imgMedal = transform.FindChild("Medal").GetComponent<UISprite>();
		imgBg = transform.FindChild("item_bg").GetComponent<UISprite>();
		imgBg2 = transform.FindChild("item_bg2").GetComponent<UISprite>();
		
		initialized = true;
	}
	
	void Update()
	{
		
	}
	
	void OnClick()
	{
		GlobalFunctions.Log("PlayerRankItem OnClick" + info.ToString());
		
		// The loaded panel gets the row's info through SendMessage, which reaches any component on
		// it with a Set method taking one argument.
		GameObject popupinfo = PanelManager.S.Load(PanelID.POPUP_PLAYER_INFO, 10, false);
		popupinfo.SendMessage("Set", info);
	}
	
	public void Set(PlayerRankInfo playerRankInfo)
	{
		if (!initialized)
		{
			InitObjs();
		}
		
		// These two ids skip all normal fields: "aaa" shows an ellipsis and "bbb" a wide message.
		// The row then hides score, rank, portrait and medal and disables its collider so it can't
		// be clicked.
		if (playerRankInfo.userId == "aaa" || playerRankInfo.userId == "bbb")
		{
			if (playerRankInfo.userId == "aaa")
			{
				textNick.text = "......";
			}
			
			if (playerRankInfo.userId == "bbb")
			{
				textNick.text = "您目前在世界排行榜还没有排名";
				textNick.lineWidth = 500;
			}
			
			textNick.transform.localScale = new Vector3(20,20,1);
			textScore.enabled = false;
			textRank.enabled = false;
			textCharLevel.enabled = false;
			imgPlayerPortait.enabled = false;
			imgPlayerPortrait_default.enabled = false;
			imgPlayerCharacter.enabled = false;
			imgMedal.enabled = false;
			imgBg.spriteName = "four_level_bg";
			imgBg2.spriteName = "four_level_bg2";
			transform.FindChild("Bg").GetComponent<UISprite>().enabled = false;
			transform.collider.enabled = false;
			
			return;
		}
		
		textNick.text = playerRankInfo.nickName;
		textScore.text = playerRankInfo.recordScore.ToString();
		textRank.text = playerRankInfo.rankNum.ToString();
		
		Vector3 rankLocDefault = textRank.transform.localPosition;
		// Longer numbers get a smaller label and a higher offset, e.g. rank 7 ("7") uses scale 40
		// at y -1 and rank 1234 uses scale 32 at y 1. Seven or more digits keep whatever scale and
		// position the label already has.
		switch(textRank.text.Length)
		{
			case 1:
			case 2:
				textRank.transform.localScale = 40 * Vector3.one;
				textRank.transform.localPosition = new Vector3(rankLocDefault.x, -1, rankLocDefault.z);
				break;
			case 3:
				textRank.transform.localScale = 36 * Vector3.one;
				textRank.transform.localPosition = new Vector3(rankLocDefault.x, 1, rankLocDefault.z);
				break;
			case 4:
				textRank.transform.localScale = 32 * Vector3.one;
				textRank.transform.localPosition = new Vector3(rankLocDefault.x, 1, rankLocDefault.z);
				break;
			case 5:
				textRank.transform.localScale = 30 * Vector3.one;
				textRank.transform.localPosition = new Vector3(rankLocDefault.x, 6, rankLocDefault.z);
				break;
			case 6: 
				textRank.transform.localScale = 30 * Vector3.one;
				textRank.transform.localPosition = new Vector3(rankLocDefault.x, 8, rankLocDefault.z);
				break;
		}

		// Ranks of 3 or lower show a medal instead of the number.
		if(playerRankInfo.rankNum <=3)
		{
			textRank.enabled = false;
		}
	
		// Shows the level of the first character slot only; charsLevelArray must be non-null and
		// non-empty.
		textCharLevel.text = "LV." + playerRankInfo.charsLevelArray[0].ToString();
		
		if (playerRankInfo.playerPortraitUrl != null && playerRankInfo.playerPortraitUrl.Length > 0)
		{
			imgPlayerPortrait_default.enabled = false;
		
			if (playerRankInfo != null &&
			    playerRankInfo.playerPortraitUrl != null)
			   
			{
			imgPlayerPortait.url = playerRankInfo.playerPortraitUrl;
			}
			else
			{
			imgPlayerPortait.url = null;
			}
		}
		else
		{
			imgPlayerPortait.enabled = false;
			imgPlayerPortrait_default.spriteName = "portait_default";
			
		}
		
		GlobalFunctions.Log("rank====>" + playerRankInfo.userId + "\n" + 
			getMiniCharName(playerRankInfo.charsPortraitArray[0]));
		
		// MakePixelPerfect resizes the sprite to its native size after the sprite name changes.
		if (imgPlayerCharacter != null)
		{
			imgPlayerCharacter.spriteName = getMiniCharName(playerRankInfo.charsPortraitArray[0]);
			imgPlayerCharacter.MakePixelPerfect();
		}

		// Every rank gets the same background here; only ranks 1 to 3 get a medal sprite.
		switch(playerRankInfo.rankNum)
		{
		case 1:
			imgMedal.spriteName = "gold_medal";
			imgBg.spriteName = "four_level_bg";
			imgBg2.spriteName = "four_level_bg2";
			break;
		case 2:
			imgMedal.spriteName = "silver_medal";
			imgBg.spriteName = "four_level_bg";
			imgBg2.spriteName = "four_level_bg2";
			break;
		case 3:
			imgMedal.spriteName = "bron_medal";
			imgBg.spriteName = "four_level_bg";
			imgBg2.spriteName = "four_level_bg2";
			break;
		default:
			imgBg.spriteName = "four_level_bg";
			imgBg2.spriteName = "four_level_bg2";
			break;
		}
		
		// Must come after the switch, or the switch would overwrite the signed-in player's
		// highlight background.
		if(playerRankInfo.userId == UserData.Instance.baseData.userId)
		{
			imgBg.spriteName = "second_level_bg";
			imgBg2.spriteName = "second_level_bg2";
		}
		
		// The medal is set in both directions, so calling Set again on the same row corrects its
		// visibility.
		if(playerRankInfo.rankNum > 3)
		{
			imgMedal.enabled = false;
		}
		else
		{
			imgMedal.enabled = true;
		}
	}
	
	/// <summary>
	/// Unknown codes, including 0 for an empty slot, fall back to "mini_shin", e.g. 106 gives
	/// "mini_astronaut" and 999 gives "mini_shin".
	/// </summary>
	public string getMiniCharName(int charCode)
	{
		string miniCharName = string.Empty;
		switch (charCode)
		{
		case 100:
			miniCharName = "mini_shin";
			break;
		case 200:
			miniCharName = "mini_kazama";
			break;
		case 300:
			miniCharName = "mini_nene";
			break;
		case 106:
			miniCharName = "mini_astronaut";
			break;
		case 500:
			miniCharName = "mini_bochan";
			break;
		case 600:
			miniCharName = "mini_masao";
			break;
		case 400:
			miniCharName = "mini_hamawari";
			break;
		default:
			miniCharName = "mini_shin";
			break;
		}
		return miniCharName;
	}
}
