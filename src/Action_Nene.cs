/*
 * Runs a trap-clearing attack whose types 1 and 2 behave the same. Scrolling stops and
 * attack_type1 plays. A frame event in the clip destroys traps through the pets' routine with a
 * fever-light effect. Clip completion resumes running, turns on the coin buff, converts stage
 * objects to coins and restores physics. Both animation handlers unsubscribe themselves, so each
 * cast triggers them once.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class Action_Nene : ChrAction
{
    float percent = 1;
    

    /// <summary>
    /// Level-scaled percent for this character, using level 1 when it is absent from user data.
    /// </summary>
    void CulPercent()
    {
        int level = 1;
        CharacterData chr = UserData.Instance.FindCharacter(PlayerCharacter.CHR_Nene);
        if (chr != null)
            level = chr.skillLevel;
        percent = GlobalFunctions.GetChrAddSkill(PlayerCharacter.CHR_Nene , level);
    }

	protected override void ExcutePersonalAction_Type1()
	{
	    CulPercent();
	    
		play_action = true;
		
		ani.AnimationCompleted += OnAniFinished;
        ani.AnimationEventTriggered += OnAniTrigger;
        
		GamePlay.StopScroll();
		
		ani.Play("attack_type1");
	}
	protected void ExcutePersonalAction_Type1_End()
	{
		ani.Play("Run");
		GamePlay.StartScroll();
		GamePlay.stage_buff.buff_to_coin = true;
		GlobalObjects.GameStage.ChangeObjsToCoin();
		
		play_action = false;
		// Setting isKinematic false hands the body back to physics after the attack.
		rigidbody.isKinematic = false;
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Nene , 1);
	}
	protected override void ExcutePersonalAction_Type2()
	{
        CulPercent();

		play_action = true;
		
        ani.AnimationCompleted += OnAniFinished;
        ani.AnimationEventTriggered += OnAniTrigger;
        
		GamePlay.StopScroll();
		
		ani.Play("attack_type1");

	}
	protected void ExcutePersonalAction_Type2_End()
	{
		ani.Play("Run");
		GamePlay.StartScroll();
		GamePlay.stage_buff.buff_to_coin = true;
		GlobalObjects.GameStage.ChangeObjsToCoin();
		
		play_action = false;
		rigidbody.isKinematic = false;
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Nene , 1);
	}
	
	protected override void ExcutePersonalAction_Type3()
	{
		// Type 3 uses the level-1 value rather than the player's skill level.
		percent = GlobalFunctions.GetChrAddSkill(PlayerCharacter.CHR_Nene , 1);
		
		

		play_action = true;
	}
	protected void ExcutePersonalAction_Type3_End()
	{
		rigidbody.isKinematic = false;
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Nene , 1);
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
                ExcutePersonalAction_Type2_End();
                break;			
        }
    }
    /// <summary>
    /// Removes itself first, so only the first frame event of a cast destroys traps.
    /// </summary>
    void OnAniTrigger(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int value)
    {
        this.ani.AnimationEventTriggered -= OnAniTrigger;
        
        Effect.PlayEffect_FeverLight(gameObject);
        GlobalObjects.GameStage.DestroyAllTrapByPets();
    }
}
