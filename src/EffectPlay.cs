/*
 * Spawns a copy of this object under the given parent at the given x and y with z fixed at -1,
 * plays its default clip, and destroys the copy when the clip completes.
 */
using UnityEngine;

public class EffectPlay : MonoBehaviour {
	
	private tk2dSpriteAnimator ani;
	
	void Start () {
	
	}
	
	public  void Play(Vector3 pos, Transform parent) {
		GameObject new_ani = Instantiate(gameObject) as GameObject;
		new_ani.transform.parent = parent;
		new_ani.transform.position = new Vector3(pos.x, pos.y,-1);
		new_ani.transform.localScale = new Vector3(1,1,0);
	    ani = new_ani.GetComponent<tk2dSpriteAnimator>();
		ani.Play();
	    ani.AnimationCompleted += OnAniFinished;
	}
	
	public void OnAniFinished(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) {
		Destroy(a.gameObject);
	}
}
