/*
 * Shows the two rewards of the finished task and, on confirmation, grants them and moves the task
 * manager on to the next task.
 */
using UnityEngine;

public class TaskRwdUI : MonoBehaviour {

	[SerializeField] GameObject okBtn;
	[SerializeField] UISprite iconSpr1;
	[SerializeField] UILabel iconLbl1;
	[SerializeField] UISprite iconSpr2;
	[SerializeField] UILabel iconLbl2;

    private void Start()
    {
		UIEventListener.Get(okBtn.gameObject).onClick += OKClick;
	}

	/// <summary>
	/// Rewards are granted before CheckNextTask clears the task, because GetRwd reads them from the
	/// current taskModel; the task panel reopens only if a new task was loaded.
	/// </summary>
	public void OKClick (GameObject go)
	{
		GetRwd ();
		PanelManager.S.Remove (PanelID.PANEL_TASK_RWD);
        if (TaskMgr.S.CheckNextTask())
        {
            GameObject taskpanel = PanelManager.S.Load(PanelID.PANEL_TASK, 16);
            taskpanel.GetComponent<TaskUI>().Refresh();
        }
	}

	public void Refresh()
	{
		TaskModel model = TaskMgr.S.taskModel;
        GlobalFunctions.GameRwd st1 = GlobalFunctions.GetGameRwd(model.reward1);
		GlobalFunctions.GameRwd st2 = GlobalFunctions.GetGameRwd(model.reward2);

        iconSpr1.spriteName = st1.icon;
        iconSpr1.MakePixelPerfect();
        iconLbl1.text = GlobalFunctions.Append(st1.name, " X", st1.count);
		// A second reward with a positive count shows its slot and moves the first slot 80 units
		// left so both fit; otherwise the first slot is centred.
		if (st2.count > 0) 
		{
			iconSpr2.transform.parent.gameObject.SetActive(true);
            iconSpr1.transform.parent.transform.localPosition = new Vector3(-80, 0, 0);
			iconSpr2.spriteName = st2.icon;
			iconSpr2.MakePixelPerfect();
			iconLbl2.text = GlobalFunctions.Append(st2.name, " X", st2.count);
		} else {
			iconSpr2.transform.parent.gameObject.SetActive(false);
            iconSpr1.transform.parent.transform.localPosition = Vector3.zero;
        }
	}

	void GetRwd()
	{
		TaskModel model = TaskMgr.S.taskModel;
        GlobalFunctions.ParseGameRwd(model.reward1);
		GlobalFunctions.ParseGameRwd(model.reward2);
    }
}
