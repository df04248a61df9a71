/*
 * A missile trap that warns, then flies in from the right and either hits or is stomped by the
 * player. init places it and caches its sprite. Fire resets x and z to that start, keeps the
 * current y and starts the warning. FixedUpdate launches the trap once it is on screen, swaps the
 * warning sound for the fire sound after 1.3 seconds and destroys the trap past the left edge. A
 * collision ends in a stomp that may drop a coin, a used-up barrier, or damage.
 */
using UnityEngine;

public class MotoTrap : MonoBehaviour {

	Vector3 init_pos;

	bool visibled;
	bool fire_ready;
	float fire_ready_time;

	tk2dSprite sprite;

	AudioSource snd;

	public void init(Vector3 pos)
	{
		this.init_pos = this.transform.position = pos;
		this.sprite = GetComponentInChildren<tk2dSprite>();
		this.tag = "Missile";
	}

	/// <summary>
	/// Nothing runs until Fire sets visibled; action-mask and fever modes remove the trap at once.
	/// </summary>
	void FixedUpdate () {
		
		if (visibled && !GameApp.isPaused()) {

            if (GlobalObjects.GameMain.isActionMask() || GlobalObjects.GameMain.isFeverMode()) {
                Hide();
                return;
            }

            // Velocity is reassigned on every step once the trap is left of the right edge, so
            // each step starts again from (-320, -250).
            if (this.transform.localPosition.x < GameCamera.S.right){
				this.rigidbody.isKinematic = false;
				this.rigidbody.useGravity = true;
				this.rigidbody.velocity = new Vector3(-320, -250, 0);

			}
			// While the warning runs, the early return skips the left-edge check, so the trap is
			// not removed in the first 1.3 seconds.
			if (fire_ready){
				if (Time.fixedTime - fire_ready_time >=  1.3f){
					if (snd != null)
					{
						snd.Stop();
					}
					fire_ready = false;
					Effect.PlaySound("SND_ROBO_FIRE", 1.0f);
				}
				return ;
			}
			if (this.transform.position.x < GameCamera.S.left) {
				Hide();
			}
		}
	}

	public void Fire(){

		float y = this.transform.position.y;
		this.transform.position = new Vector3(init_pos.x, y, init_pos.z);
		this.collider.enabled = true;
		this.visibled = true;
		this.sprite.gameObject.transform.localScale = new Vector3(1 , 1 , 1);
		this.fire_ready = true;
		this.fire_ready_time = Time.fixedTime;
		EffectWarning(y);
	}

	void OnCollisionExit(Collision other)
	{
		if (other.gameObject.CompareTag("Pet"))
		{
			BoxCollider c = GetComponent<BoxCollider>();
			if (c != null)
			{
				c.center = new Vector3(-5, 0 , 0);
				c.size = new Vector3(100, 60, 300);
			}
		}
	}

	/// <summary>
	/// A pet flattens the box to 1 unit tall, 30 below center; OnCollisionExit restores 100×60×300.
	/// </summary>
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag("Pet"))
		{
			BoxCollider c = GetComponent<BoxCollider>();
			if (c != null)
			{
				c.center = new Vector3(-5, -30 , 0);
				c.size = new Vector3(100, 1, 300);
			}
		}

        // In any attack, super or personal-action mode, the player destroys the trap on contact
        // and no other check runs.
        if (GlobalObjects.GameMain.playFSM.super_attack_mode || GlobalObjects.GameMain.playFSM.attack_mode
            || GlobalObjects.GameMain.playFSM.super_mode || GlobalObjects.GameMain.playFSM.in_personal_action)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                Hide();
            }

            return;
        }

		if (!other.gameObject.CompareTag("Player"))
        
        {
			return ;
        }
			
		PlayCharacterFSM ch = other.gameObject.GetComponent<PlayCharacterFSM>();
		if (ch != null)
		{
			// A stomp needs a falling player whose collider center is at or above the trap's.
			if (ch.isFall(false))
			{
				if (other.collider.bounds.center.y >= collider.bounds.center.y)
				{
					RunningRecorder.S.AddMotor(GlobalObjects.GameMain.playerChar, 1);
					ch.Attack();
					Effect.PlayEffect_Destroy2(this.gameObject);
					SoundManager.S.PlaySnd(StageObjectType.ENEMY9);
					CreateCoinPro(this.gameObject, true, true);
					return;
				}
			}

            // The barrier is used up instead of taking damage and grants 3 seconds of super mode.
            if (GamePlay.stage_buff.buff_barrier)
            {
                Hide();
                GamePlay.stage_buff.buff_barrier = false;
                GlobalObjects.GameMain.playFSM.ActiveSuperMode(true, false, 3f);
            }
            else
            {
                ch.SetDamaged(true);
                Hide();
            }
            return;
		}	
		
		CreateCoinPro(this.gameObject, true, true);
	}

	public void Hide(){
		GameObject.Destroy(this.gameObject);
	}

	void EffectWarning(float y){
		snd = Effect.PlaySound("SND_WARNING", 1.0f);

		Effect eff = Effect.MakeAni();
		eff.transform.localScale = new Vector3(2 ,2 , 1);

		Vector3 v = new Vector3( GameCamera.S.right, y , init_pos.z);
		eff.PlayEffect(v, "warning", false);

		Effect eff2 = Effect.MakeAni();
		v = new Vector3( GameCamera.S.right + 60, y , init_pos.z + 0.1f);
		eff2.transform.localScale = new Vector3(1.3f ,0.2f , 1);
		eff2.PlayEffect(v, "warning_line", false);
	}

	void OnTweenFinished(UITweener tween){
		Hide();
	}

	public void CreateCoinPro(GameObject go, bool destroyOnfinish = true, bool isAI = false)
	{
		// rand is 0 to 99, so burst_coin acts as a percent: 30 drops a coin on 30 of 100 rolls.
		int rand = Random.Range(0, 100);
        int burst = CharacterManager.S.dic[(int)GlobalObjects.GameMain.playerChar].burst_coin;
        if (rand < burst)
		{
            CreateCoin(gameObject,true, true);
        }
		else
		{
            Hide();
		}
	}
	public void CreateCoin(GameObject go, bool destroyOnfinish = true, bool isAI = false)
	{

		// The coin takes the trap's parent and position, so it stays after the trap is destroyed;
		// AI coins get no collider but get TrapCoinAI.
		GameObject coin = GameObjPool.S.GetStageObj();
		coin.name = "trap coin";
		coin.transform.parent = go.transform.parent;
		coin.transform.position = go.transform.position;
		coin.transform.localEulerAngles = go.transform.localEulerAngles;

		coin.renderer.enabled = true;
		coin.collider.enabled = !isAI;
		coin.tag = "Item";
		
		tk2dSpriteAnimator coin_anim_sprite = coin.GetComponent<tk2dSpriteAnimator>();
		coin_anim_sprite.Play("coin_15");
		StageObject coinStageObject = coin.GetComponent<StageObject>();
		coinStageObject.objType = StageObjectType.COIN15;
		coinStageObject.point = 4;

		if (destroyOnfinish)
		{
			Hide();
		}

		if (isAI)
		{
			coin.AddComponent<TrapCoinAI>();
		}
	}
}
