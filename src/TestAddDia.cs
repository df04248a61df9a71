/*
 * A press held longer than three seconds adds 300 diamonds and refreshes base data.
 */
using UnityEngine;

public class TestAddDia : MonoBehaviour {
	private float startTime;

	void OnPress(bool isPressed){
		if(isPressed){
			startTime = Time.time;
		}
		else{
			if(Time.time - startTime > 3.0f){
				UserData.Instance.baseData.sumDiamondNum += 300;
				UserData.Instance.RefreshBase();
			}
		}
	}
}
