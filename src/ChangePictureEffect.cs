/*
 * Swaps an image with a slide. Change tweens x from 0 to 90. The finish handler then sets the new
 * URL, unsubscribes itself so the return tween cannot repeat the swap, and tweens x back from 90
 * to 0.
 */
using UnityEngine;

public class ChangePictureEffect : MonoBehaviour {
	private TweenPosition tp;
	private HttpImageView sp;
	private string next_sp;

	// Use this for initialization
	void Start () {
		tp = GetComponent<TweenPosition>();
		sp = GetComponent<HttpImageView>();
	}
	
	public void Change (string to) {
		//playnextclipするため,次の画像を保存
		next_sp = to;
		tp.onFinished += OnHideFinished;
		tp.from.x = 0f;
		tp.to.x = 90f;
		tp.Reset();
		tp.Play(true);
	}
	
	private void OnHideFinished(UITweener tween) {
		//画像上書き
		sp.url = next_sp;
		tp.onFinished -= OnHideFinished;
		tp.from.x = 90f;
		tp.to.x = 0f;

		tp.Reset();
		tp.Play(true);
	}
}
