/*
 * Fires a punch repeatedly while the robo buff is active. Reset puts it back under its original
 * parent at its starting local position, plays the fire sound and arms it only if the buff is on.
 * While armed, Update detaches the punch and moves it along its local x. Reaching the camera's
 * right edge or hitting an enemy, trap or missile each ends in Reset.
 */
using UnityEngine;

public class RoboPunch : MonoBehaviour {
	private float limit_x { get { return GameCamera.S.right; } }
	
	[SerializeField]
	public float movePerFrame = 3f;
	
	private Vector3 init_local_pos;
	private bool action_enabled;
	
	private Transform parent;
	
	private Transform _cachedTransform;
	private Transform cachedTransform {
		get {
			if(_cachedTransform == null) {
				_cachedTransform = transform;
			}
			
			return _cachedTransform;
		}
	}
	
	void Start () {
		init_local_pos = transform.localPosition;
		parent = transform.parent;
	}
	
	void Update () {
		// Rearms the punch when the buff turns on while the punch is idle.
		if(GamePlay.stage_buff.buff_robo && !action_enabled) {
			Reset();
		}
		
		if(!action_enabled) return;
		
		// Detaching keeps the punch on its own path instead of following the parent. Translate
		// moves in local space by movePerFrame each frame, not scaled by time.
		cachedTransform.parent = null;
		cachedTransform.Translate( movePerFrame, 0f, 0f);
		
		if(cachedTransform.position.x >= limit_x) {
			Reset();
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// Hits only count while the buff is active; each destroyed enemy, trap or missile adds one
		// to robo_destroy_cnt.
		if(!GamePlay.stage_buff.buff_robo) return;
			
		if(other.CompareTag("Item")) {
			StageObject item = other.gameObject.GetComponent<StageObject>();
			if(item != null) {
				if(GamePlay.isEnemy(item.objType) || GamePlay.isTrap(item.objType)) {
					RunningRecorder.S.robo_destroy_cnt++;
					SoundManager.S.PlaySnd("robo_hit");
					item.DestroySelf(true);
					Reset();
				}
			}
		} else if(other.CompareTag("Missile")) {
			RunningRecorder.S.robo_destroy_cnt++;
				SoundManager.S.PlaySnd("robo_hit");
			other.gameObject.GetComponent<Destroyable>().DestroySelf(true, true);
			Reset();
		}
	}
	
	private void Reset() {
		if(GamePlay.stage_buff.buff_robo) {
			Effect.PlaySound("SND_ROBO_FIRE");
		}
		
		cachedTransform.parent = parent;
		cachedTransform.localPosition = init_local_pos;
		
		action_enabled = GamePlay.stage_buff.buff_robo;
	}
}
