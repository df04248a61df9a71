/*
 * Runs the space shuttle that drops bullets during the boss fight. Init runs FadeIn only once per
 * state change. FadeIn adds an entry tween and calls ThrowBullets every 4 s, starting after 2 s.
 * Each throw loads a bullet through BossManager and passes this shuttle to ShuttleBullet.AddAI.
 * BossAI calls OnBossKilled, which tweens the shuttle away and cancels the throwing.
 */
using UnityEngine;

public class Shuttle : MonoBehaviour
{
    public static Shuttle S = null;
    public enum State
    {
        FADEIN,
        FAEOUT
    }

    private Transform _cachedTransform = null;
    /// <summary>
    /// state stops a second Init from adding another tween and another repeating ThrowBullets.
    /// </summary>
    private State state = State.FAEOUT;

    private float posX
    {
        get
        {
            return GameCamera.S.left + 200;
        }
    }

    private int init_y = 800;//shuttle 在画面中的y值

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

    Vector3 pos
    {
        get
        {
            return new Vector3(posX,
                                init_y,
                                0);
        }
    }

    void Awake()
    {
        S = this;
    }

    void OnDestroy()
    {
        S = null;
    }

    void Update()
    {
        // The world position is rewritten every frame from the camera's left edge, keeping the
        // shuttle at a height of 800.
        transform.position = pos;
    }

    public void Init()
    {
        if (state != State.FADEIN)
            FadeIn();
    }

    private void FadeIn()
    {
        state = State.FADEIN;

        TweenPosition tweenPos;
        tweenPos = gameObject.AddComponent<TweenPosition>();
        tweenPos.from = new Vector3(posX - 200, 850, 0);
        tweenPos.to = new Vector3(posX, 850, 0);
        tweenPos.method = UITweener.Method.EaseOut;
        tweenPos.style = UITweener.Style.Once;
        tweenPos.duration = 2f;
        tweenPos.delay = 1.0f;
        InvokeRepeating("ThrowBullets", 2f, 4f);

    }

    private void FadeOut()
    {
        state = State.FAEOUT;
        TweenPosition.Begin(gameObject, 1f, new Vector3(posX - 100, init_y));
        if (IsInvoking("ThrowBullets"))
            CancelInvoke("ThrowBullets");
    }

    public void OnBossKilled()
    {
        FadeOut();
    }

    //控制飞机丢子弹的方法
    private void ThrowBullets()
    {
        // No bullet is thrown while the game is paused, while scrolling is disabled, or once the
        // boss is dead. BossAI.S must exist at that point.
        if (GameApp.isPaused() || !GamePlay.isEnableScroll() || !BossAI.S.isBossAlive)
            return;

        GameObject temp = BossManager.S.LoadSpaceShuttleBullet();
        if (temp != null)
        {
            ShuttleBullet shtb = temp.GetComponent<ShuttleBullet>();
            if (shtb != null)
                shtb.AddAI(this);
        }
        else
        {
            Debug.LogError("bullet is null");
        }
    }

}
