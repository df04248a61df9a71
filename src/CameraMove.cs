/*
 * Scrolls the camera right in FixedUpdate by run speed, scaled up in space mode and multiplied by
 * Time.timeScale. It stops while the game is paused or scrolling is disabled.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {
	private float multiply = 1f;

	private Transform _cachedTransform;
	public Transform cachedTransform {
		get {
			if(_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	private void FixedUpdate() {
		if(GameApp.isPaused() || ! GamePlay.isEnableScroll()) {
			return;
		}

		float add = (GamePlay.run_speed * multiply);
		if(GamePlay.space_mode) {
			add *= GamePlay.MULTIPLY_SPD_IN_SPACE;
		}
		cachedTransform.Translate(add * Time.timeScale, 0, 0);
	}
}
