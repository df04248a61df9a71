/*
 * Shows a robot companion while the robo buff is active. It starts at a fixed position, then
 * follows the player with an offset and enables its MotionUpDown child while the buff lasts. When
 * the buff ends, it slides back to its start x over one second and destroys itself.
 */
using UnityEngine;

public class RoboAction : MonoBehaviour {
    private Vector3 init_pos;
    private bool action_enabled;
    private TweenPosition tp;
    
	void Start () {
        init_pos = new Vector3(-544f, 466f, -20f);
        transform.position = init_pos;
        
        tp = gameObject.AddComponent<TweenPosition>();
        tp.enabled = false;
	}
	
	void Update () {
        if (!GamePlay.stage_buff.buff_robo) {
            // The exit tween only runs if the robot was active, so a robot whose buff is off from
            // the start stays idle at its start position.
            if (action_enabled) {
                action_enabled = false;
				GetComponentInChildren<MotionUpDown>().enabled = false;
                tp.from = transform.position;
                tp.to = new Vector3(init_pos.x, transform.position.y, transform.position.z);
                tp.duration = 1f;
                tp.Reset();
                tp.enabled = true;
                
                tp.onFinished = (UITweener tw) => {
                    Destroy(gameObject);
                };
            }
            
            return;
        }

        PlayCharacterFSM play = GlobalObjects.GameMain.playFSM;
        if (play == null) {
            // Without a player FSM the buff is switched off, which sends an active robot into its
            // exit tween on the next frame.
            GamePlay.stage_buff.buff_robo = false;
            return;
        }
        
        if (!action_enabled) {
            action_enabled = true;
			GetComponentInChildren<MotionUpDown>().enabled = true;
        }
        
        Vector3 newPos = play.transform.position;
        // The robot sits 70 units ahead of the player on x and 10 units above.
        newPos.y += 10f;
        newPos.x += 70f;
        
        transform.position = newPos;
	}
}
