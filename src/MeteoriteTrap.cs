/*
 * A meteor trap that scrolls left after Fire, announced by a warning sound and a warning icon and
 * line near the camera's right edge. Fire arms it at once, and after 1.3 seconds FixedUpdate stops
 * the warning sound and plays the fire sound. It is not limited to boss mode and has no check on
 * the boss; instead it removes itself whenever the action mask or fever mode is active.
 */
using UnityEngine;

public class MeteoriteTrap : MonoBehaviour
{
    Vector3 init_pos;

    bool visibled = false;
    bool fire_ready = false;
    float fire_ready_time = 0;
    tk2dSprite sprite;
    Transform _cachedTransform;
    AudioSource snd;
    Transform cachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

    /// <summary>
    /// Inits the specified position.
    /// </summary>
    /// <param name="pos">Position.</param>    
    public void init(Vector3 pos)
    {
        init_pos = cachedTransform.position = pos;
        sprite = GetComponentInChildren<tk2dSprite>();
        this.tag = "Missile";
    }

    void FixedUpdate()
    {
        
        if (visibled && !GameApp.isPaused())
        {
           
            float run_speed = (GamePlay.run_speed) * (GamePlay.speed_axi ) / 8;
            if (GamePlay.space_mode)
                run_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
            cachedTransform.Translate(-run_speed * Time.deltaTime, 0f, 0f);
            if (GlobalObjects.GameMain.isActionMask() || GlobalObjects.GameMain.isFeverMode())
            {
                Hide();
                // The return matters because Destroy only takes effect at the end of the frame, so
                // the rest of this step would otherwise still run on the doomed object.
                return;
            }

            if (fire_ready)
            {
                if (Time.fixedTime - fire_ready_time >= 1.3f)
                {
                    if (snd != null)
                    {
                        snd.Stop();
                    }
                    fire_ready = false;
                    Effect.PlaySound("SND_ROBO_FIRE");
                }
            }
            else
            {
                if (transform.position.x < (GameCamera.S.left - 100))
                {
                    Hide();
                }
            }
        }
    }

    public void Fire()
    {
        float y = cachedTransform.position.y;
        cachedTransform.position = new Vector3(init_pos.x, y, init_pos.z);
        collider.enabled = true;
        visibled = true;
        sprite.gameObject.transform.localScale = new Vector3(1, 1, 1);

        fire_ready = true;
        fire_ready_time = Time.fixedTime;
        EffectWarning(y);
    }

    void OnTriggerEnter(Collider other)
    {
        // Super mode is not in this list, so contact during super mode still reaches the barrier
        // or damage branch.
        if (GlobalObjects.GameMain.playFSM.super_attack_mode || GlobalObjects.GameMain.playFSM.attack_mode
            || GlobalObjects.GameMain.playFSM.in_personal_action)
            return;
        if (!other.CompareTag("Player")) return;

        if (GamePlay.stage_buff.buff_barrier)
        {            
            Hide();
            GamePlay.stage_buff.buff_barrier = false;
            GlobalObjects.GameMain.playFSM.ActiveSuperMode(true, false, 3f);
        }
        else
        {

            PlayCharacterFSM pfsm = other.gameObject.GetComponent<PlayCharacterFSM>();
            pfsm.SetDamaged(true);
            Hide();
        }
    }

    public void Hide()
    {        
        Destroy(gameObject);
    }

    void EffectWarning(float y) {
        snd = Effect.PlaySound("SND_WARNING", 1, 1);
        Effect eff = Effect.MakeAni();
        eff.transform.localScale = 2f * Vector3.one;
        Vector3 pos = new Vector3(GameCamera.S.right + 100, y, init_pos.z);
        eff.PlayEffect(pos, "warning", false);
        
        eff = Effect.MakeAni();        
        pos = new Vector3(GameCamera.S.right + 160, y, init_pos.z+0.1f);        
        eff.transform.localScale = new Vector3(1.3f, 0.2f, 1);
        eff.PlayEffect(pos, "warning_line", false);
    }

    /// <summary>
    /// Destroys the trap when used as a tween-finished callback; the tween argument is not read.
    /// </summary>
    void OnTweenFinished(UITweener tween)
    {
        Hide();
    }
}
