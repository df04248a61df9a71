/*
 * Holds the player's current task as a lazily created singleton and moves it through its life
 * cycle. RefreshTask builds the task from the fixed task table while the saved progress index is
 * still inside that table, and switches to randomly drawn tasks after that. IsTaskDone judges
 * completion from user data according to the task type. ExeTask either opens the reward panel for
 * a finished task or navigates to the screen where the task can be played. CheckNextTask is the
 * step after rewards: it clears the counter, advances the progress index and loads the next task.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TaskMgr {

	/// <summary>
	/// Created on first access of S and kept for the rest of the run, so taskMode and taskModel are
	/// shared by every caller.
	/// </summary>
	private static TaskMgr _s = null;
	public static TaskMgr S {
		get {
			if (_s == null) {
				_s = new TaskMgr();
			}
			return _s;
		}
	}
	public enum TaskMode
	{
		SINGLE,
		RANDOM
	}
	/// <summary>
	/// SINGLE while the fixed table still has an entry for the progress index, RANDOM after that;
	/// the task panel only lets RANDOM tasks be rerolled.
	/// </summary>
	public TaskMode taskMode;
	public TaskModel taskModel;
	public TaskType taskType = TaskType.LEVEL_PASS;

    public void RefreshTask()
	{
        // The progress index is used directly as a key into the fixed task table. With 5 entries,
        // indices up to 5 give SINGLE tasks, and from index 6 on, tasks are drawn at random.
        int pidx = UserData.Instance.exData.taskProgress;
        if (pidx <= SingletaskManager.S.dic.Count)
        {
            taskMode = TaskMode.SINGLE;
            var item = SingletaskManager.S.dic[pidx];
            taskModel = new TaskModel(item.id, item.description, (TaskType)item.kind, item.para1, item.para2,item.reward1, item.reward2);
        }
        else
        {
            taskMode = TaskMode.RANDOM;
            RefreshRandTask();            
        }
		
	}

    /// <summary>
    /// Resets the done counter and advances the progress index, so the next RefreshTask looks one
    /// entry further in the fixed table; it does not replace taskModel by itself.
    /// </summary>
    public void ClearTaskData()
    {
		UserData ud = UserData.Instance;
		ud.exData.taskDoneCnt = 0;
		ud.exData.taskProgress++;
		ud.RefreshBase ();
    }

	public TaskModel RefreshRandTask()
	{
        int max = RandomtaskManager.S.dic.Count;
        // Draws a key between 1 and the table's entry count; the chosen entry also becomes the
        // current taskModel.
        int idx = NGUITools.RandomRange(1, max);
        var item = RandomtaskManager.S.dic[idx];
        taskModel = new TaskModel(item.id, item.description, (TaskType)item.kind, item.para1, item.para2, item.reward1, item.reward2);
        return taskModel;
	}

    /// <summary>
    /// The saved data is advanced and a new task loaded only when the current task is done; the
    /// result tells the caller whether a new task now exists.
    /// </summary>
    public bool CheckNextTask()
    {
        bool isDone = IsTaskDone();
        if (isDone){
            ClearTaskData();
            RefreshTask();
        }
        return isDone;
    }

	public bool IsTaskDone()
	{
		UserData ud = UserData.Instance;
		// Until the first tutorial step is reached, no task type counts as done.
		if (ud.baseData.uiTutorialProgress < 1) {
			return false;
		}
		bool isDone = false;

        switch(taskModel.type)
        {
            // para2 names the character and para1 the target level; a character that is not found
            // never completes the task.
            case TaskType.CHR_LVUP:
                CharacterData cd = ud.FindCharacter((PlayerCharacter)taskModel.para2);
                isDone = (cd!=null)&& (cd.characterLevel >= taskModel.para1);
                break;
            
            case TaskType.LEVEL_MAPSTAR:
                // At least the target: with para1 = 10, the map needs 10 stars.
                isDone = ( ud.GetMapStarsCnt(taskModel.para2) >= taskModel.para1);                
                break;

            case TaskType.CHR_BUY:
                CharacterData cd2 = ud.FindCharacter((PlayerCharacter)taskModel.para2);
                isDone = cd2!=null && cd2.unlockCheck;           
                break;

            // Every other type is counted through taskDoneCnt; with para1 = 3 the task is done
            // once the counter reaches 3.
            default:
                isDone = ud.exData.taskDoneCnt >= taskModel.para1;
                break;
        }

		return isDone;
	}

	public void ExeTask()
	{
        // A finished task opens the reward panel instead of navigating, and closes the task panel.
        if (IsTaskDone())
        {
            GameObject Panel_taskrwd = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, 20);
            Panel_taskrwd.GetComponent<TaskRwdUI>().Refresh();
            PanelManager.S.Remove(PanelID.PANEL_TASK);
            return;
        }
        // Every branch starts from an emptied panel stack with the base shown. The level, endless
        // and pet branches hide the base again; the lottery and character branches leave it
        // visible.
        PanelManager.S.UnLoadAll();
        MainMenuCommon.S.ShowBase(true);

        switch (taskModel.type)
		{
		case TaskType.LEVEL_PASS:
		case TaskType.LEVEL_STAR:
		case TaskType.LEVEL_MAPSTAR:
		// Unknown types fall through to the level flow, which reads para2 as a level key in
		// LevelManager to pick the map's level type.
		default:
            GameApp.gameMode = GameMode.LevelModel;
			GameObject panel_levelMap = PanelManager.S.Load(PanelID.PANEL_LEVEL_MAP,1);
            Debug.Log("para2: " + taskModel.para2 + " type: " + LevelManager.S.dic[taskModel.para2].type2);
            panel_levelMap.GetComponent<GameMap>().setLevelType(LevelManager.S.dic[taskModel.para2].type2);
            // Only a level that already has an entry in levelItems jumps straight to its ready
            // panel; otherwise the map stays open.
            if (UserData.Instance.levelItems.ContainsKey(taskModel.para2))
            {
                GoLevel(taskModel.para2);
            }
            MainMenuCommon.S.ShowBase(false);
			break;
		case TaskType.ENDLESS_PASS:
		case TaskType.ENDLESS_SPACE:
		case TaskType.ENDLESS_ITEM:
		case TaskType.ENDLESS_MONSTER:
		case TaskType.ENDLESS_CANDY:
		case TaskType.ENDLESS_CAKE:
		case TaskType.ENDLESS_FEVER:
		case TaskType.ENDLESS_BUYITEM:
		case TaskType.SCORE_ACC:
			TurnEndless();
			break;
		case TaskType.LOTTERY_ACTIVE:
			GameObject panel_active = PanelManager.S.Load(PanelID.PANEL_ACTIVE,8);
			ActiveUI activeui = panel_active.GetComponent<ActiveUI>();
			activeui.Refresh();
			break;
		case TaskType.CHR_LVUP:
		case TaskType.CHR_BUY:
			PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR,5);
			break;
		// Pet tasks switch to endless mode first, so the pet panels are loaded after the main menu
		// panel.
		case TaskType.PET_GOLD:
		case TaskType.PET_DIA:
			TurnEndless ();
			PanelManager.S.Load(PanelID.PANEL_UI_PET,3);
			PanelManager.S.Load(PanelID.PANEL_PET_LOTTERY,5);
			break;
		case TaskType.PET_MERGE:
			TurnEndless ();
			PanelManager.S.Load(PanelID.PANEL_UI_PET,3);
			GameObject Panel_merge = PanelManager.S.Load(PanelID.PANEL_PET_MERGE,5);
			Panel_merge.GetComponent<PetMergePanel>().RefreshUI();
			break;
		}
	}

	private void TurnEndless()
	{
		GameApp.gameMode = GameMode.EndlessMode;
		GameState.S.mainState = MainState.NORMAL;
		GameObject panel_main = PanelManager.S.Load(PanelID.PANEL_MAIN,1);
		MainMenu menu = panel_main.GetComponent<MainMenu> ();
		menu.menuState = MainMenu.MenuState.ITEM;
		menu.Refresh ();
        MainMenuCommon.S.ShowBase(false);
	}

	/// <summary>
	/// Opens the ready panel for the level, records it as GameApp.levelId and then closes the level
	/// map.
	/// </summary>
	private void GoLevel(int levelid)
	{
		GameObject panel_readyLevel = PanelManager.S.Load (PanelID.PANEL_LEVEL_READY , 1);
		LevelReadyUI levelready = panel_readyLevel.GetComponent<LevelReadyUI>();
		if (levelready != null) {
			levelready.Refresh(LevelManager.S.dic[levelid]);
		}
		GameApp.levelId = levelid;
		PanelManager.S.Remove(PanelID.PANEL_LEVEL_MAP);
	}

}
