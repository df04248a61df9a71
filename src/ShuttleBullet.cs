/*
 * A bullet dropped by the shuttle. AddAI moves it to the shuttle and adds ShuttleBulletAI, which
 * drops it and then turns it into a trigger. Touching the player switches it to the throw
 * animation and hands it to the player FSM. Once moveToBoss is set, it homes toward the boss and
 * damages the boss on contact. Blocks reparent it to the stage, and it destroys enemies and traps
 * together with itself.
 */
using UnityEngine;

public class ShuttleBullet : MonoBehaviour
{
    public const string ID_ANI_DROP = "shuttleBullet";
    public const string ID_ANI_THROW = "shuttleBullet2";
    public const string ID_EFF_EXPLORE = "shuttleBullet3";

    public tk2dSpriteAnimator ani;
    public tk2dSpriteAnimator eff;
    [HideInInspector]
    public bool moveToBoss = false;

    [HideInInspector]
    public Vector3 dir = Vector3.zero;

    void Start()
    {
        eff.gameObject.SetActive(false);
    }

    private float limit_x
    {
        get
        {
            return GameCamera.S.left;
        }
    }

    void FixedUpdate()
    {
        // The bullet is removed once it passes the camera's left edge.
        if ((transform.position.x <= limit_x))
        {
            Destroy(gameObject);
        }

        if (moveToBoss)
        {
            dir.z = 0;
            dir = BossAI.S.transform.position - transform.position;
            // Each physics step moves it 50 units along the direction to the boss, measured in the
            // boss transform's axes.
            transform.Translate(dir.normalized * 50, BossAI.S.transform);
        }
    }

    void PlayEff()
    {
        Debug.LogError("play explore eff");
        eff.gameObject.SetActive(true);
        eff.Play(ID_EFF_EXPLORE);
        eff.AnimationCompleted = OnAniCompleted;
    }

    void OnAniCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        // Removes the explosion child once its animation ends.
        Destroy(eff.gameObject);
    }

    public void ChangeAni(string aniId)
    {
        if (ani != null)
            ani.Play(aniId);
        else
            Debug.LogError("Animator is null");
    }

    public void AddAI(Shuttle shuttle)
    { 
        transform.position = shuttle.transform.position;
        ChangeAni(ID_ANI_DROP);
        this.gameObject.AddComponent<ShuttleBulletAI>();
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            ChangeAni(ID_ANI_THROW);
            GlobalObjects.GameMain.playFSM.OnGetSpaceBullet(this.gameObject);
        }
        else if (other.CompareTag("Boss"))
        {
            // A bullet that reaches the boss beyond the camera's right edge disappears without
            // doing damage.
            if (transform.position.x > GameCamera.S.right)
            {
                Destroy(gameObject);
                return;
            }
            BossAI bossAi = other.gameObject.GetComponent<BossAI>();
            // OnDamaged lowers the health bar, and PlayEff spawns the explosion where the bullet
            // was.
            bossAi.OnDamaged();
            BossAI.S.PlayEff(transform.position);
            Destroy(gameObject);
        }
        else if (other.CompareTag("Block"))
        {
            // The bullet is parented to the last stage part so it scrolls with the stage. If there
            // is no part, it is destroyed.
            Transform t = GlobalObjects.GameStage.GetLastStagePartTrans();
            if (t != null)
                transform.parent = t;
            else
                Destroy(gameObject);
        }
        else if (other.CompareTag("Item"))
        {
            StageObject so = other.gameObject.GetComponent<StageObject>();
            // Only enemy or trap items are destroyed, together with the bullet; other items leave
            // both untouched.
            if (GamePlay.isEnemy(so.objType) || GamePlay.isTrap(so.objType))
            {
                so.DestroySelf(false);
                Destroy(gameObject);
            }
        }
    }
}
