/*
 * Times a super-mode attack. ExcutePersonalAction_Type1 or Type2 refreshes the skill multiplier
 * and picks a duration of 7 seconds in space mode or 0.1 seconds elsewhere. It then turns on the
 * FSM's attack and super modes and, in space mode, fires the space action. Update ends the action
 * once the elapsed time reaches ATTACK_TIME times the multiplier. The matching End method clears
 * the flags, records the skill and hooks OnAniFinished, which leaves super mode and plays Run.
 * Type3 only sets the duration and never sets play_action.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Action_ShinChan_Astronaut : ChrAction {

    float start_action_time;
    /// <summary>
    /// Multiplier applied to ATTACK_TIME in Update; stays 1 until CulPercent runs.
    /// </summary>
    float percent = 1f;

    float ATTACK_TIME = 7.0f;

    /// <summary>
    /// Reads the saved skill level, falling back to level 1 when the character record is missing,
    /// and turns it into a multiplier with GlobalFunctions.GetChrAddSkill.
    /// </summary>
    void CulPercent()
    {
        int lv = 1;
        var cd = UserData.Instance.FindCharacter(PlayerCharacter.CHR_Shin_Astronaut);
        if (cd != null)
        {
           lv = cd.skillLevel; 
        }
        percent = GlobalFunctions.GetChrAddSkill(PlayerCharacter.CHR_Shin_Astronaut, lv);
    }

    // Update is called once per frame
    void Update()
    {
        if (!play_action)
        {
            
            return;
        }
        if (action_type == 1)
        {
            // Example: in space mode with a multiplier of 1.2, the action ends 8.4 seconds after
            // it started.
            if (Time.fixedTime - start_action_time >= ATTACK_TIME * percent)
            {
                ExcutePersonalAction_Type1_End();
            }
        }
        else if (action_type == 2)
        {
            if (Time.fixedTime - start_action_time >= ATTACK_TIME * percent)
            {
                ExcutePersonalAction_Type2_End();
            }
        }

        // Runs for the whole action, so objects are turned into coins on every eighth frame until
        // it ends.
        if (Time.frameCount % 8 == 0)
        {
            GlobalObjects.GameStage.ChangeObjsToCoinByPets();
        }
    }

    protected override void ExcutePersonalAction_Type1()
    {
        CulPercent();
        ATTACK_TIME = GamePlay.space_mode ? 7.0f : 0.1f; 
        this.play_action = true;
        this.start_action_time = Time.time;
        GlobalObjects.GameMain.playFSM.attack_mode = true;
        GlobalObjects.GameMain.playFSM.super_attack_mode = true;
        GlobalObjects.GameMain.playFSM.ActiveSuperMode(false, false, ATTACK_TIME);
       // Only type 1 sets the front character's kantamRoboTime to 10.
       GlobalObjects.GameMain.play_deck.GetFrontChracterData().kantamRoboTime = 10f; 
        if(GamePlay.space_mode)
        {
            // The space action singleton is loaded on first use, before Fire is called.
            if (Shinchan_SpaceAction.S == null)
            {
                BossManager.S.LoadShinAction();
            }
            Shinchan_SpaceAction.S.Fire();
          
        }
        // Sets the start time again after the space action has been loaded and fired, so the timer
        // counts from this point.
        this.start_action_time = Time.time;

    }

    protected void ExcutePersonalAction_Type1_End()
    {
        Debug.LogWarning("ExcutePersonalAction_Type1_End");
        GlobalObjects.GameMain.playFSM.attack_mode = false;
        GlobalObjects.GameMain.playFSM.super_attack_mode = false;
        ani.AnimationCompleted += OnAniFinished;
        play_action = false;
        RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Shin_Astronaut, 1);

        if(GamePlay.space_mode)
            GamePlay.stage_buff.space_attack = false;
    }

    protected override void ExcutePersonalAction_Type2()
    {
        CulPercent();
        ATTACK_TIME = GamePlay.space_mode ? 7.0f : 0.1f;
        this.play_action = true;
        this.start_action_time = Time.time;
        GlobalObjects.GameMain.playFSM.attack_mode = true;
        GlobalObjects.GameMain.playFSM.super_attack_mode = true;
        GlobalObjects.GameMain.playFSM.ActiveSuperMode(false, false, ATTACK_TIME);
        if (GamePlay.space_mode)
         
        {
            if (Shinchan_SpaceAction.S == null)
            {
                BossManager.S.LoadShinAction();
            }
            Shinchan_SpaceAction.S.Fire();
        }
    }

    protected void ExcutePersonalAction_Type2_End()
    {
        GlobalObjects.GameMain.playFSM.attack_mode = false;
        GlobalObjects.GameMain.playFSM.super_attack_mode = false;
        ani.AnimationCompleted += OnAniFinished;
        play_action = false;
        RunningRecorder.S.AddSkill( PlayerCharacter.CHR_Shin_Astronaut, 1 );
        if (GamePlay.space_mode)
            GamePlay.stage_buff.space_attack = false;
    }

    protected override void ExcutePersonalAction_Type3()
    {
        ATTACK_TIME = GamePlay.space_mode ? 7.0f : 0.1f;
    }

    protected void ExcutePersonalAction_Type3_End()
    {
        RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Shin_Astronaut, 1);
    }

    /// <summary>
    /// Synchronized holds the instance lock while the handler runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    void OnAniFinished(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip c)
    {
        this.ani.AnimationCompleted -= OnAniFinished;
        switch (this.action_type)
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
