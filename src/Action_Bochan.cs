/*
 * Runs a barrier skill for one playable character. A start-up coroutine sets the barrier buff
 * shortly after spawn. Each of two action variants stops the scroll, plays an attack clip and
 * finishes in an end method reached from the clip's completion callback. Start and both action
 * starters call CulPercent first for the level-scaled duration, and Update counts that duration
 * down on the UI timer once SetBerrierTime has stamped the start time. The global barrier flag is
 * shared state: every path sets it and, in this file, only OnDestroy clears it.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;

public class Action_Bochan : ChrAction
{
	private bool startBerrier;
	private float start_action_time;
	Effect eft;

	float percent = 1;
	float max = 10.0f;
	
	/// <summary>
	/// Runs as a coroutine: CulPercent fills percent and max at once, and the barrier flag is set
	/// only after a half-second wait.
	/// </summary>
	IEnumerator Start()
	{
		CulPercent();
		
		yield return new WaitForSeconds(0.5f);
		GamePlay.stage_buff.buff_barrier = true;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (startBerrier == false)
			return;
		
		// Countdown length is (int)(max*percent); for example max 10 and percent 1.5 give 15, so
		// after 3 elapsed seconds the timer shows 12 and at 15 seconds it is hidden and the
		// barrier set.
		if ((int)(Time.fixedTime - start_action_time) - (int)(max*percent) == 0)
		{
			PlayUIManager.S.ShowTimer(false);
			GamePlay.stage_buff.buff_barrier = true;
		}
		else
		{
			PlayUIManager.S.UpdateTimer((int)(max*percent) - (int)(Time.fixedTime - start_action_time));
		}
	}
	
	/// <summary>
	/// Clears the barrier so it does not outlive this component; the UI singleton is null-checked
	/// before the timer is hidden.
	/// </summary>
	void OnDestroy()
	{
		startBerrier = false;
		GamePlay.stage_buff.buff_barrier = false;
		
		if (PlayUIManager.S != null)
			PlayUIManager.S.ShowTimer(false);
	}
	
	public void SetBerrierTime()
	{
		startBerrier = true;
		start_action_time = Time.time;
	}
	
	
	/// <summary>
	/// Skill level defaults to 1 when the character is not in user data; percent scales the base
	/// duration max read from character table entry 500.
	/// </summary>
	void CulPercent()
	{
		int level = 1;
		CharacterData chr = UserData.Instance.FindCharacter(PlayerCharacter.CHR_Bochan);
		if (chr != null)
			level = chr.skillLevel;
		percent = GlobalFunctions.GetChrAddSkill(PlayerCharacter.CHR_Bochan , level);
		max = CharacterManager.S.dic[500].skillmax;
	}

	protected override void ExcutePersonalAction_Type1()
	{
		CulPercent();
		
		play_action = true;
		
		// OnAniFinished removes itself when it runs, so each cast gets one end callback.
		ani.AnimationCompleted += OnAniFinished;
		
		GamePlay.stage_buff.buff_barrier = true;
		GamePlay.StopScroll();
		
		ani.Play("attack_type0");
	}
	protected void ExcutePersonalAction_Type1_End()
	{
		Effect.PlayEffect_FeverLight(gameObject);	
		GlobalObjects.GameStage.DestroyAllTraps(false);
		GlobalObjects.GameStage.ChangeObjsToCoin();
		GamePlay.stage_buff.buff_barrier = true;
				
		ani.Play("Run");
		GamePlay.StartScroll();

		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Bochan , 1);
		
		play_action = false;
		// Hands the body back to physics after the attack.
		rigidbody.isKinematic = false;
	}
	
	protected override void ExcutePersonalAction_Type2()
	{
		CulPercent();
		play_action = true;
		
		ani.AnimationCompleted += OnAniFinished;
		
		GamePlay.stage_buff.buff_barrier = true;
		GamePlay.StopScroll();
		
		ani.Play("attack_type0");
	}
	/// <summary>
	/// Resets super mode and the attack flags, then re-activates super mode with the arguments
	/// (true, false, 1.0f).
	/// </summary>
	protected void ExcutePersonalAction_Type2_End()
	{
		if (eft != null)
			Destroy(eft.gameObject);
		GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
		GlobalObjects.GameMain.playFSM.attack_mode = false;
        GlobalObjects.GameMain.playFSM.super_attack_mode = false;	
		play_action = false;
		
		GamePlay.stage_buff.buff_barrier= true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(true , false , 1.0f);

		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Bochan , 1);
	}
	
	protected override void ExcutePersonalAction_Type3()
	{
		
	}
	protected void ExcutePersonalAction_Type3_End()
	{
		
	}
	
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	void OnAniFinished (tk2dSpriteAnimator ani, tk2dSpriteAnimationClip c) 
	{
		this.ani.AnimationCompleted -= OnAniFinished;
		switch(action_type)
		{
			case 1:
				ExcutePersonalAction_Type1_End();
				break;
			case 2:
				ExcutePersonalAction_Type1_End();
				break;
			case 3:
				ExcutePersonalAction_Type3_End();
				break;
		}
	}
	
    public override void Cancel()
    {
        GlobalFunctions.Log("Try: Cancel Action " + action_type);
        // Only action type 2 has a cancel path here; other types run until their animation
        // completes.
        if (action_type == 2)
        {
            ExcutePersonalAction_Type2_End();
        }
    }
}
