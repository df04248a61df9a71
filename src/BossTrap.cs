/*
 * A boss-stage trap that has no tween or warning effect. Fire puts it back at its spawn x and z,
 * enables its collider and starts a 0.7 second countdown after which FixedUpdate plays the fire
 * sound. It then scrolls left with the run speed and is destroyed when it passes 100 units beyond
 * the camera's left edge, when it touches the player, or once BossAI.S is null.
 */
using UnityEngine;

public class BossTrap : MonoBehaviour
{
    Vector3 init_pos;

    bool visibled = false;
    bool fire_ready = false;
    float fire_ready_time = 0;
    tk2dSprite sprite;
    Transform _cachedTransform;
    public Transform cachedTransform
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
    /// Editor context menu entry that logs whether the boss singleton is currently missing.
    /// </summary>
    [ContextMenu("Check")]
    public void Check()
    {        
        Debug.LogError("boss: " + (BossAI.S == null));
    }

    public void init(Vector3 pos)
    {
        init_pos = transform.position = pos;
        sprite = GetComponentInChildren<tk2dSprite>();
        this.tag = "Missile";
    }


    void Update()
    {
        if (BossAI.S == null)
        {
            Hide();
        }
    }

    void FixedUpdate()
    {
        if (!GamePlay.boss_mode) return;
        if (visibled && !GameApp.isPaused())
        {
            float run_speed = (GamePlay.run_speed) * (GamePlay.speed_axi) / 8;
            if (GamePlay.space_mode)
                run_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
            cachedTransform.Translate(-run_speed * Time.deltaTime, 0f, 0f);
            if (fire_ready)
            {
                if (Time.fixedTime - fire_ready_time >= 0.7f)
                {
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
        float y = transform.position.y;
        transform.position = new Vector3(init_pos.x, y, init_pos.z);
        collider.enabled = true;
        visibled = true;
        sprite.gameObject.transform.localScale = new Vector3(1, 1, 1);

        fire_ready = true;
        fire_ready_time = Time.fixedTime;
    }

    void OnTriggerEnter(Collider other)
    {
        // Contact is ignored entirely while the player is attacking, in super mode or in a
        // personal action, so the trap stays alive.
        if (GlobalObjects.GameMain.playFSM.super_attack_mode || GlobalObjects.GameMain.playFSM.attack_mode
            || GlobalObjects.GameMain.playFSM.super_mode || GlobalObjects.GameMain.playFSM.in_personal_action)
            return;
        if (!other.CompareTag("Player")) return;

        // With the barrier buff the hit is absorbed: the trap is destroyed, the buff is cleared,
        // ActiveSuperMode is called with 3f, and no damage is applied.
        if (GamePlay.stage_buff.buff_barrier)
        {            
            Hide();
            GamePlay.stage_buff.buff_barrier = false;
            GlobalObjects.GameMain.playFSM.ActiveSuperMode(true, false, 3f);
        }
        else
        {
            PlayCharacterFSM pfsm = other.GetComponent<PlayCharacterFSM>();
            pfsm.SetDamaged(true);
            Hide();
        }
    }

    public void Hide()
    {         
        Destroy(gameObject);
    }

    
}
