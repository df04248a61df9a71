/*
 * Destroys its GameObject once it lies more than 100 units left of the camera's left edge or below
 * the stage's lower limit, checking only every tenth frame.
 */
using UnityEngine;

public class AutoDestory : MonoBehaviour {
	
	private Transform _cachedTransform;
	public Transform cachedTransform {
		get {
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	void Update () {
		if (Time.frameCount %10 == 0) {
			if (cachedTransform.position.x < GameCamera.S.left-100f || cachedTransform.position.y < Stage.limit_min_y) {
				Destroy(gameObject);
			}
		}
	}
}
