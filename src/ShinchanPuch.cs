/*
 * Drives a shot that, while the stage's space_attack buff is on, leaves its parent and slides
 * along its own x axis each physics step. It snaps back to its starting local pose when it reaches
 * the camera's right edge or hits an enemy, trap, boss or missile. Start captures the parent and
 * local position that Reset restores. Reset also decides whether the next flight runs by copying
 * the buff flag into action_enabled.
 */
using UnityEngine;

public class ShinchanPuch : MonoBehaviour {
    private Vector3 init_local_pos;
    private bool action_enabled;
    private Transform parent;
    private Transform _cachedTransform;

    /// <summary>
    /// Local units moved per FixedUpdate, so the on-screen speed scales with the physics rate.
    /// </summary>
    [SerializeField] public float movePerFrame = 3f;

    public float limit_x {
        get {
            return GameCamera.S.right;
        }
    }

    Transform cachedTransform {
        get {
            if(_cachedTransform == null) {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

    // Use this for initialization
    void Start () {
        init_local_pos = cachedTransform.localPosition;
        parent = cachedTransform.parent;
    }
	
	void FixedUpdate () {
        // Re-arms an idle shot as soon as the buff turns on; Reset sets action_enabled from the
        // flag.
        if(GamePlay.stage_buff.space_attack && !action_enabled) {
            Reset();
        }

        if(!action_enabled) {
            return;
        }

        // Detached so the flight is not dragged along by the parent's movement.
        cachedTransform.parent = null;
        cachedTransform.Translate(movePerFrame, 0, 0);

        // The world x is checked against the camera's right edge, so the shot returns once it
        // would leave the screen.
        if(cachedTransform.position.x >= limit_x) {
            Reset();
        }
    }

    void OnTriggerEnter(Collider other) {
        if(!GamePlay.stage_buff.space_attack) {
            return;
        }

        if(other.CompareTag("Item")) {
            StageObject obj = other.gameObject.GetComponent<StageObject>();
            if(obj != null && (GamePlay.isEnemy(obj.objType) || GamePlay.isTrap(obj.objType))) {
                SoundManager.S.PlaySnd("robo_hit");
                obj.DestroySelf(true);
                Reset();
                RunningRecorder.S.astronaut_bullet++;
            }
        } else if(other.CompareTag("Boss")) {
            SoundManager.S.PlaySnd("robo_hit");
            BossAI.S.PlayEff(transform.position);
            BloodUI.S.UpdateBlood(-0.05f);
            Reset();
            RunningRecorder.S.astronaut_bullet++;
        } else if(other.CompareTag("Missile")) {
            SoundManager.S.PlaySnd("robo_hit");
            other.gameObject.GetComponent<Destroyable>().DestroySelf(true, true);
            Reset();
            RunningRecorder.S.astronaut_bullet++;
        }
    }

    void Reset() {
        if(GamePlay.stage_buff.space_attack) {
            Effect.PlaySound("SND_ROBO_FIRE", 1f, 1f, false);
        }

        cachedTransform.parent = parent;
        cachedTransform.localPosition = init_local_pos;
        // With the buff off, the shot stays parked at its start until FixedUpdate sees the buff
        // again.
        action_enabled = GamePlay.stage_buff.space_attack;
    }
}
