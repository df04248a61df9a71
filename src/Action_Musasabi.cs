/*
 * Handles one character's skill, where only type 2 has an active path. It pauses scrolling, plays
 * attack_type1, immediately destroys a trap found within 70 units, and resumes running when the
 * clip completes. Update holds timers that end type 1 after one second and type 3 after two. It
 * also runs pets' coin conversion every eighth frame, all only while play_action is true.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class Action_Musasabi : ChrAction
{
	float start_action_time;
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (play_action == false)
			return;
		
		if (action_type == 1)
		{
			if (Time.time - start_action_time >= 1.0f)
				ExcutePersonalAction_Type1_End();
		}
		else if (action_type == 3)
		{
			if (Time.time - start_action_time >= 2.0f)
				ExcutePersonalAction_Type3_End();
		}
		
        if (Time.frameCount % 8 == 0)
		    GlobalObjects.GameStage.ChangeObjsToCoinByPets();
	}

	protected override void ExcutePersonalAction_Type1()
	{
	}
	protected void ExcutePersonalAction_Type1_End()
	{
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Shin_Musasabi , 1);
	}
	protected override void ExcutePersonalAction_Type2()
	{
		ani.AnimationCompleted += OnAniFinished;
		
		play_action = true;
		
		GamePlay.StopScroll();
		
		ani.Play("attack_type1");
		// The trap is destroyed as the attack starts, not when the clip finishes, and DestroySelf
		// is passed true here while the other trap-breaking calls in these files pass false.
		GameObject obj = GlobalObjects.GameStage.FindTraps(transform.position , 70.0f);
		if (obj != null)
		{
			StageObject stObj = obj.GetComponent<StageObject>();
			stObj.DestroySelf(true);
		}
	}
	protected void ExcutePersonalAction_Type2_End()
	{
		ani.Play("Run");
		GamePlay.StartScroll();
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Shin_Musasabi , 1);
		
		play_action = false;
	}
	
	protected override void ExcutePersonalAction_Type3()
	{

	}
	protected void ExcutePersonalAction_Type3_End()
	{
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Shin_Musasabi , 1);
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
				ExcutePersonalAction_Type2_End();
				break;
		}
	}
}
