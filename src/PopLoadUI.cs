/*
 * Shows a loading panel while required assets download, then starts the main scene once all are
 * loaded. Pop opens the panel, queues the assets and runs the loader coroutine on the instance
 * that Awake set. Update polls GlobalFunctions each frame for progress or for a download failure.
 */
using UnityEngine;

public class PopLoadUI : MonoBehaviour {
	public static PopLoadUI instance;
	[SerializeField]
	private UILabel descLabel;
	bool run;
	AssetState state;
	
	void Awake() {
		instance = this;
	}
	
	void OnDestroy() {
		instance = null;
	}

	void Update() {
		state = GlobalFunctions.getState();
		
		// On failure the panel closes, one crayon is added back and ReturnEntrance adds entrances
		// for the current level.
		if (GlobalFunctions.downloadException) {
			PanelManager.S.Remove(PanelID.PANEL_LOADUI);
			GameAlert.Show("网络异常,下载必要的资源失败");
			UIRoot.Broadcast("ResetStartPlay");
			GlobalFunctions.ClearAssetsObj();
			UserData.Instance.baseData.crayonNum++;
			ReturnEntrance();
            UserData.Instance.RefreshBase();
		} else if (state.curr >= state.count && !run) {
			// run stops the scene load from repeating on later frames while the panel is still up.
			run = true;
			GameApp.LoadScene_Main();
			if (GameApp.enable_sound)
			{
				GameObject.Find("Sound_Start").GetComponent<AudioSource>().Play();
			}
			GameObject.Find("Camera").SetActive(false);
			PanelManager.S.Remove(PanelID.PANEL_LOADUI);
		} else {
			// Progress reads like desc(3/10) when 3 of 10 assets are done.
			descLabel.text = GlobalFunctions.Append(new object[] { state.desc, "(", state.curr, "/", state.count, ")" });
		}
	}
	
	public static void Pop() {
		//! load popup.
		PanelManager.S.Load(PanelID.PANEL_LOADUI, 1, false);
		instance.transform.localPosition = new Vector3(0f, 0f, -290f);

		//! load assets.
		GlobalFunctions.AutoPushAssets();
		instance.StartCoroutine(GlobalFunctions.LoadAssets());
	}

    private void ReturnEntrance()
    {
        // Endless mode adds no entrances.
        if (GameApp.gameMode == GameMode.EndlessMode)
        {
            return;
        }

        UserData userdata = UserData.Instance;
        LevelModel levelModel = LevelManager.S.dic[GameApp.levelId];
        if (levelModel.type == 3)
        {
            // Type 3 levels numbered in the 100s give 30 and other type 3 levels give 45: level
            // 105 gives 105 / 100 = 1, so 30, while level 203 gives 45.
            int entrance = GameApp.levelId / 100 == 1 ? 30 : 45;
            userdata.baseData.entrainceNum += entrance;
            userdata.RefreshBase();
        }
        if (levelModel.type == 4)
        {
            int entrance = 20;
            userdata.baseData.entrainceNum += entrance;
            userdata.RefreshBase();
        }
    }
}
