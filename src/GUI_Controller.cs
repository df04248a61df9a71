/*
 * Handles in-game UI input. At start it fades the UI_Fade overlay from opaque to transparent over
 * three seconds. It also toggles pause, triggers the action button and character switch, and shows
 * the speed-up sprite for two seconds.
 */
using UnityEngine;

public class GUI_Controller : MonoBehaviour {
	private bool showSpeedUp = false;
	private float speedTime;

	public bool isPlayAni=false;

	// Use this for initialization
	void Start () {
		TweenAlpha t = GameObject.Find("UI_Fade").GetComponent<TweenAlpha>();
		t.from = 1f;
		t.to = 0f;
		t.duration = 3f;
		t.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (showSpeedUp) {
			// Hides the sprite two seconds after the last ShowSpeedUpMessage, and calling that
			// method again restarts the timer.
			if (Time.time - speedTime > 2) {
				showSpeedUp = false;
				PlayUIManager.S.speedSpr.enabled = false;
			}
		}
	}

	public void OnPauseClick() {
		UserData userData = UserData.Instance;
		
		// Pause is ignored until both tutorial counters reach 1, during the warp to space, while
		// the action panel is open, or while isPlayAni is set.
		if (userData.baseData.tutorialProgress < 1
		    || userData.baseData.uiTutorialProgress < 1
		    || GlobalObjects.GameMain.playFSM.state == PlayCharacterFSM.PlayState.WarpToSpace
		    || PanelManager.S.ContainActive(PanelID.GAME_ACTION)
		    || isPlayAni
		    ) {
			return;
		}
		
		// Resuming restores time before restarting play, and stopping reverses that order.
		if (GameApp.isPaused()) {
			GameApp.ResumeTime();
			GamePlay.Play();
		} else {
			GamePlay.Stop();
			GameApp.StopTime();
		}
	}

	public void ShowSpeedUpMessage(){
		showSpeedUp = true;
		speedTime = Time.time;
		PlayUIManager.S.speedSpr.enabled = true;
	}

	public void OnActionBtnClick() {
		// The action needs at least 20 gauge and no fever mode, action mask or personal action in
		// progress.
		if(GlobalObjects.GameMain.isFeverMode() || GlobalObjects.GameMain.isActionMask()
		|| (GlobalObjects.GameMain.playFSM != null && GlobalObjects.GameMain.playFSM.in_personal_action)
		|| GlobalObjects.GamePlayer.action_gauge < 20f) {
			return;
		}
		GlobalObjects.GameMain.playFSM.PushActionButton();
	}

	public void OnChangeBtnClickNext() {
		// Switching requires a full switch gauge of 100, with the same mask, fever and
		// personal-action checks.
		if(GlobalObjects.GamePlayer.switch_gauge < 100f || GlobalObjects.GameMain.isActionMask() || GlobalObjects.GameMain.isFeverMode() || GlobalObjects.GameMain.playFSM.in_personal_action) {
			return;
		}
		GlobalObjects.GameMain.SwitchNextCharacter(false);	// switch_gaugeもupdateされる
	}
	
	public void DoNothing() {
	}
}
