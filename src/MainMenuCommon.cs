/*
 * Drives the shared main-menu frame: the currency bar, the bottom navigation, the close button,
 * the task tip and the mail badge. Awake publishes the instance through the static S and OnDestroy
 * clears it. Start fills the currency labels, decides how the task tip behaves, hooks the close
 * button and asks the server for messages. The server reply comes back in OnMessage, which splits
 * the "data" list into friend and system mail and then updates the badge. BackClick hides the
 * front panel through PanelManager, and ShowBase switches between the bottom bars and the close
 * button.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class MainMenuCommon : MonoBehaviour {
	
	/// <summary>
	/// Holds the live menu; it is null before Awake and after OnDestroy, and OnMessage reads the
	/// lists through it.
	/// </summary>
	public static MainMenuCommon S = null;
	[SerializeField]
	public UILabel timeLabel; // count down time label
	[SerializeField]
	public GameObject closeBtn;	//关闭按钮
	[SerializeField]
	private GameObject BASE;	//底部
	[SerializeField]
	private GameObject LEFT_BOTTOM;
	[SerializeField]
	private GameObject RIGHT_BOTTOM;
	private List<UISprite> gauge_times_list = new List<UISprite>();

	[SerializeField]
	private UILabel crayonLabel;
	[SerializeField]
	private UILabel goldLabel;
	[SerializeField]
	private UILabel diamondLabel;
	[SerializeField]
	private UILabel entranceLabel;
	[SerializeField]
	private GameObject mailCntObj;
	[SerializeField]
	private GameObject taskTip;
	private EffectPlay tab_effect;

	//数据
	public List<Message> friendMessagerArray = new List<Message>();
	public List<Message> sysMessageArray = new List<Message>();
	/// <summary>
	/// When false, a click on the close button removes no panel.
	/// </summary>
	public bool allowBack = true;

	/// <summary>
	/// Static, so it stays set across menu instances; once RefreshNotice sets it, this class never
	/// loads the notice panel again.
	/// </summary>
	public static bool showNotice = false;
	
	void Awake(){
		S = this;
	}
	
	void OnDestroy(){
		S = null;
	}
	
	void Start() {
		System.GC.Collect();
		
		gauge_times_list.Clear();
		GameApp.Resume();
		RefreshTitle();

		InitTask();
		UIEventListener.Get(closeBtn.gameObject).onClick += BackClick;
		// The reply arrives later in OnMessage, which fills both message lists and the mail badge.
		GameServer.Instance.GetMessage(OnMessage);
	}
	
	// Update is called once per frame
	void Update () {
		if(GameApp.isPaused())return;
	}

	private void BackClick(){
		BackClick(closeBtn.gameObject);
	}
	
	/// <summary>
	/// The id is read before Remove because Remove recomputes currLevel from the panels still
	/// active; the next decision depends on which panel was closed.
	/// </summary>
	private void BackClick(GameObject go){
		if(!allowBack)return;
		string id = PanelManager.S.currLevel;
		PanelManager.S.Remove(id);
		//处理主界面的ID
		PanelManager.S.currLevel = PanelManager.S.GetFrontID();
		//检测如果是关卡地图则打开主页面
		if(id == PanelID.PANEL_LEVEL_MAP || id == PanelID.PANEL_MAIN){
			// Closing the map or the main panel brings back the bottom bars and hides the close
			// button.
			ShowBase(true);
		}
		else if(id == PanelID.PANEL_LEVEL_READY){
			// Closing the level-ready panel goes back to the map at depth 1.
			PanelManager.S.Load(PanelID.PANEL_LEVEL_MAP, 1);
		}
	}
	
	private void InitTask(){
		// Until the first UI tutorial step is passed, no task tip is shown.
		if(UserData.Instance.baseData.uiTutorialProgress < 1){
			taskTip.SetActive(false);
		}
		else if(TaskMgr.S.IsTaskDone()){
			taskTip.SetActive(false);
			//显示奖励弹出
			GameObject rwdObj = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, 30);
			rwdObj.GetComponent<TaskRwdUI>().Refresh();
		}
		else{
			taskTip.SetActive(true);
			 // The tip hides itself after 3 seconds through ShowTaskTip.
			 Invoke("ShowTaskTip", 3.0f);
		}
	}

	/// <summary>
	/// Hides the tip and cancels any other pending call, so when ShowBase schedules one at 1.6 s
	/// and Start one at 3 s, the first to fire ends both.
	/// </summary>
	private void ShowTaskTip(){
		taskTip.SetActive(false);
		if(IsInvoking("ShowTaskTip")){
			CancelInvoke("ShowTaskTip");
		}
	}
	
	public void ShowBase(bool isShow){
		BASE.SetActive(isShow);
		LEFT_BOTTOM.SetActive(isShow);
		RIGHT_BOTTOM.SetActive(isShow);
		// The close button always takes the opposite state of the bottom bars.
		closeBtn.SetActive(!isShow);
		if(isShow){
			taskTip.SetActive(true);
			Invoke("ShowTaskTip", 1.6f);
			GlobalFunctions.ClearTempData();
			GameServer.Instance.GetMessage(OnMessage);
		}
		// The currency bar, the gold label's grandparent, moves 50 units left while the bars show
		// and returns to the origin otherwise.
		Transform trans = goldLabel.transform.parent.parent;
		trans.localPosition = isShow ? new Vector3(-50, 0, 0) : Vector3.zero;
		GameBaseUI baseUI = FindObjectOfType<GameBaseUI>();
		if(baseUI != null){
			baseUI.RefreshBase();
		}
	}
	
	public void RefreshTitle(){
		UserData ud = UserData.Instance;
		crayonLabel.text = ud.baseData.crayonNum.ToString();
		diamondLabel.text = ud.baseData.sumDiamondNum.ToString();
		goldLabel.text = ud.baseData.coinNum.ToString();
		entranceLabel.text = ud.baseData.entrainceNum.ToString();
	}
	
	public void RefreshNotice(){
		if(GameServer.checkConnection() && !showNotice){
			showNotice = true;
			GameObject obj = PanelManager.S.Load(PanelID.PANEL_NOTICEUI, 32);
			NoticeUI nUI = obj.GetComponent<NoticeUI>();
			nUI.Refresh(-1);	//-1代表是获取服务器数据
		}
	}

	private void RefreshMailIcon(){
		// The badge shows the total of both lists, e.g. 2 friend and 3 system messages show "5"; a
		// total of zero hides it.
		int mailCnt = sysMessageArray.Count + friendMessagerArray.Count;
		if(mailCnt <= 0){
			mailCntObj.SetActive(false);
		}
		else{
			mailCntObj.SetActive(true);
			UILabel lbl = mailCntObj.GetComponentInChildren<UILabel>();
			if(lbl != null){
				lbl.text = mailCnt.ToString();
			}
		}
		//主界面刷新
		MainMenu mainUI = FindObjectOfType<MainMenu>();
		if(mainUI != null){
			mainUI.RefreshMailCnt();
		}
	}
	
	public void OnMessage(WWW www){
		// Only a request without an error is handled; otherwise the lists and the badge keep their
		// old state.
		if(www.error == null){
			Dictionary<string, object> response =  Json.Deserialize(www.text) as Dictionary<string, object>;
			// If the reply has no "data" key, the lists keep their previous contents but the badge
			// is still refreshed.
			if(response.ContainsKey("data")){
				S.ReadMessageData(response["data"] as List<object>);
			}
			RefreshMailIcon();
		}
	}
	
	
	/// <summary>
	/// Reads the message data. 读取消息协议
	/// </summary>
	/// <param name="message_list">Message_list.</param>
	public void ReadMessageData(List<object> message_list)
	{
		// Both lists are cleared first so each reply replaces the mail rather than adding to it.
		friendMessagerArray.Clear();
		sysMessageArray.Clear();
		
		foreach (Dictionary<string, object> item in message_list) {
			
			Message m = new Message();
			// Items that readMessageItemData rejects are dropped.
			if (m.readMessageItemData(item)) {
				//分类处理
				if(m.type == "1"){
					friendMessagerArray.Add(m);
				}
				else{	//系统邮件
					sysMessageArray.Add(m);
				}
			}
		}
	}
	
}
