/*
 * Runs a boss that fades in, floats up and down near the camera's right edge, and shoots on a
 * repeating timer. Init calls FadeIn, which adds a TweenPosition whose onFinished starts the
 * float, calls Shoot every second and fills the BloodUI bar. Each hit from OnDamaged lowers the
 * bar. When the bar would drop below zero, BloodUI calls OnBossKilled, which stops shooting, moves
 * the boss off screen, hides the bar, tells Shuttle and unloads the boss assets. The static S
 * points at the live instance.
 */
using UnityEngine;
using System.Collections;

public class BossAI : MonoBehaviour
{
    public static BossAI S = null;

    private const string ID_ANI_BULLET = "boss_bullet";
    private const string ID_ANI_MISSILE = "boss_missile";
    private const string ID_ANI_IDLE = "boss_idle";

    public bool isBossAlive = true;
    private bool visibled = false;

    private tk2dSpriteAnimator ani;
    private TweenPosition tp;
    private bool isFadeIn = false;
    private int shoot_cnt = 0;
    private int wait_cnt = 0;

    /// <summary>
    /// posX is recomputed on every read from the camera's right edge, so it follows the camera as
    /// it scrolls.
    /// </summary>
    private float posX
    {
        get
        {
            return GameCamera.S.right - 200;
        }
    }

    private int limit_y1 = 550;
    private int limit_y2 = 660;
    private int init_y = 580;

    void Awake()
    {
        S = this;
        gameObject.tag = "Boss";
        ani = GetComponent<tk2dSpriteAnimator>();
    }

    void Update()
    {
        // tp stays null until AddFloatEff runs. After that, X is pinned every frame so the
        // PingPong tween changes only the height while the camera moves.
        if (tp != null)
            tp.FixedPosX(posX);
    }


    void OnDestroy()
    {
        S = null;
    }




    public void Init()
    {
        FadeIn();
    }

    public void PlayEff(Vector3 pos)
    {
        GameObject effObj = BossManager.S.LoadSpaceBossEff();
        tk2dSpriteAnimator effAni = effObj.GetComponent<tk2dSpriteAnimator>();
        effAni.gameObject.SetActive(true);
        effAni.transform.position = pos;
        effAni.Play();
        // The effect object destroys itself when its animation finishes.
        effAni.AnimationCompleted = delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
            Destroy(effObj);
            return;
        };
    }

    public void OnBossKilled()
    {
        isBossAlive = false;
        TweenPosition tweenPos = GetComponent<TweenPosition>();
        if (tweenPos != null)
            Destroy(tweenPos);
        // The tween component is destroyed first so it cannot overwrite this position. The boss is
        // then parked 250 units right of its float X.
        transform.localPosition = new Vector3(posX + 250, init_y);
        BloodUI.S.Hide();
        Shuttle.S.OnBossKilled();
        GamePlay.boss_mode = false;
        GamePlay.isLevelEnd = false;
        GlobalObjects.GameMain.GetComponent<Quest>().QuestMisson(0.5f, true);
        if (IsInvoking("Shoot"))
            CancelInvoke("Shoot");
        // This destroys every child of BossManager and unloads unused assets.
        BossManager.S.UnLoadBossAsset();

    }

    public void OnDamaged()
    {
        // Damage is treated as a percentage of the bar. A damage of 25 gives -0.25, so four hits
        // take a full bar to exactly 0 (still allowed) and the fifth hit triggers the kill.
        float curAddBlood = -(LevelManager.S.dic[GameApp.levelId].damage / 100f);
        BloodUI.S.UpdateBlood(curAddBlood);
        GetComponent<BlinkSprite>().SetEnable(true);

    }

    IEnumerator YieldDestroy()
    {
        yield return new WaitForSeconds(0.5f);
        MissileTrapManager.ClearAllBossTrap();
    }

    void FadeIn()
    {
        isBossAlive = true;
        ani.Play(ID_ANI_IDLE);

        TweenPosition tweenPos;
        isFadeIn = false;
        PlayUIManager.S.prograss_slider.gameObject.SetActive(false);
        tweenPos = gameObject.AddComponent<TweenPosition>();

        // from and to are equal, so the tween only waits for its delay and its duration. The delay
        // is 8 s in endless mode and 0.8 s otherwise. Then onFinished starts the fight.
        tweenPos.from = new Vector3(posX + 200, 580, 0);
        tweenPos.to = new Vector3(posX + 200, 580, 0);
        tweenPos.method = UITweener.Method.EaseOut;
        tweenPos.style = UITweener.Style.Once;
        tweenPos.duration = 0.5f;
        tweenPos.delay = GameApp.gameMode == GameMode.EndlessMode ? 8 : 0.8f;
        tweenPos.onFinished = delegate(UITweener tt)
        {
            isFadeIn = true;

            AddFloatEff();
            InvokeRepeating("Shoot", 0f, 1f);
            BloodUI.S.ChangeSliderTo(1f);
        };

    }

    private void AddFloatEff()
    {
        // Reuses the TweenPosition added by FadeIn. Reset and the new settings turn it into a 3 s
        // PingPong float.
        tp = GetComponent<TweenPosition>();
        tp.Reset();
        tp.delay = 0f;
        tp.enabled = true;
        Vector3 tempPos = transform.localPosition;
        tp.style = UITweener.Style.PingPong;
        tp.method = UITweener.Method.EaseInOut;
        tp.duration = 3f;
        tp.from = new Vector3(posX, tempPos.y - 10, tempPos.z);
        // The float range runs from 10 units below to 220 units above the height at the moment the
        // float starts.
        tp.to = new Vector3(posX, tempPos.y + 220, tempPos.z);
    }

    void FadeOut()
    {
        // Clearing onFinished keeps the fade-in callback from running again when this move
        // completes.
        UITweener tt = TweenPosition.Begin(gameObject, 1f, new Vector3(posX + 250, init_y));
        tt.onFinished = null;
        if (IsInvoking("Shoot"))
            CancelInvoke("Shoot");
    }

    private void Shoot()
    {
        // When the game is paused the boss fades out, which cancels the repeating call, but the
        // current tick still shoots.
        if (GameApp.isPaused())
            FadeOut();
        // Cycle trace: ticks 1 to 4 fire bullets (shoot_cnt goes 1 to 4). Tick 5 fires missiles
        // and sets wait_cnt to 2. Ticks 6 and 7 are used up by the wait. Tick 8 starts the bullets
        // again, so one cycle takes seven seconds.
        if (shoot_cnt < 4)
            ShootBullets();
        else
            ShootMissle();
    }

    private void ShootBullets()
    {
        if (wait_cnt > 0)
        {
            wait_cnt--;
            return;
        }
        if (!ani.CurrentClip.name.Equals(ID_ANI_BULLET))
            ani.Play(ID_ANI_BULLET);
        shoot_cnt++;
        float y = transform.position.y;
        float x = transform.position.x;
        // Each bullet spawns 80 units left of the boss, at its height.
        MissileTrapManager.AddTrap_BossBullet(x - 80, y);
    }

    private void ShootMissle()
    {
        if (!ani.CurrentClip.name.Equals(ID_ANI_MISSILE))
            ani.Play(ID_ANI_MISSILE);

        wait_cnt = 2;
        shoot_cnt = 0;
        float y = transform.position.y;
        // Two missiles start at the boss's height, one with an argument of -90 and one with 90.
        MissileTrapManager.AddTrap_BossMissile(y, -90);
        MissileTrapManager.AddTrap_BossMissile(y, 90);
    }

}
