/*
 * Drives a flying magnet skill. Both variants lift the character to height 600 with gravity off,
 * attach a dash effect, enable the magnetic field and the magnet buff, and clear ground, holes and
 * traps. Update ends type 1 after 13 seconds and type 2 after max*percent seconds, calling the
 * matching end method. That end method restores gravity and run speed, plays the landing clip and
 * records the skill use. While the action is active, the ground is cleared and pets' coin
 * conversion runs every eighth frame, and fever mode or level end tears the action down early.
 */
using UnityEngine;

public class Action_Himawari : ChrAction
{
	private float start_action_time;
	
	float percent;
    GameObject effectObj;
	
	float max = 10.0f;
	
	// Update is called once per frame
	void Update () 
	{
		// play_action is the gate: each end path sets it false, which stops Update from calling an
		// end method again on the next frame.
		if (play_action == false)
			return;

        if (action_type == 1)
        {
            if (Time.fixedTime - start_action_time >= 13.0f)
                ExcutePersonalAction_Type1_End();
        }
        else if (action_type == 2)
        {
            // For example max 10 and percent 1.2 end type 2 after 12 seconds.
            if (Time.fixedTime - start_action_time >= max * percent)
                ExcutePersonalAction_Type2_End();
        }
		
		if (Time.frameCount % 8 == 0)
		{
			ClearGround();
	        GlobalObjects.GameStage.ChangeObjsToCoinByPets();
		}

        // Early teardown path: unlike the end methods it does not restore run speed, change the
        // FSM state or play an animation, and it records no skill use.
        if (GlobalObjects.GameMain.isFeverMode() || GamePlay.isLevelEnd)
        {
            DisposeEff();

            GlobalObjects.GameMain.playFSM.attack_mode = false;
            GlobalObjects.GameMain.playFSM.super_attack_mode = false;
            GlobalObjects.GameMain.playFSM.SetUseGravity(true); //중력
            play_action = false;

            GamePlay.stage_buff.buff_mag = false;
            GlobalObjects.GameStage.DeactiveMagneticField(false); //자성장

            ClearGround();
        }
	}
	
	void ClearGround()
	{
		// Keeps buff_mag in step with play_action, so it stays off once the action has ended.
		GamePlay.stage_buff.buff_mag = play_action;
		GlobalObjects.GameStage.ResetGround();
		GlobalObjects.GameStage.FillStageHoles();
		GlobalObjects.GameStage.DestroyAllTraps(false);
	}

	/// <summary>
	/// Reads the skill level and base duration of the default character (table entry 100), using
	/// level 1 if it is missing from user data.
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
		ani.Play("attack_type1");
        MakeEff();

		GlobalObjects.GameMain.playFSM.attack_mode = true;
        GlobalObjects.GameMain.playFSM.super_attack_mode = true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(false , false , 2000.0f);
		GlobalObjects.GameMain.playFSM.SetUseGravity(false); //중력
		
        GlobalObjects.GameStage.ActiveMagneticField(130);
		
		// With gravity switched off just before, the raised y position holds until an end path
		// turns gravity back on.
		Vector3 pos =transform.position;
		pos.y = 600.0f;
		transform.position = pos;
		
		GamePlay.SetFullSpeedMode(false);
		
		GamePlay.stage_buff.buff_mag = true;

		ClearGround();
	}
	protected void ExcutePersonalAction_Type1_End()
	{
		Debug.Log("ExcutePersonalAction_Type1_End");
		DisposeEff();

        // Restores run speed from GamePlay.LAST_SPEED.
        GamePlay.run_speed = GamePlay.LAST_SPEED;
		GlobalObjects.GameMain.playFSM.attack_mode = false;
		GlobalObjects.GameMain.playFSM.super_attack_mode = false;
        GlobalObjects.GameMain.playFSM.SetUseGravity(true); //중력
        GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.InAir;
        ani.Play("JumpDown");
		
        play_action = false;
		
		GamePlay.stage_buff.buff_mag = false;
		GlobalObjects.GameStage.DeactiveMagneticField(false);
		
		RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Himawari , 1);
		
		ClearGround();

        // Leaves action_type at 2 after a type 1 run finishes.
        action_type = 2;
	}

	protected override void ExcutePersonalAction_Type2()
	{
		CulPercent();
		
		play_action = true;
		start_action_time = Time.time;
		ani.Play("attack_type1");
		MakeEff();
		
		GlobalObjects.GameMain.playFSM.attack_mode = true;
        GlobalObjects.GameMain.playFSM.super_attack_mode = true;
		GlobalObjects.GameMain.playFSM.ActiveSuperMode(false , false , 2000.0f);
		
        GlobalObjects.GameStage.ActiveMagneticField(13);
		
		GlobalObjects.GameMain.playFSM.SetUseGravity(false); //중력
		
		Vector3 pos =transform.position;
		pos.y = 600.0f;
		transform.position = pos;
		
		GamePlay.SetFullSpeedMode(false);
		
		GamePlay.stage_buff.buff_mag = true;

		ClearGround();
	}
	protected void ExcutePersonalAction_Type2_End()
	{
        GlobalFunctions.Log("ExcutePersonalAction_Type2_End");
        DisposeEff();

		GamePlay.run_speed = GamePlay.LAST_SPEED;
		GlobalObjects.GameMain.playFSM.attack_mode = false;
		GlobalObjects.GameMain.playFSM.super_attack_mode = false;
        GlobalObjects.GameMain.playFSM.SetUseGravity(true); //중력
		GlobalObjects.GameStage.DeactiveMagneticField(false);
        GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.InAir;
        ani.Play("JumpDown");

        play_action = false;

        GamePlay.stage_buff.buff_mag = false;
        GlobalObjects.GameStage.DeactiveMagneticField(false);

        RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Himawari, 1);

        ClearGround();

    }
    
    /// <summary>
    /// Spawns the dash effect 180 units behind on x and 10 further on z, then parents it to the
    /// character so it follows the flight; the scale is set to 1 after parenting.
    /// </summary>
    void MakeEff()
    {
		Vector3 pos = transform.position;
		pos.x -= 180.0f;
		pos.z += 10.0f;
        Effect eff = Effect.MakeAni();
		eff.PlayEffect( pos , "dash" , false);
		effectObj = eff.gameObject;
		
		effectObj.transform.parent = transform;
		effectObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }
    
    /// <summary>
    /// Clearing the reference after destroying lets the next MakeEff hold a fresh effect.
    /// </summary>
    void DisposeEff()
    {
        Destroy(effectObj);
        effectObj = null;
    }
	
	protected override void ExcutePersonalAction_Type3()
	{
        play_action = true;
	}
	protected void ExcutePersonalAction_Type3_End()
	{
        play_action = false;
	}
}
