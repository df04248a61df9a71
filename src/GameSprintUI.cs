/*
 * Timed choice overlay during a run. Refresh fills two sliders and starts a countdown that
 * FixedUpdate drains, and the player taps a box or lets the time run out. The first box uses a
 * sprint item or, in EXCHANGE state, triggers a relay, and the second box always relays.
 * DestroySprint is the shared exit: it clears the sliders, removes the panel and resumes play.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSprintUI : MonoBehaviour {
	[SerializeField]
	private GameObject selBox1;

	[SerializeField]
	private GameObject selBox2;

	[SerializeField]
	private UISlider slider1;

	[SerializeField]
	private UISlider slider2;

	[SerializeField]
	private UISprite itemSpr1;
	
	private SprintUIState _state;
	public SprintUIState state {
		get { return _state; }
		set { 
			_state = value;

			// SINGLE and EXCHANGE center one box. Any other state shows both boxes, with the first
			// moved 150 units left.
			if (_state == SprintUIState.SINGLE || _state == SprintUIState.EXCHANGE) {
				if (_state == SprintUIState.EXCHANGE) {
					itemSpr1.spriteName = "item_die";
				}
				selBox2.gameObject.SetActive(false);
				selBox1.transform.localPosition = Vector3.zero;
			} else {
				selBox2.gameObject.SetActive(true);
				selBox1.transform.localPosition = new Vector3(-150f, 0f, 0f);
			}
		}
	}

	private void Awake() {
		slider1.sliderValue = 0f;
		slider2.sliderValue = 0f;
	}

	private void Start() {
		UIEventListener.Get(selBox1.gameObject).onClick += 
		delegate(GameObject go) {
			DestroySprint();
			if (state == SprintUIState.EXCHANGE) {
				GlobalObjects.GameMain.OnGameRelay();
				return;
			}

			GlobalObjects.GameMain.OnSelAction(actiontype);
			
			Dictionary<int, PlayerItem> dic = UserData.Instance.playerItems;
			// A sprint spends one of item 507 (start) or 509 (end), and the entry is removed when
			// the last one is used.
			if (actiontype == ActionType.ACTION_START_300) {
				int cnt = dic[507].count;
				if (cnt > 1) {
					dic[507].count--;
				} else {
					dic.Remove(507);
				}
				UserData.Instance.RefreshItem();
				GlobalObjects.GameMain.OnGameStartSprint();

            } else if (actiontype == ActionType.ACTION_END_300) {
                GlobalObjects.GameMain.hasUseSprint = true;
                int cnt = dic[509].count;
				if (cnt > 1) {
					dic[509].count--;
				} else {
					dic.Remove(509);
				}
				UserData.Instance.RefreshItem();
				GlobalObjects.GameMain.OnGameEndSprint();
            }
		};

		UIEventListener.Get(selBox2.gameObject).onClick += 
		delegate(GameObject go) {
			DestroySprint();
			
			GlobalObjects.GameMain.OnGameRelay();
		};
	}

	private bool delete;

	private ActionType actiontype = ActionType.ACTION_START_300;
	private void FixedUpdate() {
		if (delete) {
			// At 0.004 per fixed step, a full slider empties in 250 steps.
			slider1.sliderValue -= 0.004f;

			if (slider1.sliderValue == 0f) {
				delete = false;
				DestroySprint();

				// On timeout in EXCHANGE state or for a non-start action, the run clears traps and
				// buffs and moves to the next character, destroying the current one.
				if (state == SprintUIState.EXCHANGE) {
					GamePlay.StopScroll();
					GlobalObjects.GameStage.DestroyAllTraps(false);
                    GamePlay.stage_buff.ClearAllBuffs();
                    GlobalObjects.GameMain.SwitchNextCharacter(true);
					if (GlobalObjects.GameMain.playFSM != null)
						Object.Destroy(GlobalObjects.GameMain.playFSM.gameObject);
				} else if (actiontype != ActionType.ACTION_START_300) {
					GamePlay.StopScroll();
					GlobalObjects.GameStage.DestroyAllTraps(false);
                    GamePlay.stage_buff.ClearAllBuffs();
                    GlobalObjects.GameMain.SwitchNextCharacter(true);
					if (GlobalObjects.GameMain.playFSM != null)
						Object.Destroy(GlobalObjects.GameMain.playFSM.gameObject);
				}

			} else {
				// While the countdown runs for anything but a start sprint, the character is put
				// back into the Damaged state on every step.
				if (actiontype != ActionType.ACTION_START_300)
				GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Damaged;
			}

			if (state == SprintUIState.DOUBLE)
				slider2.sliderValue -= 0.004f;
		}
	}

	private void DestroySprint() {
		// Removing the tweens first stops them from writing the sliders again. Zeroing slider1
		// lets the next Refresh through.
		Object.Destroy(slider1.GetComponent<TweenSlider>());
		Object.Destroy(slider2.GetComponent<TweenSlider>());
		slider1.sliderValue = 0f;
		slider2.sliderValue = 0f;
		PanelManager.S.Remove(PanelID.GAME_SPRINT);

		GamePlay.Play();
	}

	public void Refresh(SprintUIState sta, ActionType _type) {
		// A nonzero slider1 means a countdown is already running, so the call is ignored.
		if (slider1.sliderValue > 0f)
			return;

		state = sta;
		actiontype = _type;
		slider1.sliderValue = 1f;
		slider2.sliderValue = 1f;
		
		delete = true;

		if (state != SprintUIState.EXCHANGE)
			itemSpr1.spriteName = actiontype == ActionType.ACTION_END_300 ? "item_die" : "item_action";
		else
			itemSpr1.spriteName = "item_protected";
	}
}
