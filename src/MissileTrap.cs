/*
 * A flying missile trap that, once Fire arms it, spins via a child Rotator, warns the player and
 * scrolls left until it leaves the screen or hits something. On a player hit it either damages the
 * player or, with the barrier buff, turns into a coin through CreateCoin. CreateCoin builds the
 * coin from a pooled stage object and marks it collectible or AI-driven, and CreateCoinPro wraps
 * that in a random roll against the character's burst_coin value.
 */
using UnityEngine;

public class MissileTrap : MonoBehaviour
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
        init_pos = transform.position = pos;
        sprite = GetComponentInChildren<tk2dSprite>();
        this.tag = "Missile";
    }


    void FixedUpdate()
    {
        if (visibled && !GameApp.isPaused())
        {
            // Speed subtracts 80 from speed_axi before scaling: run_speed 10 with speed_axi 96
            // gives 10 * 16 / 8 = 20 units per second to the left, and at speed_axi 80 the missile
            // does not move.
            float run_speed = (GamePlay.run_speed) * (GamePlay.speed_axi - 80) / 8;
            if (GamePlay.space_mode)
                run_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
            cachedTransform.Translate(-run_speed * Time.deltaTime, 0f, 0f);
            // The fire sound plays only in a step where the missile was not removed, and removal
            // here needs no margin past the camera's left edge.
            if (GlobalObjects.GameMain.isActionMask() || GlobalObjects.GameMain.isFeverMode() || transform.position.x < GameCamera.S.left)
            {
                Hide();
            }
            else if (fire_ready && Time.fixedTime - fire_ready_time >= 1.3f)
            {
                if (snd != null)
                {
                    snd.Stop();
                }
                fire_ready = false;
                Effect.PlaySound("SND_ROBO_FIRE");
            }
        }
    }

    public void Fire() {
        float y = transform.position.y;
        transform.position = new Vector3(init_pos.x, y, init_pos.z);
        collider.enabled = true;
        visibled = true;

        GetComponentInChildren<Rotator>().enabled = true;

        sprite.gameObject.transform.localScale = Vector3.one;

        fire_ready = true;
        fire_ready_time = Time.fixedTime;
        EffectWarning(y);
    }

    void OnTriggerEnter(Collider other)
    {
        // This check comes before the tag check, so while the player is attacking or in super mode
        // any trigger contact destroys the missile.
        if (GlobalObjects.GameMain.playFSM.super_attack_mode || GlobalObjects.GameMain.playFSM.attack_mode
            || GlobalObjects.GameMain.playFSM.super_mode || GlobalObjects.GameMain.playFSM.in_personal_action)
        {
            Hide();
            return;
        }
        if (!other.CompareTag("Player")) return;

        if (GamePlay.stage_buff.buff_barrier)
        {            
            // The barrier branch does not damage the player; CreateCoin with isAI true makes a
            // non-collectible coin driven by TrapCoinAI and destroys this missile.
            CreateCoin(gameObject, true, true);
            GamePlay.stage_buff.buff_barrier = false;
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

    void EffectWarning(float y)
    {
        snd = Effect.PlaySound("SND_WARNING", 1, 1);
        Effect eff = Effect.MakeAni();
        eff.transform.localScale = 2 * Vector3.one;
        Vector3 pos = new Vector3(GameCamera.S.right + 100, y, init_pos.z);
        eff.PlayEffect(pos, "warning", false);

        eff = Effect.MakeAni();
        pos = new Vector3(GameCamera.S.right + 160, y, init_pos.z + 0.1f);
        eff.transform.localScale = new Vector3(1.3f, 0.2f, 1);
        eff.PlayEffect(pos, "warning_line", false);
    }

    void OnTweenFinished(UITweener tween)
    {
        Hide();
    }

    public void CreateCoinPro(GameObject go, bool destroyOnfinish = true, bool isAI = false)
    {
        // Random.Range with int bounds excludes the upper one, so ratio is 0 to 99; with
        // burst_coin 30, rolls 0 to 29 give a coin, about a 30 percent chance.
        int ratio = Random.Range(0, 100);
        int coin_trap_ratio = CharacterManager.S.dic[(int)GlobalObjects.GameMain.playerChar].burst_coin;
        if (ratio < coin_trap_ratio)
        {
            CreateCoin(gameObject, true, true);
        }
        else
        {
            Hide();
        }
    }
    
    /// <summary>
    /// Creates the coin.
    /// </summary>
    /// <param name="go">플레이어가 아닐때는 자신의 게임 오브젝트</param>
    public void CreateCoin(GameObject go, bool destroyOnfinish = true, bool isAI = false)
    {
        GameObject coins = GameObjPool.S.GetStageObj();
        coins.name = "trap coin";
        // The coin is parented to the source object's parent, not to the object itself, so
        // destroying the trap below leaves the coin in place.
        coins.transform.parent = go.transform.parent;
        coins.transform.position = go.transform.position;
        coins.transform.localEulerAngles = go.transform.localEulerAngles;
        coins.renderer.enabled = true;
        coins.collider.enabled = !isAI;
        coins.tag = "Item";
        tk2dSpriteAnimator ani= coins.GetComponent<tk2dSpriteAnimator>();
        ani.Play("coin_15");
        StageObject obj = coins.GetComponent<StageObject>();
        obj.objType = StageObjectType.COIN15;
        obj.point = 4;

        if (destroyOnfinish)
        {
            Hide();
        }
        
        if (isAI)
        {
            coins.AddComponent<TrapCoinAI>();
        }
        
    }
}
