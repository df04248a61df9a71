/*
 * Tracks per-run player stats. Coins and base score live in RunningRecorder.S, which Start resets,
 * while run distance and the fever gauge are kept on this component. The fever gauge drives
 * GameMainFSM's fever mode: it is switched on when the gauge fills and off when it drains.
 */
using UnityEngine;

public class GamePlayer : MonoBehaviour {
    /// <summary>
    /// Read through RunningRecorder on every access, so it also reflects coins added by other
    /// callers of the recorder.
    /// </summary>
    public int coins { get { return RunningRecorder.S.GetCoins(); }}
	public float action_gauge;
	public float switch_gauge;
	
	public float switch_gauge1;
	public float switch_gauge2;
	
	float prev_get_coin_time;
	float prev_get_item_time;
	
	int pitch_cnt_item;
	float total_run_distance;
	GameMainFSM gameCtrl;
	
	int fever_point;
	
	void Start () {
		
        RunningRecorder.S.Reset();
		

		total_run_distance = 0f;
		
		prev_get_coin_time = 0f;
		prev_get_item_time = 0f;
		
		gameCtrl = GlobalObjects.GameMain;
	}
	
	public int AddCoin(int point = 1) {
		float addTime = Time.time - prev_get_coin_time;
		
		prev_get_coin_time = Time.time;
        
        RunningRecorder.S.AddCoins(point);

		return coins;
	}
	
	public int GetCoins() {
		return coins;
	}
	
	public float GetRunDistance() {
		return total_run_distance;
	}
	
	public float AddRunDistance(float dist) {
		return total_run_distance += dist;
	}
	
	public int AddScore(int score) {
        return RunningRecorder.S.AddBasicScore(score);
	}
	
	public int GetScore() {
        return RunningRecorder.S.GetBasicScore();
	}
	
	public void AddFeverGauge(int v) {
		// Gains are dropped while fever mode runs or the stage is changing.
		if(gameCtrl.isFeverMode() || GlobalObjects.GameStage.isStageChanging())
			return;

		
		fever_point += v;
		
		// Capped at 10000. For example, 9500 + 700 stores 10000 and starts fever. If the action
		// mask is set, the gauge stays full and fever starts on a later gain.
		if(fever_point >= 10000) {
			fever_point = 10000;
			if(!gameCtrl.isActionMask()) {
				gameCtrl.ActiveFeverMode();
			}
		}
	}
	
	public void useFeverGauge(int v) {
		fever_point -= v;
		// Draining to zero or below clamps the gauge at 0 and ends fever mode.
		if(fever_point <= 0) {
			fever_point = 0;
			gameCtrl.DeactiveFeverMode();
		}
	}
	
	public int GetFeverPoint() {
		return fever_point;
	}
	
	public void GetBonus(int point) {
        RunningRecorder.S.AddBasicScore(point);
		ShowBonus.instance.Show(point);
	}
}
