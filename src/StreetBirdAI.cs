/*
 * A bird enemy in the street boss fight. It falls under gravity while moving left at 50. On
 * hitting a block it bounces up or slides, depending on birdType. If the player meets it while
 * pFsm.isFall(false) is true, the player jumps off and the bird homes in on StreetBossAI, damaging
 * it within 100 units. Any other player contact damages the player and removes the bird. The bird
 * is destroyed past the stage's minimum X.
 */
using UnityEngine;

public class StreetBirdAI : MonoBehaviour
{
    private const string ID_ANI_DAMAGE = "bird_damage";
    private const string ID_ANI_SLIP = "bird_slip";
    private const string ID_ANI_ROTATE = "bird_rotate";

    [SerializeField]
    private GameObject pointObj;

    [HideInInspector]
    public BirdType birdType;
    public tk2dSpriteAnimator ani;

    private bool moveToBoss = false;

    private float limit_x;

    private Vector3 dir = Vector3.zero;

    private void Awake()
    {
        moveToBoss = false;

        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        // pointObj is kept only on level 105 while bossTutorialProgress is below 1; otherwise it
        // is destroyed.
        if (GameApp.levelId != 105 || UserData.Instance.baseData.bossTutorialProgress >= 1)
        {
            if (pointObj != null)
                Destroy(pointObj);
        }
    }

    private void Start()
    {
        // The removal limit and the leftward speed are read in Start, after Awake has set up the
        // physics.
        limit_x = Stage.limit_min_x;
        tag = "Missile";
        rigidbody.velocity = new Vector3(-50, 0, 0);
    }

    void FixedUpdate()
    {
        if ((transform.position.x <= limit_x))
        {
            Destroy(gameObject);
        }
        if (moveToBoss)
        {
            dir.z = 0;
            dir = StreetBossAI.S.transform.position - transform.position;
            // Each physics step moves it 25 units toward the boss, in the boss transform's axes.
            transform.Translate(dir.normalized * 25, StreetBossAI.S.transform);

            if (pointObj != null)
                Destroy(pointObj);

            // dir is measured before this step's move. Within 100 units the bird destroys itself
            // and damages the boss; Destroy is deferred, so the Damage call still runs.
            if (dir.magnitude < 100)
            {
                Destroy(this.gameObject);
                StreetBossAI.S.Damage();
            }
        }
    }

    protected void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Core"))
        {
            PlayCharacterFSM pFsm = other.gameObject.GetComponent<PlayCharacterFSM>();
            if (pFsm != null)
            {
                // During the player's personal fade-in the bird simply disappears, and neither
                // side takes damage.
                if (pFsm.in_personal_fadein)
                {
                    Destroy(gameObject);
                    return;
                }

                if (pFsm.isFall(false))
                {
                    Effect.PlayEffect_Destroy2(gameObject);
                    PlayAni(ID_ANI_DAMAGE);
                    // With the collider off and the body kinematic, the bird has no further
                    // collisions or gravity, and FixedUpdate's Translate moves it.
                    GetComponent<BoxCollider>().enabled = false;
                    rigidbody.useGravity = false;
                    rigidbody.isKinematic = true;
                    moveToBoss = true;

                    pFsm.Jump(pFsm.chrInfo.GetJumpSpeed_Attack(), false);
                }
                else
                {
                    pFsm.SetDamaged(true);
                    Destroy(gameObject);
                    // Destroy takes effect at the end of the frame, so the effect can still use
                    // the object here.
                    Effect.PlayEffect_Destroy2(gameObject);
                }
            }
        }
        else if (other.gameObject.CompareTag("Block"))
        {
            // A BIRD_SLIP bird keeps its vertical speed and slides left at 100. Any other type
            // keeps its horizontal speed and bounces up at 700.
            if (birdType == BirdType.BIRD_SLIP)
            {
                Vector3 temp = rigidbody.velocity;
                temp.x = -100;
                rigidbody.velocity = temp;
            }
            else
            { 
                Vector3 temp= rigidbody.velocity;
                temp.y = 700;
                rigidbody.velocity = temp;
            }
        }
    }


    [ContextMenu("PlaySlip")]
    void PlaySlip()
    {
        PlayAni(ID_ANI_SLIP);
    }

    [ContextMenu("PlayRotate")]
    void PlayRotate()
    {
        PlayAni(ID_ANI_ROTATE);
    }

    void PlayAni(string name)
    {
        if (ani != null)
            ani.Play(name);
        else
            Debug.LogError("Bird ani is null");
    }

    /// <summary>
    /// Records the type, which decides how the bird reacts to blocks, and plays the slip or rotate
    /// clip to match.
    /// </summary>
    public void FadeIn(BirdType type)
    {
        birdType = type;
        if (type == BirdType.BIRD_SLIP)
            PlayAni(ID_ANI_SLIP);
        else
            PlayAni(ID_ANI_ROTATE);
    }
}
