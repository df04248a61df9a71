/*
 * Shows one row of a friend ranking and runs a cooldown on its send-power button. Set fills
 * labels, portrait, character sprite, medal and backgrounds from a PlayerRankInfo, or switches to
 * a bare text row for the ids "aaa" and "bbb". Set must run before Start, because Start reads info
 * and the timer widgets. Pressing the button starts a 30-second cooldown, which Update counts down
 * once per real second through UpdatePowerTimer. The remaining seconds are saved in OnDestroy
 * under "left_time_" plus the user id, and CheckLeftTime reads them back in Start.
 */
using UnityEngine;

public class PlayerFriendRankItem : MonoBehaviour {
	[SerializeField] GameObject sendPowerBtn;
	bool initialized;
	UILabel textNick;
	UILabel textScore;
	UILabel textRank;
	UILabel textCharLevel;
	UILabel textPetLevel;
	UILabel textTimer;
	HttpImageView imgPlayerPortait;
	UISprite imgPlayerPortrait_default;
	UISprite imgPlayerCharacter;	
	UISprite imgMedal;
	UISprite imgBg;
	UISprite imgBg2;
	UISprite imgTimerBg;

	public PlayerRankInfo info;

	/// <summary>
	/// Seconds of cooldown left; zero or below means the button is usable.
	/// </summary>
	int leftTime = 0;
	
	void Start()
	{
		UIEventListener.Get(sendPowerBtn.gameObject).onClick += (GameObject go) => {
			GlobalFunctions.Log("dev====>send power to "+info.userId);
			// Pressing the button on the signed-in user's own row only shows a popup, and no
			// cooldown starts.
			if(info.userId == LoginUtils.Instance.CurrentUserInfo.userId)
			{
				MessagePopup.PopupMessage("亲，不能给自己赠送饼干哦!",false,null,null,CertainType.NORMAL,-490);			
				return;
			}

			leftTime = 30;

			SendFriendPower();
			SetOnTimerStatus();
		};
		
		CheckLeftTime();
	}
	
	private void SetOnTimerStatus()
	{
		UIImageButton btn = sendPowerBtn.GetComponent<UIImageButton>();
		btn.isEnabled = false;
		textTimer.enabled = true;
		imgTimerBg.enabled = true;
	}
	
	//Save send power time left.
	void OnDestroy()
	{
		if(info == null)
		{
			return;
		}
		
		string timerKey = "left_time_" + info.userId;
		
		if(leftTime > 0)
		{
			PlayerPrefsManager.Save(timerKey,leftTime.ToString());
		}
		else
		{
			PlayerPrefsManager.Delete(timerKey);
		}	
	}
	
	//Check send pwer timer from player pref.
	void CheckLeftTime()
	{
		if(info == null)
		{
			return;
		}
		
		string timerKey = "left_time_" + info.userId;
		
		// The saved count is restored unchanged, with nothing subtracted for the time the row did
		// not exist. A restored value above zero disables the button again.
		if(PlayerPrefsManager.Get(timerKey) != null)
		{
			leftTime = int.Parse(PlayerPrefsManager.Get(timerKey));
			if(leftTime>0)
			{
				SetOnTimerStatus();
			}
		}			
	}
	
	public void UpdatePowerTimer()
	{
		leftTime--;
		// This runs every second even with no cooldown. leftTime therefore keeps falling below
		// zero, the enabled state is reapplied on each tick, and OnDestroy later deletes the key.
		if(leftTime <= 0)
		{
			if(sendPowerBtn.gameObject != null)
			{
				UIImageButton btn = sendPowerBtn.GetComponent<UIImageButton>();			
				if(btn != null)
				{
					btn.isEnabled = true;	
				}
				
				if(textTimer != null)
				{
					textTimer.enabled = false;
				}
				
				if(imgTimerBg != null)
				{
					imgTimerBg.enabled = false;
				}
			}
		}
		else
		{
			textTimer.text = ParseTime();
		}
	}
	
	public void SendFriendPower()
	{
	}

	string ParseTime()
	{		
		
		// Splits leftTime into hours, minutes and seconds. For 3725: sec1 = 5 and left_sec = 3720;
		// 3720/60 = 62 is not below 60, so min1 = 2 and hh1 = 1, giving "01:02:05". A fresh
		// cooldown shows "00:00:30". The hour part always gets exactly one leading zero.
		int sec1 = leftTime%60;
		string ss = sec1<10?"0"+sec1 :""+sec1;
		
		int left_sec = leftTime - sec1;
		int min1;
		int hh1;
		
		if(left_sec/60 - 60 < 0)
		{
			min1 = left_sec/60;
			hh1 = 0;
		}
		else
		{
			min1 = (left_sec/60)%60;
			hh1 = left_sec/(60*60);
		}
		
		string mm = min1<10?"0"+min1:""+min1;
		string hh = "0"+ hh1;
		
		return string.Format("{0}:{1}:{2}",hh,mm,ss);
	}	
	
