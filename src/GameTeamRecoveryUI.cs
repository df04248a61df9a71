/*
 * Revive offer with a 5-second slider for paying diamonds. The price is 10 times rvyCnt, which
 * grows after each paid revive: 10, then 20, then 30. OnRecovery freezes time and scrolling before
 * PayDiamond, and OnPayCall resumes them whatever the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTeamRecoveryUI : MonoBehaviour {
	private const int price = 10;

	[SerializeField]
	private UISlider slider;
	
	[SerializeField]
	private UILabel diaLabel;

	[SerializeField]
	private GameObject okBtn;

    private int rvyCnt = 1;
 
	void Start() {
		UIEventListener.Get(okBtn.gameObject).onClick += 
		delegate(GameObject go) {
            OnRecovery();
		};
	}

	private void OnPayCall(int para, object pa) {

		GameApp.Resume();
		GameApp.ResumeTime();
		
		// A para of 0 revives the team, while 1 and 2 restart the countdown instead of closing.
		if (para == 0) {
			PanelManager.S.Remove(PanelID.GAME_TEAMRECOVERY);
			GameMainFSM mainFSM = GlobalObjects.GameMain;
			mainFSM.Recovery();

            // The logged balance adds this price back, and rvyCnt still holds the value that was
            // charged.
            PLog.Write(LogType.OTHER, PLog.AllAlive(UserData.Instance.baseData.sumDiamondNum + price * rvyCnt, price * rvyCnt));

            MusicPlayer.enable_play = true;
			
			PlayUIManager.S.ResetSwitchGauges();
            rvyCnt++;

			PlayCharacterFSM fsm = GlobalObjects.GameMain.playFSM;
			if (fsm != null) {
				if (GamePlay.space_mode) {
					fsm.SetUseGravity(true);
                    GamePlay.SetGlobalGravity(GamePlay.skin.GetGravityPreset());
                } else {
					fsm.state = PlayCharacterFSM.PlayState.FadeIN;
				}
			}
		} else if (para == 1 ) {
			ResetSlider();
		} else if (para == 2) {
			ResetSlider();
		}
	}


	private void ResetSlider() {
		slider.sliderValue = 1f;
		UITweener tween = TweenSlider.Begin(slider, 5f, 0f);
        // With ignoreTimeScale off, the countdown halts while time is stopped during payment.
        tween.ignoreTimeScale = false;
		tween.onFinished = delegate(UITweener u) {
			Debug.LogError("ondiscovery..");
			OnDiscovery();
		};
	}

	public void Refresh() {

        diaLabel.text = (price * rvyCnt).ToString();
		slider.sliderValue = 1f;
		UITweener tween = TweenSlider.Begin(slider, 5f, 0f);
        tween.ignoreTimeScale = false;
        tween.onFinished = delegate(UITweener u) {
			OnDiscovery();
		};
	}
	private void OnRecovery() {

        GameApp.StopTime();
        GamePlay.StopScroll();

		GlobalFunctions.PayDiamond(rvyCnt * price, OnPayCall, null);
	}

	private void OnDiscovery() {

        // When the countdown ends mid-payment it does nothing and leaves the outcome to OnPayCall.
        if (PayUtils.Instance.isPaying) {
            return;
        }

        GameApp.ResumeTime();
        PanelManager.S.Remove(PanelID.GAME_TEAMRECOVERY);
        GlobalObjects.GameMain.GetComponent<Quest>().QuestMisson(0.5f,false);
	}
}
