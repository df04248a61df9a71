/*
 * Runs the daily task panel: a list of unfinished task rows, a point bar and three gift buttons.
 * Load rebuilds the rows and Refresh also recomputes the points; both rest on ParseGress, which
 * turns each task's stored counter into points. Earned points minus the spent total in user data
 * give the spendable balance. A gift button spends 100, 300 or 500 of it, draws a weighted random
 * reward at that level and grants it. An unfinished row's go button calls back into GoUIStep to
 * close this panel and open another.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveUI : MonoBehaviour {

    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private UISlider slider;
    [SerializeField]
    private GameObject itemRoot;
    [SerializeField]
    private ActiveItem item_temp;

    [SerializeField]
    private GameObject[] giftBtns;

    private List<ActiveItem> items = new List<ActiveItem>();
    /// <summary>
    /// Spendable balance set by RefreshSlider and read by the gift buttons, so it stays 0 until the
    /// first Refresh.
    /// </summary>
    private int pointCnt = 0;

	void Awake(){

		UIEventListener.Get (closeBtn).onClick += (GameObject g) => {

			PanelManager.S.Remove (PanelID.PANEL_ACTIVE);
		};
	}

    void Start()
    {

		UIEventListener.Get (closeBtn).onClick += (GameObject g) => {

			PanelManager.S.Remove (PanelID.PANEL_ACTIVE);
		};
        UIEventListener.Get(giftBtns[0]).onClick += (GameObject go) =>
        {
            // The threshold, the cost and the reward level are the same number, so RandRwd draws
            // only from entries whose level is 100.
            if (pointCnt >= 100)
            {
                Cost(100);
                GetRwd(RandRwd(100));
            }
            else
            {
                GameAlert.Show("点数不足");
            }
        };
        UIEventListener.Get(giftBtns[1]).onClick += (GameObject go) =>
        {
            if (pointCnt >= 300)
            {
                Cost(300);
                GetRwd(RandRwd(300));
            }
            else
            {
                GameAlert.Show("点数不足");
            }
        };
        UIEventListener.Get(giftBtns[2]).onClick += (GameObject go) =>
        {
            if (pointCnt >= 500)
            {
                Cost(500);
                GetRwd(RandRwd(500));
            }
            else
            {
                GameAlert.Show("点数不足");
            }
        };
    }

    void Cost(int cost)
    {
        UserData data = UserData.Instance;
        // Spending only grows the stored spent total; RefreshSlider subtracts that total from the
        // earned points, so the balance drops by the cost when the panel refreshes.
        data.baseData.costActivePoint += cost;
        data.RefreshBase();
        Refresh();

        // Counts toward the current task only when it is a draw task whose second parameter equals
        // the cost spent, such as 300 for the middle button.
        if (TaskMgr.S.taskModel.type == TaskType.LOTTERY_ACTIVE && TaskMgr.S.taskModel.para2 == cost)
        {
            data.exData.AddTaskCnt();
        }
    }
    
    public void Load()
    {
        int index = 0;
        foreach (ActiveItem item in items)
        {
            Destroy(item.gameObject);
        }
        items.Clear();
        foreach(KeyValuePair<int, LivenessquestModel> kv in LivenessquestManager.S.dic)
        {
            if (JudgeFinish((ActiveType)kv.Value.type))
            {
                continue;
            }
            GameObject go = NGUITools.AddChild(itemRoot, item_temp.gameObject);
            ActiveItem item = go.GetComponent<ActiveItem>();
            if (item != null)
            {
                item.Refresh((ActiveType)kv.Value.type, (ActiveStep)kv.Value.goui); 
                items.Add(item);
            }
            // Rows stack downward 80 units apart from y = 50 (50, -30, -110 and so on), and
            // skipped tasks leave no gap because index grows only after a row is placed.
            go.transform.localPosition = new Vector3(0, 50 - 80 * index, 0);
            index++;
        }
    }

    public void Refresh()
    {
        Load();
        foreach (ActiveItem item in items)
        {
            item.Refresh();
        }
        RefreshSlider();
    }

    void RefreshSlider()
    {
        int cnt = 0;
        foreach (KeyValuePair<int, LivenessquestModel> kv in LivenessquestManager.S.dic)
        {
            cnt += ParseGress((ActiveType)kv.Value.type);
        }
        // The earned points of every task minus what the gift buttons have spent: 180 earned and
        // 100 spent show 80/500, with the bar at 0.16.
        cnt -= UserData.Instance.baseData.costActivePoint;
        pointCnt = cnt;
        slider.sliderValue = cnt / 500.0f;
        slider.GetComponentInChildren<UILabel>().text = cnt + "/" + 500;
        
    }

    /// <summary>
    /// With a cap, a task is finished once its count reaches maxnum; without one, once its
    /// point-scaled progress reaches one point value, meaning one completion. For point 10 and
    /// maxnum 3, progress 30 is finished and 20 is not.
    /// </summary>
    public bool JudgeFinish(ActiveType _type)
    {
        int progress = ParseGress(_type);
        LivenessquestModel model = LivenessquestManager.S.dic[(int)_type];
        bool result = false;
        if (model != null)
        {
            if (model.maxnum != 0)
            {
                result = (progress / model.point) >= model.maxnum;
            }
            else
            {
                result = progress >= model.point;
            }
        }
        return result;
    }

    public int ParseGress(ActiveType aType)
    {
        int gress = 0;
        LivenessquestModel model = LivenessquestManager.S.dic[(int)aType];
        // Picks the raw counter from user data by task type; FRIEND, RIDE and PET report 0, and
        // any type not listed also stays 0.
        switch (aType)
        {
            case ActiveType.DAYSIGN:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.SIGN);
                break;
            case ActiveType.BUYITEM:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.BUYITEM);
                break;
            case ActiveType.LVUP:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.LVUP);
                break;
            case ActiveType.STAR3:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.STAR3);
                break;
            case ActiveType.SPECIAL:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.SPECIAL);
                break;
            case ActiveType.FRIEND:
                gress = 0;
                break;
            case ActiveType.BUYCHR:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.BUYCHR);
                break;
            case ActiveType.RECORD:
                gress = UserData.Instance.baseData.GetActivePara(ActivePara.RECORD);
                break;
            case ActiveType.RIDE:
                gress = 0;
                break;
            case ActiveType.PET:
                gress = 0;
                break;
        }

        if (model == null)
        {
            Debug.LogError("livenessquest is null " + aType);
        }
        else
        {
            // A nonzero maxnum caps the counter before scaling: counter 5, maxnum 3 and point 10
            // give 30. With maxnum 0 the counter is uncapped, and when the model is null the raw
            // counter is returned unscaled.
            if (model.maxnum != 0)
            {
                gress = Mathf.Min(model.maxnum, gress);
            }
            gress *= model.point;
        }
        return gress;
    }

    /// <summary>
    /// go前往 
    /// </summary>
    /// <param name="step"></param>
    public void GoUIStep(ActiveStep step)
    {
        // Every step first closes this panel and hides the base menu; branches that fail a check,
        // or that open the sign panel, turn the base menu back on.
        PanelManager.S.Remove(PanelID.PANEL_ACTIVE);
        MainMenuCommon.S.ShowBase(false);
        switch (step)
        {
            case ActiveStep.DAYSIGN:
                if (UserData.Instance.baseData.hasSigned == 0)
                {
                    MainMenuCommon.S.ShowBase(true);
                    GameObject go = PanelManager.S.Load(PanelID.PANEL_SIGN, 12);//SIGN 12 签到界面
                    go.GetComponent<SignUI>().showNotice = false;
                }
                else
                {
                    MainMenuCommon.S.ShowBase(true);
                    GameAlert.Show("今日已经签到！");
                }
                break;
            case ActiveStep.ENDLESSLEVEL:
                // ENDLESSLEVEL, CHRLVUP and FRIEND all require endlessUnlock to be 1; otherwise
                // they alert and restore the base menu.
                if (UserData.Instance.baseData.endlessUnlock != 1)
                {
                    GameAlert.Show("请解锁无尽模式！");
                    MainMenuCommon.S.ShowBase(true);
                }
                else
                {
                    GameApp.gameMode = GameMode.EndlessMode;
                    GameObject go = PanelManager.S.Load(PanelID.PANEL_MAIN);
                    MainMenu main = go.GetComponent<MainMenu>();
                    main.menuState = MainMenu.MenuState.ITEM;
                }
                break;
			case ActiveStep.CHRLVUP:
				if (UserData.Instance.baseData.endlessUnlock != 1)
				{
					GameAlert.Show("请解锁无尽模式！");
					MainMenuCommon.S.ShowBase(true);
				}
				else
				{
					GameApp.gameMode = GameMode.EndlessMode;
					PanelManager.S.Load(PanelID.PANEL_MAIN);
					PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR,8);//CHAR 角色等级按钮
				}
				break;
            case ActiveStep.LEVELMAP:
                GameApp.gameMode = GameMode.LevelModel;
                PanelManager.S.Load(PanelID.PANEL_LEVEL_MAP);
                break;
            case ActiveStep.SPECIALLEVEL:
                GameApp.gameMode = GameMode.LevelModel;
                // Unlike LEVELMAP, this step also removes the main panel before loading the level
                // map.
                PanelManager.S.Remove(PanelID.PANEL_MAIN);
                PanelManager.S.Load(PanelID.PANEL_LEVEL_MAP);
                break;
            case ActiveStep.FRIEND:
                if (UserData.Instance.baseData.endlessUnlock != 1)
                {
                    GameAlert.Show("请解锁无尽模式！");
                    MainMenuCommon.S.ShowBase(true);
                }
                else
                {
                    GameApp.gameMode = GameMode.EndlessMode;
                    GameObject go = PanelManager.S.Load(PanelID.PANEL_MAIN);
                    MainMenu main = go.GetComponent<MainMenu>();
                    main.menuState = MainMenu.MenuState.RANK;
                }
                break;
        }
    }

    private LivenessrewardModel RandRwd(int cost)
    {
        // Weighted draw among the reward entries whose level equals the cost; at least one entry
        // must match, because list[0] is read at the end.
        List<LivenessrewardModel> list = new List<LivenessrewardModel>();
        foreach (KeyValuePair<int, LivenessrewardModel> kv in LivenessrewardManager.S.dic)
        {
            if (kv.Value.level == cost)
            {
                list.Add(kv.Value);
            }
        }
        int total = 0;
        for (int index = 0; index < list.Count; index++)
        {
            total += list[index].probability;
        }
        // Random.Range with int bounds excludes the maximum, so rand runs from 0 to total - 1. The
        // first entry whose running total reaches rand wins: with weights 50, 30, 20, rand 50
        // gives index 0 and rand 51 gives index 1.
        int rand = Random.Range(0, total);
        int r_index = 0;
        int tmp = 0;
        for (int index = 0; index < list.Count; index++)
        {
            tmp += list[index].probability;
            if (tmp >= rand)
            {
                r_index = index;
                break;
            }
        }
        return list[r_index];
    }

    private void GetRwd(LivenessrewardModel model)
    {
        if (model == null)
        {
            Debug.LogError("model is null");
            return;
        }
        // quality is an underscore-separated string. A first part of c marks a character whose id
        // follows, as in c_3; any other first part passes the second and third parts to
        // ParseGameRwd.
        string[] infos =  model.quality.Split('_');
        if (infos[0] == "c")
        {
            UserData.Instance.baseData.AddActiveChr((PlayerCharacter)int.Parse(infos[1]));
            GameAlert.Show("获得角色 " + CharacterManager.S.dic[int.Parse(infos[1])].desc);
        }
        else
        {
            GlobalFunctions.ParseGameRwd(infos[1], infos[2]);
        }
    }
}
