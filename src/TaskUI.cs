/*
 * Task panel that shows the current task's text, rewards and progress, with close, reroll and go
 * buttons. Refresh first writes derived progress into taskDoneCnt for task types that are not
 * counted directly, then draws the label and slider from that counter.
 */
using UnityEngine;

public class TaskUI : MonoBehaviour
{
	[SerializeField] UILabel descLabel;
	[SerializeField] UISlider taskslider;
	[SerializeField] GameObject closeBtn;
	[SerializeField] GameObject refreshBtn;
	[SerializeField] UISprite refreshLockSpr;
	[SerializeField] GameObject goBtn;
	[SerializeField] UISprite icon1Spr;
	[SerializeField] UISprite icon2Spr;
	[SerializeField] UILabel icon1Lbl;
	[SerializeField] UILabel icon2Lbl;


	void Start ()
	{   
		UIEventListener.Get(closeBtn.gameObject).onClick += delegate(GameObject go) {
			PanelManager.S.Remove(PanelID.PANEL_TASK);
		};

		// Rerolling works only for random tasks and costs 1000 coins. The check is strictly
		// greater, so a balance of exactly 1000 is refused. ClearTaskData also advances the
		// progress index before a new random task is drawn.
		UIEventListener.Get(refreshBtn.gameObject).onClick += delegate(GameObject go) {
			UserData ud = UserData.Instance;
			if (TaskMgr.S.taskMode == TaskMgr.TaskMode.RANDOM) {
				if (ud.baseData.coinNum > 1000) {
					ud.baseData.coinNum -= 1000;
					ud.RefreshBase();
                    TaskMgr.S.ClearTaskData();
                    TaskMgr.S.RefreshRandTask();
					Refresh();
				} else {
					GameAlert.Show("金币不足");
				}
			} else {
                GameAlert.Show("当前任务不可刷新，加油完成它吧！");
			}
		};

		UIEventListener.Get(goBtn.gameObject).onClick += delegate(GameObject go) {
			TaskMgr.S.ExeTask();
		};
	}

	public void Refresh ()
	{
        // Must run first, so the progress label and slider below read the derived counter.
        HanderSpecailPrograss();
	    TaskModel model = TaskMgr.S.taskModel;
		refreshLockSpr.spriteName = TaskMgr.S.taskMode == TaskMgr.TaskMode.SINGLE ? "lockSpr_s" : "taskbtn2";
		refreshLockSpr.MakePixelPerfect ();
		descLabel.text = model.desc;
        GlobalFunctions.GameRwd rwd1 = GlobalFunctions.GetGameRwd(model.reward1);
		GlobalFunctions.GameRwd rwd2 = GlobalFunctions.GetGameRwd(model.reward2);
        icon1Spr.spriteName = rwd1.icon;
        icon1Spr.MakePixelPerfect();
        icon1Lbl.text = GlobalFunctions.Append(rwd1.name, " X", rwd1.count);

		if (rwd2.count>0) {
			icon2Spr.transform.parent.gameObject.SetActive (true);
			icon2Spr.spriteName = rwd2.icon;
			icon2Spr.MakePixelPerfect();
			icon2Lbl.text = GlobalFunctions.Append(rwd2.name, " X", rwd2.count);
		} else {
			icon2Spr.transform.parent.gameObject.SetActive(false);
		}

		// Progress is shown as done count over para1, for example 2/5 with a slider value of 0.4;
		// a para1 of 0 sets the slider to 0 rather than dividing by zero.
		taskslider.GetComponentInChildren<UILabel> ().text = UserData.Instance.exData.taskDoneCnt.ToString () + "/" + model.para1.ToString ();
		if (model.para1 > 0) {
			taskslider.sliderValue = (float)UserData.Instance.exData.taskDoneCnt / (float)model.para1;
		} else {
			taskslider.sliderValue = 0;
		}
	}

    /// <summary>
    /// Overwrites taskDoneCnt for the task types that IsTaskDone judges from other data: character
    /// level for level-up tasks and map stars for map-star tasks. A level-up task whose character
    /// is not found leaves the counter unchanged.
    /// </summary>
    void HanderSpecailPrograss()
    {
        TaskModel tm = TaskMgr.S.taskModel;
        UserData ud = UserData.Instance;
        if (tm.type == TaskType.CHR_LVUP)
        {
            CharacterData cd = ud.FindCharacter((PlayerCharacter)tm.para2);
            if (cd != null)
            {
                ud.exData.taskDoneCnt = cd.characterLevel;
            }
        }
        else if (tm.type == TaskType.LEVEL_MAPSTAR)
        {
            ud.exData.taskDoneCnt = ud.GetMapStarsCnt(tm.para2);
        }
        else if (tm.type == TaskType.CHR_BUY)
        {
            // This check uses para2 as the character and counts it once unlocked, as IsTaskDone does.
            CharacterData cd2 = ud.FindCharacter((PlayerCharacter)tm.para2);
            if (cd2 != null && cd2.unlockCheck)
            {
                ud.exData.taskDoneCnt = 1;
            }
            else
            {
                ud.exData.taskDoneCnt = 0;
            }
        }
    }
}
