/*
 * Controls the space-attack robo. Fire turns the stage's space_attack buff on and shows the body
 * animation. While the buff lasts, Update keeps this object on the player character and ends the
 * buff seven seconds of fixed time after Fire. It then tweens the object back to its starting x.
 * The static S points at the live instance between Awake and OnDestroy.
 */
using UnityEngine;

public class Shinchan_SpaceAction : MonoBehaviour {
    //定点位置
    private Vector3 init_pos;
    private bool action_enabled;
    private TweenPosition tp;
    private tk2dSpriteAnimator ani;
    private bool fire_ready;
    private float fire_ready_time;


    public static Shinchan_SpaceAction S = null;

    void Awake() {
        S = this;
    }

    void OnDestroy() {
        S = null;
    }

	// Use this for initialization
	void Start () {
        init_pos = transform.position;
        tp = gameObject.AddComponent<TweenPosition>();
        tp.enabled = false;
        ani = transform.FindChild("Robo_Body").GetComponent<tk2dSpriteAnimator>();
        ani.renderer.enabled = false;
    }

    public void Fire() {
        fire_ready = true;
        fire_ready_time = Time.fixedTime;
        GamePlay.stage_buff.space_attack = true;

        if(ani == null) {
            return;
        }

        ani.renderer.enabled = true;
        ani.Play();
        // Replaces any earlier completion callback with one that does nothing.
        ani.AnimationCompleted = (x1, x2)=>{};
    }
	
	// Update is called once per frame
	void Update () {
        if(!GamePlay.stage_buff.space_attack) {
            if(action_enabled) {
                action_enabled = false;

                tp.from = transform.position;
                // Only x returns to the start, while y and z stay where the robo was.
                tp.to = new Vector3(init_pos.x, transform.position.y, transform.position.z);
                tp.duration = 1.0f;
                tp.Reset();
                tp.enabled = true;
            }
            return;
        }

        // Counted from the Fire call: fired at fixedTime 10.0, the buff ends once fixedTime
        // reaches 17.0.
        if(Time.fixedTime - fire_ready_time >= 7) {
            GamePlay.stage_buff.space_attack = false;
            ani.renderer.enabled = false;
        }

        PlayCharacterFSM chrfsm = GlobalObjects.GameMain.playFSM;
        if(chrfsm == null) {
            // With no player character, the robo buff flag is cleared and the object is not moved
            // this frame.
            GamePlay.stage_buff.buff_robo = false;
            return;
        }

        if(!action_enabled) {
            action_enabled = true;
        }

        // pos
        Vector3 pos = chrfsm.transform.position;
        transform.position = pos;
	}
}
