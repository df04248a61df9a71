/*
 * Runs a timed coin-run skill (type 1) and a hold-to-continue attack (type 2). Type 1 enables
 * super attack mode, and Update converts objects to coins until max*percent seconds pass or the
 * character leaves the ground. Type 2 stays active only while the jump input is held. Each end
 * method clears the attack flags, records the skill use and goes back to the Run clip (type 1 only
 * when landed), and Cancel reaches the same end methods.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class Action_Masao : ChrAction
{
	float start_action_time;

    float percent = 1;
    float max = 6;

	// Update is called once per frame
	void Update () 
	{
		if (play_action == false)
			return;
        
		PlayCharacterFSM playFSM = GlobalObjects.GameMain.playFSM;
		if (action_type == 1)
		{
            // Coin conversion is skipped while jump is pressed or while petChangeHighscore is set.
            if (playFSM.pushed_jumping == false && GlobalObjects.GameMain.petChangeHighscore == false)
		        GlobalObjects.GameStage.ChangeObjsToCoin(300);

            // Leaving the ground ends type 1 at once; otherwise, for example, max 6 and percent
            // 1.5 end it after 9 seconds.
            if (Time.time - start_action_time >= max * percent || playFSM.isLanding == false)
			{
			    ExcutePersonalAction_Type1_End();
				playFSM.pushed_actionend = false;
			}

		    if (Time.frameCount % 8 == 0)
                GlobalObjects.GameStage.ChangeObjsToCoinByPets();
		}
		else if (action_type == 2)
		{
			if (GlobalObjects.GameMain.playFSM.pushed_jumping == false)
				ExcutePersonalAction_Type2_End();
		}
	}
	
	void CulPercent()
	{
		int level = 1;
		CharacterData chr = UserData.Instance.FindCharacter(PlayerCharacter.CHR_Masao);
		if (chr != null)
			level = chr.skillLevel;
		percent = GlobalFunctions.GetChrAddSkill(PlayerCharacter.CHR_Masao , level);
		// Base duration comes from table entry 600; level defaults to 1 when the character is
		// absent from user data.
		max = CharacterManager.S.dic[600].skillmax;
	}

	protected override void ExcutePersonalAction_Type1()
	{
	    CulPercent();
	    
		start_action_time = Time.time;
		play_action = true;
		ani.Play("attack_type1");
		
		GlobalObjects.GameMain.playFSM.attack_mode = true;
		GlobalObjects.GameMain.playFSM.super_attack_mode = true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(false , false , 3.0f);
		
		Effect.ShowTwinkleEffect(transform);
		
		GlobalObjects.GameStage.ChangeObjsToCoinByPets();
	}
	protected void ExcutePersonalAction_Type1_End()
	{
		GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
		GlobalObjects.GameMain.playFSM.attack_mode = false;
        GlobalObjects.GameMain.playFSM.super_attack_mode = false;
		play_action = false;
		
		// Super mode is turned off and then re-activated with (true, false, 1.0f), unlike the
		// (false, false, 3.0f) used at start.
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(true , false , 1.0f);
		
		Effect.HideTwinkleEffect(transform);

        RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Masao , 1);
		
        if (GlobalObjects.GameMain.playFSM.isLanding)
            ani.Play("Run");
	}


	protected override void ExcutePersonalAction_Type2()
	{
		play_action = true;
		ani.Play("attack_type0");
		
		GlobalObjects.GameMain.playFSM.attack_mode = true;
        GlobalObjects.GameMain.playFSM.super_attack_mode = true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(false , false , 1.0f);
	}
	protected void ExcutePersonalAction_Type2_End()
	{
		// OnAniFinished, added here, sets play_action false again on the next clip completion and
		// plays Run if the character has landed.
		ani.AnimationCompleted += OnAniFinished;
		GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
		GlobalObjects.GameMain.playFSM.attack_mode = false;
        GlobalObjects.GameMain.playFSM.super_attack_mode = false;
		play_action = false;
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Masao , 1);
		
        ani.Play("Run");
	}
	
	protected override void ExcutePersonalAction_Type3()
	{

	}
	protected void ExcutePersonalAction_Type3_End()
	{
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Masao , 1);
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	void OnAniFinished (tk2dSpriteAnimator ani, tk2dSpriteAnimationClip c) 
	{
		this.ani.AnimationCompleted -= OnAniFinished;
		switch(action_type)
		{
			case 1:
				break;
			case 2:
				play_action = false;
				if (GlobalObjects.GameMain.playFSM.isLanding)
                    this.ani.Play("Run");
				break;	
			case 3:
				break;	
		}
	}
	
    /// <summary>
    /// Cancel ends type 1 or type 2 through the normal end methods, so the skill use is still
    /// recorded.
    /// </summary>
    public override void Cancel()
    {
        GlobalFunctions.Log("Try: Cancel Action " + action_type);
        if (action_type == 1)
        {
            ExcutePersonalAction_Type1_End();
        }
        else if (action_type == 2)
        {
            ExcutePersonalAction_Type2_End();
        }
    }
}
