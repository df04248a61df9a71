/*
 * Runs two timed super-attack variants that enable the magnet buff and super mode for max*percent
 * seconds, checked in Update against Time.fixedTime. When time runs out, the end method clears the
 * attack flags and the magnet, records the skill use and plays a return clip. Only after that clip
 * completes does OnAniFinished turn super mode off and resume the Run clip. Type 1 also shows a
 * tornado effect and its return effect.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class Action_ShinChan : ChrAction
{
	float start_action_time;
	float percent;
	
	float max = 10.0f;
	
	// Update is called once per frame
	void Update () 
	{
		if (play_action == false)
			return;
		
		if (action_type == 1)
		{
			// For example max 10 and percent 1.5 end the action after 15 seconds; the end method
			// sets play_action false, so this fires once.
			if (Time.fixedTime - start_action_time >= max*percent)
				ExcutePersonalAction_Type1_End();
		}
		else if (action_type == 2)
		{
			if (Time.fixedTime - start_action_time >= max*percent)
				ExcutePersonalAction_Type2_End();
		}
		
		// Pets' coin conversion runs on every eighth frame while the action is active.
		if (Time.frameCount % 8 == 0)
		{
	        GlobalObjects.GameStage.ChangeObjsToCoinByPets();
		}
	}
	
	/// <summary>
	/// Uses the default character's level and base duration (table entry 100), with level 1 if it
	/// is not in user data.
	/// </summary>
	void CulPercent()
	{
		int level = 1;
		CharacterData chr = UserData.Instance.FindCharacter(PlayerCharacter.CHR_DEFAULT);
		if (chr != null)
			level = chr.skillLevel;
		percent = GlobalFunctions.GetChrAddSkill(PlayerCharacter.CHR_DEFAULT , level);
		max = CharacterManager.S.dic[100].skillmax;
	}
	
	protected override void ExcutePersonalAction_Type1()
	{
		CulPercent();
		
		play_action = true;
		start_action_time = Time.time;
		ani.Play("attack_type0");
		Effect.ShowTornadoEffect(transform);

		GlobalObjects.GameMain.playFSM.attack_mode = true;
		GlobalObjects.GameMain.playFSM.super_attack_mode = true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(false , false , 10.0f);
		
		GamePlay.stage_buff.buff_mag = true;
	}
	protected void ExcutePersonalAction_Type1_End()
	{
		GlobalFunctions.Log("ExcutePersonalAction_Type1_End");
		GlobalObjects.GameMain.playFSM.attack_mode = false;
		GlobalObjects.GameMain.playFSM.super_attack_mode = false;
				
		Effect.ShowTornadoReturnEffect(transform);
		
		ani.Play("attack_type0_return");
		// Completion of the return clip calls OnAniFinished, which deactivates super mode and
		// plays Run.
		ani.AnimationCompleted += OnAniFinished;
		
		play_action = false;

		GamePlay.stage_buff.buff_mag = false;
		GlobalObjects.GameStage.DeactiveMagneticField(false);
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_DEFAULT , 1);
	}

	protected override void ExcutePersonalAction_Type2()
	{
		CulPercent();
		
		play_action = true;
		start_action_time = Time.time;
        ani.Play("attack_type1");

		GlobalObjects.GameMain.playFSM.attack_mode = true;
		GlobalObjects.GameMain.playFSM.super_attack_mode = true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(false , false , 10.0f);
		
		GamePlay.stage_buff.buff_mag = true;
	}
	protected void ExcutePersonalAction_Type2_End()
	{
		GlobalObjects.GameMain.playFSM.attack_mode = false;
		GlobalObjects.GameMain.playFSM.super_attack_mode = false;
		
		ani.Play("attack_type1_return");
		ani.AnimationCompleted += OnAniFinished;
		
		play_action = false;
		
		GamePlay.stage_buff.buff_mag = false;
		GlobalObjects.GameStage.DeactiveMagneticField(false);
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_DEFAULT , 1);
	}
	
	protected override void ExcutePersonalAction_Type3()
	{
	}
	protected void ExcutePersonalAction_Type3_End()
	{
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_DEFAULT , 1);
	}
	
	
	/// <summary>
	/// Synchronized takes a lock on this instance for the call, and the handler unsubscribes before
	/// acting, so super mode is deactivated once per end.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	void OnAniFinished (tk2dSpriteAnimator ani, tk2dSpriteAnimationClip c) 
	{
		this.ani.AnimationCompleted -= OnAniFinished;
		switch(action_type)
		{
			case 1:
                GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
                this.ani.Play("Run");
				break;
			case 2:
                GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
                this.ani.Play("Run");
				break;
		}
	}
}
