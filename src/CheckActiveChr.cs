/*
 * On Start, disables the renderer of every tk2d sprite animator on this object and its children,
 * hiding them, and caches the object's TweenPosition.
 */
using UnityEngine;

public class CheckActiveChr : MonoBehaviour {
	[SerializeField] public PlayerCharacter check_chr_code = PlayerCharacter.CHR_DEFAULT;
	bool now_activated=false;
	
	private TweenPosition tp;
	
	private tk2dSpriteAnimator[] anis;

	// Use this for initialization
	void Start () {
		now_activated = false;
		tp = GetComponent<TweenPosition>();
		anis = GetComponentsInChildren<tk2dSpriteAnimator>();
		//初期化時に透过alphaに変換しておく
		foreach(tk2dSpriteAnimator ani in anis){
			ani.renderer.enabled = false;
		}
	}
}
