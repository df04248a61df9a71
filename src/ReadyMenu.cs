/*
 * Drives the ready screen before a run. It shows the deck leader's name sprite on each unpaused
 * frame, spends one crayon to start the main scene, and slides back to the main panel. Start looks
 * up its child widgets by name, so those children must exist.
 */
using UnityEngine;

public class ReadyMenu : MonoBehaviour {
	private UILabel chr_level, chr_score, chr_coin;
	private UIImageButton btnStart;
	private UISprite chrNameSprite;

	[SerializeField]
	public int slot_no;
	
	bool now_load;
	
	// Use this for initialization
	void Start () {
		chrNameSprite = transform.FindChild("Sprite_Leader_Name").GetComponent<UISprite>();
		chr_level = transform.FindChild("Label_Chr_LvUp").GetComponent<UILabel>();
		chr_score = transform.FindChild("Label_Chr_SCORE_DESC").GetComponent<UILabel>();
		chr_coin = transform.FindChild("Label_Chr_COIN_DESC").GetComponent<UILabel>();
		now_load = false;
		btnStart = transform.FindChild("BtnStart").GetComponent<UIImageButton>();
	}

	// Update is called once per frame
	void Update () {

		if (GameApp.isPaused()) {
			return;
		}
		UpdateLeaderChrInfo();
	}

	void UpdateLeaderChrInfo()
	{
		// Reads deck slot 0 on every frame, so the deck needs at least one entry while this screen
		// updates.
		chrNameSprite.spriteName = GlobalFunctions.GetCharInfo(GameApp.player_deck[0].chr).label_name;
	}
	
	public void OnStartBtnClick() {
		if (now_load) {
			return;
		}

		// The collider is turned off so repeated taps are ignored, and it is turned back on only
		// when there is no crayon to spend. now_load also blocks later calls.
		btnStart.collider.enabled =  false;
		if (UserData.Instance.baseData.crayonNum < 1) {
			btnStart.collider.enabled =  true;
			return;
		}
		
		now_load = true;

		Start_GamePlay();
	}
	
	void Start_GamePlay() {
		if (UserData.Instance.baseData.crayonNum > 0) {
            UserData.Instance.baseData.crayonNum--;
		} else {
			GameAlert.Show("没有饼干，跑不动了");
			return;
		}

		MusicPlayer.enable_play = false;
		GameApp.LoadScene_Main();
		GameObject.Find("Sound_Start").GetComponent<AudioSource>().Play();
		GameObject.Find("Camera").SetActive(false);
	}

	public void OnBackBtnClick() {
		ChangeToMainPanel();
	}
	
	void ChangeToMainPanel() {
		TweenPosition panel = GetComponent<TweenPosition>();
		TweenPosition main = GameObject.Find("Panel_Main").GetComponent<TweenPosition>();

		// Each tween is disabled, given new endpoints and reset before it is enabled again, so
		// both start from the beginning. This panel moves out to x 1136 while the main panel
		// enters from x -1155.
		panel.enabled = false;
		main.enabled = false;
		
		panel.from = new Vector3(0f,0f,0f);
		panel.to = new Vector3(1136f,0f,0f);
		main.from = new Vector3(-1155f,0f,0f);
		main.to = new Vector3(0f,0f,0f);
		
		panel.Reset();
		main.Reset();
		
		panel.enabled = true;
		main.enabled = true;
	}

	void tapLevelUp() {

	}

}
