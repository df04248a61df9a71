/*
 * Tracks task progress, the number of tasks done and a goldEntrance counter, and saves and reloads
 * them as JSON. Adding to the done count does nothing until the UI tutorial progress reaches 1.
 * AddTaskCntAndRfsh then refreshes the base user data and may open the task reward panel, while
 * AddMemoryTaskCnt only raises the counter in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;  

// タスク情報を格納する
public class ExterData
{
	// タスク達成数
	public int taskDoneCnt;

	// タスク進行度
    public int taskProgress = 1;
    public int goldEntrance = 3;
    public ExterData() { }
    
	// 今日のタスク達成度を+1
	public void AddTaskCnt()
	{
		AddTaskCntAndRfsh(1);
	}

	public void AddMemoryTaskCnt()
	{
		if(UserData.Instance.baseData.uiTutorialProgress < 1){
			return;
		}

		taskDoneCnt ++;
	}
	
	/// <summary>
	/// Example: with tutorial progress 1 and add 2, taskDoneCnt goes from 3 to 5, RefreshBase runs,
	/// and the reward panel opens only if TaskMgr reports the task done and the loaded scene is not
	/// Main.
	/// </summary>
	public void AddTaskCntAndRfsh(int add){
		if(UserData.Instance.baseData.uiTutorialProgress < 1){
			return;
		}

		taskDoneCnt += add;
		
		UserData.Instance.RefreshBase();

		if(TaskMgr.S.IsTaskDone()
		   && !UnityEngine.Application.loadedLevelName.Equals("Main")
		   ){
			UnityEngine.GameObject go = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, 10, false);
			go.GetComponent<TaskRwdUI>().Refresh ();
		}
	}

    // データを読み込む
    public bool readExterData(string charaData)
    {
        System.Collections.Generic.IDictionary<string, object> dic = Json.Deserialize(charaData) as System.Collections.Generic.IDictionary<string, object>;
		return readExterData(dic);
    }

    // データを読み込む
	public bool readExterData(System.Collections.Generic.IDictionary<string, object> charaData){
		try{
			// Missing keys read as 0, so loading can replace the field defaults of taskProgress 1
			// and goldEntrance 3 with 0.
			taskProgress = JsonUtil.ReadInt(charaData, "taskProgress", 0);
			taskDoneCnt = JsonUtil.ReadInt(charaData, "taskDoneCnt", 0);
			
			goldEntrance = JsonUtil.ReadInt(charaData, "goldEntrance", 0);// 3C決済権
			
		}catch(System.Exception e){
			UnityEngine.Debug.LogError(e.StackTrace);
			return false;
		}
		return true;
	}

	// データをJSON文字列にする
	public string writeExterData()
	{
		Dictionary<string, Object> dic = new Dictionary<string, Object>();

		dic.Add("taskProgress", taskProgress);
		dic.Add("taskDoneCnt", taskDoneCnt);
		dic.Add("goldEntrance", goldEntrance);
		
		return Json.Serialize(dic);
	}
}
