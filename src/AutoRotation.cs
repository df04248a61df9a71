/*
 * Spins the object about Y each frame by run speed times multiply, unless the game is paused or
 * scrolling is disabled.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour {

	[SerializeField] public float multiply=1f;

	void Start () {
	}

	void Update () {
		if(GameApp.isPaused() || ! GamePlay.isEnableScroll()) {
			return;
		}

		transform.Rotate (0f, GamePlay.run_speed * multiply, 0f);
	}
}
