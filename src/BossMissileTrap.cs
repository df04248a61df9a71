/*
 * A boss-stage missile that init places, Fire launches, and FixedUpdate then moves left each
 * physics step until it hits the player or leaves the screen. Fire snaps x and z back to the spawn
 * point and tweens the object vertically. Only when that tween ends does FadeIn2 arm the collider,
 * show the warning effects and start a 0.9 second countdown that FixedUpdate watches. All movement
 * is skipped outside boss mode, and Update destroys the missile as soon as BossAI.S is null.
 */
using UnityEngine;

public class BossMissileTrap : MonoBehaviour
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

    public void init(Vector3 pos)
    {
        // The chained assignment stores the spawn point that Fire later restores x and z from.
        init_pos = cachedTransform.position = pos;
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
            // Example: run_speed 10 and speed_axi 16 give 10 * 16 / 8 = 20 units per second to the
            // left.
            float run_speed = (GamePlay.run_speed) * (GamePlay.speed_axi) / 8;
            if (GamePlay.space_mode)
                run_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
            cachedTransform.Translate(-run_speed * Time.deltaTime, 0f, 0f);
            if (fire_ready)
            {
                if (Time.fixedTime - fire_ready_time >= 0.9f)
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
                // The off-screen check runs only after the countdown ends, so a missile still in
                // its warning phase is never removed here.
                if (cachedTransform.position.x < (GameCamera.S.left - 100))
                {
                    Hide();
                }
            }
        }
    }

    public void Fire(float deltaY)
    {
        float ypos = cachedTransform.position.y;
        cachedTransform.position = new Vector3(init_pos.x, ypos, init_pos.z);
        // The target is built from localPosition after the world position was set, so deltaY is
        // added in the parent's space; with local y 100 and deltaY 50 the tween ends at 150.
        Vector3 pos = cachedTransform.localPosition; 
        pos.y += deltaY;

        UITweener tweener = TweenPosition.Begin(gameObject, 0.5f, pos);
        tweener.delay = 0.4f;
        tweener.onFinished = delegate(UITweener tween) {

            FadeIn2();
        };
    }

    void FadeIn2()
    {
        this.collider.enabled = true;
        visibled = true;
        EffectWarning(transform.position.y);

        sprite.gameObject.transform.localScale = Vector3.one;
        fire_ready = true;
        fire_ready_time = Time.fixedTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (GlobalObjects.GameMain.playFSM.super_attack_mode || GlobalObjects.GameMain.playFSM.attack_mode
            || GlobalObjects.GameMain.playFSM.super_mode || GlobalObjects.GameMain.playFSM.in_personal_action)
            return;
        if (!other.CompareTag("Player")) return;
        PlayCharacterFSM pfsm = other.GetComponent<PlayCharacterFSM>();
        pfsm.SetDamaged(true);
        Hide();
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    void EffectWarning(float y)
    {
        snd = Effect.PlaySound("SND_WARNING", 1, 1);
        Effect eff = Effect.MakeAni();
        eff.transform.localScale = new Vector3(2, 2, 1);
        Vector3 pos = new Vector3(GameCamera.S.right + 60, y, init_pos.z);
        eff.PlayEffect(pos, "warning", false);

        eff = Effect.MakeAni();
        pos = new Vector3(GameCamera.S.right + 160, y, init_pos.z + 0.1f);
        eff.transform.localScale = new Vector3(1.3f, 0.2f, 1);
        eff.PlayEffect(pos, "warning_line", false);
    }
}
