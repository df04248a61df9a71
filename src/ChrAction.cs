/*
 * Base class for character special actions. PlayPersonalAction empties the action gauge, caches
 * the animator and character info, and dispatches to one of three abstract handlers chosen by
 * action_type. Subclasses end an action through play_action.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


//角色動作 基底
public abstract class ChrAction : MonoBehaviour
{
    public int action_type = 1;
    bool _action;
    public bool play_action
    {
        get { return _action; }
        set 
        { 
            _action = value;
            // Only ending an action touches the FSM, and only when it is in the Action state,
            // which is switched to Run.
            if (!value)
            {
                var playFSM = GlobalObjects.GameMain.playFSM;
                if (playFSM != null && 
                    playFSM.state == PlayCharacterFSM.PlayState.Action)
                {
                    playFSM.state = PlayCharacterFSM.PlayState.Run;
                }
            }
        }
    }

    public virtual void Cancel(){}

	protected tk2dSpriteAnimator ani;
    protected ChrInfo chr_info;
    public void PlayPersonalAction()
    {
        if (play_action || GlobalObjects.GameMain.isFeverMode() )
            return;
        GlobalObjects.GamePlayer.action_gauge = 0.0f;  //空槽
        // Fetched here so subclasses always have the animator and info before their Type method runs.
        ani = GetComponent<tk2dSpriteAnimator>();
        chr_info = GetComponent<ChrInfo>();
        // Values other than 1, 2 or 3 run no handler, although the gauge has already been emptied.
        switch (action_type)
        {
            case 1: ExcutePersonalAction_Type1(); break;
            case 2: ExcutePersonalAction_Type2(); break;
            case 3: ExcutePersonalAction_Type3(); break;
        }

    }
    protected abstract void ExcutePersonalAction_Type1();
    protected abstract void ExcutePersonalAction_Type2();
    protected abstract void ExcutePersonalAction_Type3();
}