	void InitObjs()
	{
		textNick = transform.FindChild("Name").GetComponent<UILabel>();
		textScore = transform.FindChild("Score").GetComponent<UILabel>();
		textRank =transform.FindChild("Rank").GetComponent<UILabel>();
		textCharLevel = transform.FindChild("char_level").GetComponent<UILabel>();
		textTimer = transform.FindChild("TimerLabel").GetComponent<UILabel>();
		textTimer.enabled = false;
		
		imgPlayerPortait = transform.FindChild("Player_portrait").GetComponentInChildren<HttpImageView>();
		imgPlayerPortrait_default = transform.FindChild("Player_portrait_default").GetComponentInChildren<UISprite>();
		imgPlayerCharacter = transform.FindChild("Character_Portrait").GetComponentInChildren<UISprite>();
		imgMedal = transform.FindChild("Medal").GetComponent<UISprite>();
		imgBg = transform.FindChild("item_bg").GetComponent<UISprite>();
		imgBg2 = transform.FindChild("item_bg2").GetComponent<UISprite>();
		imgTimerBg = transform.FindChild("TimerBg").GetComponent<UISprite>();
		imgTimerBg.enabled = false;
		
		initialized = true;
	}
	
	private float tick = 0f;
	void Update()
	{
		// Unscaled time keeps the countdown running while timeScale is zero. Subtracting 1 instead
		// of resetting to zero carries the remainder over, so ticks stay one second apart on
		// average.
		tick += Time.unscaledDeltaTime;
		if(tick >= 1f)
		{
			tick -= 1f;
			UpdatePowerTimer();
		}
	}

	void OnClick()
	{
		GlobalFunctions.Log("PlayerRankItem OnClick"+info.ToString());
		
		// The popup needs a Set receiver; with RequireReceiver, Unity logs an error if no
		// component takes the message.
		GameObject playerInfoPop = PanelManager.S.Load(PanelID.POPUP_PLAYER_INFO,10,false);
		
		playerInfoPop.SendMessage("Set",info,SendMessageOptions.RequireReceiver);
	}	
	
	public void Set(PlayerRankInfo playerRankInfo)
	{
		if(!initialized)
		{
			InitObjs();
		}

		// The ids "aaa" and "bbb" mark placeholder rows. Everything but the nickname is hidden,
		// the collider is turned off so OnClick cannot fire, and the method returns before the
		// normal fill.
		if(playerRankInfo.userId == "aaa" || playerRankInfo.userId == "bbb")
		{
			if(playerRankInfo.userId == "aaa")
			{
				textNick.text = "......";
			}
			
			if(playerRankInfo.userId == "bbb")
			{
				textNick.text = "您目前在世界排行榜还没有排名";
				textNick.lineWidth = 500;
			}

			textNick.transform.localScale = new Vector3(20f,20f,1f);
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
			UIImageButton btn = transform.FindChild("AddPowerBtn").GetComponent<UIImageButton>();
			btn.transform.FindChild("Background").GetComponent<UISprite>().enabled = false;
			btn.enabled = false;
			transform.collider.enabled = false;
			return;
		}
		
		textNick.text = playerRankInfo.nickName;
		textScore.text = playerRankInfo.recordScore.ToString();
		textRank.text = playerRankInfo.rankNum.ToString();

		Vector3 position = textRank.transform.localPosition;
		
		// Scale and height of the rank label depend on its digit count: 1 or 2 digits get 40, 3
		// get 36, 4 get 32, and 5 or 6 get 30. Rank 1234 therefore gets scale 32 at y = 1. Longer
		// ranks keep their current transform.
		switch(textRank.text.Length)
		{
		case 1:
			textRank.transform.localScale = 40f * Vector3.one;
			textRank.transform.localPosition = new Vector3(position.x,-1f,position.z);
			break;
		case 2:
			textRank.transform.localScale = 40f * Vector3.one;
			textRank.transform.localPosition = new Vector3(position.x,-1f,position.z);
			break;
		case 3:
			textRank.transform.localScale = 36f * Vector3.one;
			textRank.transform.localPosition = new Vector3(position.x,1f,position.z);
			break;
		case 4:
			textRank.transform.localScale = 32f * Vector3.one;
			textRank.transform.localPosition = new Vector3(position.x,1f,position.z);
			break;
		case 5:
			textRank.transform.localScale = 30f * Vector3.one;
			textRank.transform.localPosition = new Vector3(position.x,6f,position.z);
			break;
		case 6:
			textRank.transform.localScale = 30f * Vector3.one;
			textRank.transform.localPosition = new Vector3(position.x,6f,position.z);
			break;
		}
		
		// charsLevelArray and charsPortraitArray each need at least one element.
		textCharLevel.text = "LV."+playerRankInfo.charsLevelArray[0];

		if(playerRankInfo.playerPortraitUrl == null || playerRankInfo.playerPortraitUrl.Length==0)
		{
			imgPlayerPortait.enabled = false;
			imgPlayerPortrait_default.spriteName = "portait_default";
		}
		else
		{
			imgPlayerPortait.url = playerRankInfo.playerPortraitUrl;
			imgPlayerPortrait_default.enabled = false;
		}
		
		imgPlayerCharacter.spriteName = getMiniCharName(playerRankInfo.charsPortraitArray[0]);
		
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
		
		// The signed-in user's own row overrides the rank-based backgrounds set just above.
		if(playerRankInfo.userId == UserData.Instance.baseData.userId)
		{
			imgBg.spriteName = "second_level_bg";
			imgBg2.spriteName = "second_level_bg2";
		}
		
		// The medal is shown for any rankNum below 4, including values for which the switch above
		// sets no medal sprite.
		imgMedal.enabled = playerRankInfo.rankNum<4;	
	}
	
	public string getMiniCharName(int charCode)
	{
		string  miniCharName = string.Empty ;
		
		// Any code not listed falls back to the same sprite as code 100.
		switch (charCode)
		{
		case 100:
			miniCharName = "mini_shinchan";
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
		default:
			miniCharName = "mini_shinchan";
			break;
		}
		return miniCharName;
	}
}
