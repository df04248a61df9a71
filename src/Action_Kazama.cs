/*
 * Runs three trap-breaking attacks, each of which pauses scrolling and plays its own clip. In
 * types 1 and 2, a frame event in the clip (OnAniTrigger) destroys all traps with a heart effect.
 * Clip completion (OnAniFinished) dispatches to the matching end method. That method destroys one
 * trap found within a radius that grows with the type (170, 270, 370), resumes running and records
 * the skill use. Both handlers unsubscribe themselves, so each fires once per cast.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class Action_Kazama : ChrAction
{
	float start_action_time;

	protected override void ExcutePersonalAction_Type1()
	{
        ani.AnimationCompleted += OnAniFinished;
        ani.AnimationEventTriggered += OnAniTrigger;
        
		play_action = true;
		GamePlay.StopScroll();		
		ani.Play("attack_type0");
		
		Effect.PlaySound("SND_ATTACK_SW" , 1.0f , 1.0f , false);
	}
	/// <summary>
	/// Only type 1 also converts stage objects to coins and turns on the coin buff.
	/// </summary>
	protected void ExcutePersonalAction_Type1_End()
	{
		GameObject obj = GlobalObjects.GameStage.FindTraps(transform.position , 170.0f);
		if (obj != null)
		{
		    Effect.PlaySound("SND_SHIN_ATTACK" , 1.0f , 1.0f , false);
			StageObject stObj = obj.GetComponent<StageObject>();
			stObj.DestroySelf(false);
		}
	
		GlobalObjects.GameStage.ChangeObjsToCoin();
		GamePlay.stage_buff.buff_to_coin = true;
	
		ani.Play("Run");
		GamePlay.StartScroll();
		
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Kazama , 1);
		
		play_action = false;
	}
	protected override void ExcutePersonalAction_Type2()
	{
		ani.AnimationCompleted += OnAniFinished;
		
		play_action = true;
		
		GamePlay.StopScroll();
		
		ani.Play("attack_type1");
		ani.AnimationEventTriggered += OnAniTrigger;
	}
	protected void ExcutePersonalAction_Type2_End()
	{
		GameObject obj = GlobalObjects.GameStage.FindTraps(transform.position , 270.0f);
		if (obj != null)
		{
			StageObject stObj = obj.GetComponent<StageObject>();
			stObj.DestroySelf(false);
		}
		
		ani.Play("Run");
		GamePlay.StartScroll();

		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Kazama , 1);
		
		play_action = false;
	}
	
	protected override void ExcutePersonalAction_Type3()
	{
        ani.AnimationCompleted += OnAniFinished;
        
		play_action = true;
		
		GamePlay.StopScroll();
		
		ani.Play("attack_type2");
	}
	protected void ExcutePersonalAction_Type3_End()
	{
		GameObject obj = GlobalObjects.GameStage.FindTraps(transform.position , 370.0f);
		if (obj != null)
		{
			StageObject stObj = obj.GetComponent<StageObject>();
			stObj.DestroySelf(false);
		}
		
		ani.Play("Run");
		GamePlay.StartScroll();

        RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Kazama , 1);

        play_action = false;
	}
	
	/// <summary>
	/// Synchronized takes a lock on this instance for the call; the handler unsubscribes first, so
	/// a repeated completion does not run the end method twice.
	/// </summary>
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
				ExcutePersonalAction_Type2_End();
				break;			
			case 3:
				ExcutePersonalAction_Type3_End();
				break;
		}
	}
	
	void OnAniTrigger(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int value)
	{
        this.ani.AnimationEventTriggered -= OnAniTrigger;
		
        Effect.PlayEffect_Heart(gameObject);
        GlobalObjects.GameStage.DestroyAllTraps(true);
	}
}
