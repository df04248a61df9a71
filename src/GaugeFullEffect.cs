/*
 * Blinks a UISprite while a gauge is full. Each frame it reads either the action gauge or the
 * fever gauge as a percentage. At 100 or more it fades alpha up and down in steps of 0.1, and it
 * hides the sprite as soon as the gauge drops below 100.
 */
using UnityEngine;

public class GaugeFullEffect : MonoBehaviour {
	[SerializeField]
	private bool action_gauge = true;
	[SerializeField]
	private bool fever_gauge;
	
	private bool blink_mode;
	private bool reverse;
	private float timeDelta;
	private float update_time = 0.1f;
	
	private UISprite sp;
	
	// Use this for initialization
	void Start () {
		sp = GetComponent<UISprite>();
		
		sp.alpha = 0;
	}
	
	private float GetGaugePercent() {
		// action_gauge wins if both flags are set. Fever points are scaled from a maximum of
		// 10000, so 5000 points read as 50.
		if(action_gauge) {
			return GlobalObjects.GamePlayer.action_gauge;
		} else if(fever_gauge) {
			return GlobalObjects.GamePlayer.GetFeverPoint() / 10000f * 100f;
		}
		
		return 0f;
	}
	
	// Update is called once per frame
	void Update () {
		float v = GetGaugePercent();
		 
		if(v >= 100f) {
			if(!blink_mode) {
				blink_mode = true;
				
				timeDelta = 0f;
				sp.alpha = 0f;
				
				reverse = false;
			}
		} else {
			// Leaving blink mode hides the sprite and returns before the fade step runs that
			// frame.
			if(blink_mode) {
				blink_mode = false;	
				
				sp.alpha = 0f;
				return;	
			}
		}
		
		
		if(blink_mode) {
			timeDelta += Time.deltaTime;
			
			if(timeDelta >= update_time) {
				// reverse flips at both ends of the range, so alpha climbs to 1 and then falls
				// back to 0.
				if(reverse) {
					sp.alpha -= 0.1f;
					if(sp.alpha <= 0f) {
						reverse = false;
					}
				} else {
					sp.alpha += 0.1f;
					if(sp.alpha >= 1f){
						reverse = true;		
					}
				}
			}
		}
	}
}
