/*
 * Runs a charge-out-and-back attack. ExcutePersonalAction_Type1 stops scrolling, locks control and
 * plays the opening clip. When that clip completes, OnFinishAni sets play_action, and Update then
 * drives the body right, back to the player's front x, and then waits for landing. Landing calls
 * ExcutePersonalAction_Type1_End, which plays the return clip with isEndAction1 set. That clip's
 * completion goes through OnFinishAni into OnReturnEnd, which restores scrolling, control and the
 * Run state.
 */
using UnityEngine;

public class Action_ShinChan_ActionMask : ChrAction {

    bool enable_himawari_end_action = false;
    bool return_back;

    bool isFall ;
    bool isEndAction1 = false;
	// Update is called once per frame
    private void Update()
    {
        if (!play_action)
        {
            return;
        }
        // Fall phase: waits for the FSM to report landing, and clears isFall first so the return
        // clip starts only once.
        if (isFall)
        {
            if (GlobalObjects.GameMain.playFSM.isLanding)
            {
                isFall = false;
                ExcutePersonalAction_Type1_End();
            }

            return;
        }
        // Return leg: moves 22 back and 7 up along local axes each frame, then clamps x to
        // player_front_x so the leg ends exactly there.
        if (return_back)
        {
            transform.Translate(-22.0f, 7.0f, 0.0f);
            if (transform.position.x <= GlobalObjects.GameMain.player_front_x)
            {
                transform.position = new Vector3(GlobalObjects.GameMain.player_front_x, transform.position.y, transform.position.z);
                isFall = true;
                return_back = false;
            }
            return;
        }
        // Outbound leg at 16 per frame: starting from x = 0 it passes 740 on frame 47 (47 × 16 =
        // 752).
        transform.Translate(16.0f, 0.0f, 0.0f);

        if (transform.position.x >= 740.0f)
        {
            return_back = true;
        }

        if (Time.frameCount % 8 == 0)
        {
            GlobalObjects.GameStage.ChangeObjsToCoinByPets();
        }
    }

    protected override void ExcutePersonalAction_Type3()
    {
    }

    protected void ExcutePersonalAction_Type3_End()
    {
        RunningRecorder.S.AddSkill( PlayerCharacter.CHR_Shin_Action, 1 );
    }

    protected override void ExcutePersonalAction_Type2()
    {
    }

    protected void ExcutePersonalAction_Type2_End()
    {
        RunningRecorder.S.AddSkill( PlayerCharacter.CHR_Shin_Action, 1 );
    }

    protected override void ExcutePersonalAction_Type1()
    {
        isFall = false;
        isEndAction1 = false;
        GamePlay.StopScroll();
        // The first completion arrives with isEndAction1 false, so OnFinishAni starts movement
        // instead of ending the action.
        ani.AnimationCompleted += OnFinishAni;
        //動畫播放
        ani.Play("attack_type0");
        chr_info.control_lock = true;
        GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Idle;
        GlobalObjects.GameMain.playFSM.ActiveSuperMode(false, false, 100.0f);
        GlobalObjects.GameMain.playFSM.attack_mode = true;
        GlobalObjects.GameMain.playFSM.super_attack_mode = true;

    }

    protected void ExcutePersonalAction_Type1_End()
    {
        play_action = false;
        return_back = false;
        isEndAction1 = true;
        ani.AnimationCompleted += OnFinishAni;
        ani.Play("attack_type0_Return");
          RunningRecorder.S.AddSkill(PlayerCharacter.CHR_Shin_Action, 1);
    }
    void OnFinishAni(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip c)
    {
        this.ani.AnimationCompleted -= OnFinishAni;

        if (isEndAction1)
        {
            enable_himawari_end_action = true;
            OnReturnEnd(ani);
        }
        else
        {
            play_action = true;

            enable_himawari_end_action = false;
        }
    }

    void OnReturnEnd(tk2dSpriteAnimator ani)
    {
        GlobalFunctions.Log("OnReturnEnd");
        enable_himawari_end_action = false;
        GlobalObjects.GameMain.playFSM.attack_mode = false;
        GlobalObjects.GameMain.playFSM.super_attack_mode = false;
        GlobalObjects.GameMain.playFSM.DeactiveSuperMode();
        chr_info.control_lock = false;
        GamePlay.StartScroll();
        GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Run;
        ani.Play("Run");
        play_action = false;
    }
    /// <summary>
    /// Returns false while playing with return_back clear, which covers the outbound leg and the
    /// wait for landing.
    /// </summary>
    public bool CheckEnable_GetCoin()
    {
        if (play_action && !return_back)
            return false;
        else return true;
    }
}
