/*
 * Scale effects for windows. Start makes each window shrink from 1.1 to full size with a 0.2
 * second bounce. PlayOpenEff grows it from 0.1 to full size in 0.3 seconds. Subclasses that
 * override Start must call the base method to keep the bounce.
 */
using UnityEngine;


public class GameWindow : MonoBehaviour {


	// Use this for initialization
	protected virtual void Start () {
		PlayShakeEff();
	}
	


	public void PlayOpenEff () {
		Vector3 target = Vector3.one;

		transform.localScale = target * 0.1f;
		UITweener t =TweenScale.Begin (gameObject,0.3f,target);
		t.method = UITweener.Method.EaseIn;
	}

	void PlayShakeEff()
	{
		Vector3 target = Vector3.one;
		transform.localScale = target * 1.1f;
		UITweener t = TweenScale.Begin(gameObject,0.2f,target);
		t.method = UITweener.Method.BounceIn;
	}
	

}
