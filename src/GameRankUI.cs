/*
 * Ranking screen shown after a run. GameRankUI posts the total score, coins, distance and team
 * info to the world-rank service, then either reveals the world card or returns to the main menu.
 * Refresh starts the request and a 2-second timer, and OnWorldRank parses the reply, saves an
 * improved rank and sets rankState. GameWorldRank animates the result card and can post the
 * request again. GameFriendRank's two buttons go back to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFriendRank : IgnoreTimeScale {
	[SerializeField]
	private UILabel rankUpLabel;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel rankDownLabel;

	[SerializeField]
	private UILabel nameLabel2;

	[SerializeField]
	private UILabel scoreLabel2;		

	[SerializeField]
	private GameObject weiboBtn;

	[SerializeField]
	private GameObject backBtn;

	void Start() {
		UIEventListener.Get(backBtn.gameObject).onClick += 
		delegate(GameObject go) {
			GameState.S.mainmuenuState = MainMenuState.BASE;
			GameApp.LoadScene_MainMenu();
		};

		UIEventListener.Get(weiboBtn.gameObject).onClick += 
		delegate(GameObject go) {
			GameState.S.mainmuenuState = MainMenuState.BASE;
			GameApp.LoadScene_MainMenu();
		};
	}

	public void Refresh() {
	}
}

public class GameRankUI : IgnoreTimeScale {
	public enum RankState {
		WORLD,
		FRIEND,
	}

	private RankState _rankState;
	public RankState rankState {
		get { return _rankState; }
		// Only the panel matching the new state stays active and the other is hidden.
		set {
			_rankState = value;

			worldObj.gameObject.SetActive(value == RankState.WORLD);
			friendObj.gameObject.SetActive(value == RankState.FRIEND);
		}
	}


	[SerializeField]
	private GameWorldRank worldObj;

	[SerializeField]
	private GameFriendRank friendObj;

	[SerializeField]
	private UISprite rotateSpr;

	/// <summary>
	/// startTime stays 0 until Refresh(WORLD) runs, so the Update timeout is armed only after a
	/// request. rcv becomes true once OnWorldRank has been called.
	/// </summary>
	private float startTime;
	private bool rcv;
	private void Update() {
		if (Time.time - startTime > 2f && startTime != 0f) {
			if (!rcv) QuitMainScene();
		}
	}
	private void HideAllObj() {
		worldObj.gameObject.SetActive(false);
		friendObj.gameObject.SetActive(false);
	}

	public void Refresh(RankState _state) {
		// Both panels stay hidden while the request is pending, and OnWorldRank shows the world
		// one only on success.
		HideAllObj();

		if (_state == RankState.WORLD) {
			startTime = Time.time;
            if (UserData.Instance.baseData.lastWorldRank == -1) {
                GameServer.Instance.UpdateWorldRank(GetTotalScore(), GetCoin(), RunningRecorder.S.GetDisplayDist(), GetInfomation(), OnWorldRank);
            } else {
                GameServer.Instance.UpdateWorldRank(GetTotalScore(), GetCoin(), RunningRecorder.S.GetDisplayDist(), GetInfomation(), OnWorldRank);
            }
		} else {
			// Only the world path posts a request. Any other state returns to the menu at once.
			Debug.LogError("friend quit");
            QuitMainScene();
		}
	}

	public void OnWorldRank(WWW www) {
		// The spinner stops on any reply, errors included, and rcv cancels the Update timeout.
		rotateSpr.enabled = false;
		rcv = true;
        Debug.Log("on world rank " + www.text);
        try {
			if (!string.IsNullOrEmpty(www.error)) {
				QuitMainScene();
				Debug.LogError("calratra====>WorldRank Error");
			} else {
                if(UserData.Instance.baseData.userId == null || UserData.Instance.baseData.userId.Contains("Mac")){
                    QuitMainScene();
                    return;
                }
                GlobalFunctions.Log("ww text: " + www.text);
                // The reply is a JSON object whose "r" key only gates the branch; newRank and
                // totalNumber are parsed as integers. A missing key, a non-numeric value or a
                // non-object reply throws and lands in the catch, which leaves the screen.
                Dictionary<string, object> dic = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
				if (dic.ContainsKey("r")) {
					int newRank = int.Parse(dic["newRank"].ToString());
					int allCnt = int.Parse(dic["totalNumber"].ToString());
					int lastRank = UserData.Instance.baseData.lastWorldRank;

                    LoginUtils.Instance.CurrentUserInfo.gameTotalUser = allCnt;

					// A lastWorldRank of -1 means no rank is stored yet, so the first result is
					// always saved and shown with an up-count of 0.
					if (lastRank == -1) {
						UserData.Instance.baseData.lastWorldRank = newRank;
						UserData.Instance.RefreshBase();
						UserData.Instance.baseData.AddActivePara(ActivePara.RECORD);
						rankState = RankState.WORLD;
						worldObj.Refresh(0, GetTotalScore(), newRank, allCnt);
					} else {
						// Lower numbers are better ranks. For example, lastRank 120 and newRank
						// 100 pass 20 as the up-count, while an equal or worse rank returns to the
						// menu without saving.
						if (newRank < lastRank) {
							rankState = RankState.WORLD;
							UserData.Instance.baseData.lastWorldRank = newRank;
							UserData.Instance.RefreshBase();
						UserData.Instance.baseData.AddActivePara(ActivePara.RECORD);
							worldObj.Refresh(lastRank - newRank, GetTotalScore(), newRank, allCnt);
						} else {
							QuitMainScene();
						}
					}
				} else {
					QuitMainScene();
				}
			}
		} catch (System.Exception ex) {
			Debug.Log("quit main scene  " + ex.StackTrace);
			QuitMainScene();
		}
	}

	public void OnFriendRank(WWW www) {
		rankState = RankState.FRIEND;
	}

	private int GetTotalScore() {
		return GameTools.GetTotalScore();
	}

	private int GetCoin() {
		return GameTools.GetTotalCoin();
	}

	private string GetInfomation() {
		return GameTools.GetTeamInfo();
	}

	private void QuitMainScene() {
		GameState.S.mainmuenuState = MainMenuState.READY_ENDLESS;
		GameApp.LoadScene_MainMenu();
	}
}

public class GameWorldRank : IgnoreTimeScale {
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel upCntLabel;

	[SerializeField]
	private GameObject card;

	[SerializeField]
	private GameObject weiboBtn;

	[SerializeField]
	private GameObject backBtn;

	[SerializeField]
	private UILabel descLabel;

	void Start() {
		UIEventListener.Get(backBtn.gameObject).onClick += 
		delegate(GameObject go) {
			// Back posts the world request again on the GAME_RANK panel instead of leaving the
			// screen.
			GameObject panel = PanelManager.S.Get(PanelID.GAME_RANK);
			GameRankUI rank = panel.GetComponent<GameRankUI>();
			rank.Refresh(GameRankUI.RankState.WORLD);
		};

		UIEventListener.Get(weiboBtn.gameObject).onClick += 
		delegate(GameObject go) {
			SdkUtils.Instance.WeixinWebPageShare(descLabel.text);
		};
	}

	public void Refresh(int upCnt, int score, int newRank, int allCnt) {
		upCntLabel.text = newRank.ToString();
		scoreLabel.text = score.ToString();
		// Share of players ranked below the player, truncated: allCnt 200 and newRank 50 give
		// 100*150/200 = 75, shown as 75%.
		int beat = (int)(100f * (allCnt - newRank) / allCnt);
		descLabel.text = "你打败了世界" + beat + "%的玩家";
		// The card restarts 150 units lower on every refresh and eases up to its rest position
		// over 0.4 seconds.
		card.transform.localPosition = new Vector3(0f, -150f, 0f);
		nameLabel.text = UserData.Instance.baseData.userName;
		UITweener tween = TweenPosition.Begin(card, 0.4f, Vector3.zero);
		tween.method = UITweener.Method.EaseOut;
	}
}
