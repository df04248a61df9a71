/*
 * Caches the UI panels and orders them by depth. PanelID wraps a panel name, and implicit
 * conversions let its string constants be used as keys and compared. Load creates each prefab from
 * Resources once, parents it under the manager and sets its depth as z = -10 * deep; later loads
 * reactivate and move the cached object. Remove only hides a panel, and currLevel then becomes the
 * active panel with the lowest z. DestroyPanel and UnLoadAll are the only calls that drop objects
 * from the cache.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keys compare by the wrapped string, since struct equality compares fields by value.
/// </summary>
public struct PanelID{
	private string V;
	public PanelID(string aa){
		V = aa;
	}
	public static string PANEL_POPUP = "Panel_Popup";
	public static string PANEL_LOADING = "Panel_Loading";
	public static string PANEL_LOADUI = "Panel_LoadUI";
	public static string PANEL_SETTING = "Panel_Setting";
	public static string PANEL_MESSAGE = "Panel_Message_Or_Friend";
	public static string PANEL_BUY = "Panel_ItemBuy_PopUp";
	public static string PANEL_CHAR = "Panel_PopUpCharaSelect";

	//新流程
	public static string PANEL_MAIN = "Panel_Main";		//关卡主界面
	public static string PANEL_ENDLESS_LOOP = "Panel_Loop_Pattern";
	//底部导航页
	public static string PANEL_BASE = "Panel_Base";
	public static string PANEL_LEVEL_MAP = "Panel_LevelMap";			//关卡地图
	public static string PANEL_LEVEL_READY = "Panel_LevelReady";		//关卡准备界面
	public static string PANEL_LEVEL_CHAR = "Panel_LevelCharacters";	//关卡解锁主角界面
	public static string PANEL_LEVEL_CULTURE = "Panel_LevelCulture";	//关卡文化教育界面
	public static string PANEL_LEVEL_RWD = "Panel_LevelRwd";		//关卡完成时主角解锁界面
	public static string PANEL_LEVEL_RWD_NOTICE = "Panel_LevelRwd_Notice";		//关卡完成时云孩子解锁界面
	public static string PANEL_LEVEL_ENTRANCE = "Panel_Entrance";			//挑战关卡进入界面
	public static string PANEL_GOLD_ENTRANCE = "Panel_GoldEntrance";	//符石挑战详细信息界面

	public static string POPUP_STORE_COIN = "Popup_Store_Coin";	//金币商城
	public static string POPUP_STORE_DIAMOND = "Popup_Store_Diamond";	//钻石商城
	public static string POPUP_IOS_DIAMOND = "Popup_iOS_Diamond";	//IOS钻石商城
	public static string POPUP_STORE_POWER = "Panel_Store_Power";	//饼干商城
	public static string POPUP_STORE_ENTRANCE = "Panel_Store_Entrance";	//符石商城
	public static string NOTICE_STORE_LACK = "Notice_Store_Lack";	//物品不足的提示弹出
	public static string POPUP_NOTICE = "Popup_Notice";	//用户公告

	public static string PANEL_MAIL = "Panel_Mail";	//邮件
	public static string PANEL_ACTIVE = "Panel_Active";	//活动
	public static string PANEL_SUPERGIFT = "Panel_SuperGift";	//超值礼包
	public static string PANEL_ITEMGIFT = "Panel_ItemGift";	//道具礼包
	public static string PANEL_CHARGIFT = "Panel_CharGift";	//角色礼包
	public static string PANEL_GOLDVIP = "Panel_GoldVip";	//成为金卡会员
	public static string PANEL_TIMEGIFT = "Panel_timegift";	//限时礼包
	public static string PANEL_ENDLESSGIFT = "Panel_EndlessGift";	//无尽礼包
	
	public static string PANEL_GETITEM = "Panel_GetItem";  //获得物品
	public static string PANEL_GETRWD = "Panel_GetRwd";	//签到领奖
	public static string PANEL_TUTOR = "Panel_Tutorial";	//新手介绍
	public static string PANEL_WORLDRANK_REWARD = "WorldRank_Reward";	//世界排名奖励	
	public static string PANEL_SIGN = "Panel_Sign";	//签到
	public static string PANEL_NOTICEUI = "Panel_Notice";	//广告界面
	public static string PANEL_CHRINFO = "Panel_CharacterInfo";	//角色信息界面
	public static string PANEL_TASK = "Panel_TASK";	//任务
	public static string PANEL_TASK_RWD = "Panel_TaskRwd";		//任务奖励
	public static string PANEL_BASIC_RWD = "Panel_BasicRwd";	//基础奖励弹出界面（体力恢复等）
	public static string PANEL_EXCHANGE_CODE = "Panel_ExchangeCode";	//兑换码界面
	public static string PANEL_DISCOUNT_STORE = "Panel_DiscountStore";	//商品优惠中

	//宠物相关UI
	public static string PANEL_UI_PET = "Panel_PetUI";	//宠物界面
	public static string PANEL_SELECTPET = "Panel_SelectPet";	//选择宠物界面
	public static string PANEL_PET_DETAIL = "PetDetailPanel";	//宠物详情
	public static string PANEL_SELECT_COUNT = "Panel_SelectCount";	//宠物选择数量界面

	public static string PANEL_PET_LOTTERY = "Panel_PetLottery";	//宠物抽取界面
	public static string PANEL_PET_MERGE = "Panel_PetMerge";	//宠物融合界面
	public static string PANEL_PET_RWD = "Panel_PetRwd";	//宠物抽取/融合奖励界面
	public static string PANEL_PET_BOOKS = "PetBooksPanel";	//宠物图鉴界面

	//游戏用到的界面


	public static string GAME_QUEST = "Game_Quest";	//云孩子解锁界面
	public static string GAME_PETRWD = "Game_PetRwd";								//获得累积宠物生日礼物
	public static string GAME_RECOVERY = "Game_Recovery";	//体力恢复界面
	public static string GAME_RECORD = "Game_NewRecord";	//新纪录界面

	public static string GAME_QUESTEND = "Game_QuestEnd";   //新云孩子拿到hit界面
	public static string GAME_REWARD = "Game_Lottery";   //奖励拿到hit界面
  
    //角色数据云收集界面
    public static string GAME_CHRRECOVERY = "Game_CHR_Recovery";   //云孩子收集  
    public static string GAME_TEAMRECOVERY = "Game_TEAM_Recovery";   //团队数据收集	
    public static string GAME_SPRINT = "Game_SPRINT"; //一键回魂
    public static string GAME_RANK = "Game_Rank"; //排名界面
    public static string GAME_ACTION = "Game_Action"; //活动界面
    public static string POPUP_PLAYER_INFO = "Popup_Player_Info";//玩家信息界面
    
	public override string ToString ()
	{
		// Returns null for a default PanelID.
		return V;
	}
	
	public static implicit operator string(PanelID id){
		return id.ToString();
	}
	
	public static implicit operator PanelID(string id){
		return new PanelID(id);
	}
}

public class PanelManager : MonoBehaviour {
	public static PanelManager S = null;
	/// <summary>
	/// Hidden panels stay in the cache; only DestroyPanel and UnLoadAll remove entries.
	/// </summary>
	public Dictionary<PanelID, GameObject> list;
	/// <summary>
	/// Changed on Load for a fixed set of ids, on every Remove, and by callers.
	/// </summary>
	public PanelID currLevel = PanelID.PANEL_BASE;
	
	void Awake(){
		S = this;
		list = new Dictionary<PanelID, GameObject>();
	}
	
	void OnDestroy(){
		UnLoadAll();
		S = null;
	}

	public bool Contain(PanelID id){
		return list.ContainsKey(id);
	}

	public bool ContainActive(PanelID id){
		if(list.ContainsKey(id)){
			// Returns the panel object's own active flag.
			return list[id].gameObject.active;
		}
		return false;
	}

	public GameObject Get(PanelID id){
		// Not a lookup: it creates or reactivates the panel and moves it to depth 1.
		return Load(id, 1);
	}

	public GameObject GetPanel(PanelID id){
		// Unlike Get, loads nothing and returns null when the id is not cached.
		if(list.ContainsKey(id)){
			return list[id];
		}
		else{
			return null;
		}
	}

	/// <summary>
	/// The active panel nearest the front wins, e.g. depth 1 (z -10) against depth 30 (z -300)
	/// picks the depth-30 panel. With none active, the result is PANEL_BASE.
	/// </summary>
	public PanelID GetFrontID(){
		PanelID pid = PanelID.PANEL_BASE;
		float lastPos = 100;
		foreach(KeyValuePair<PanelID, GameObject> item in list){
			if(item.Value != null && item.Value.active){
				Vector3 pos = item.Value.transform.localPosition;
				if(pos.z < lastPos){
					lastPos = pos.z;
					pid = item.Key;
				}
			}
		}
		return pid;
	}

	public bool IsOpenPanel(PanelID ID){
		foreach(KeyValuePair<PanelID, GameObject> item in list){
			// Same result as ContainActive, with an extra null check, found by scanning.
			if(item.Value != null && item.Value.active){
				if(item.Key == ID){
					return true;}
			}
		}
		return false;
	}
	
	public GameObject Load(PanelID id, int deep = 1, bool eff = false){
		// currLevel is updated before loading, even if the prefab then fails to load.
		OnLoadPanel(id);
		if(!list.ContainsKey(id)){
			// The prefab path is "Prefabs/" plus the id, e.g. "Prefabs/Panel_Main".
			UnityEngine.Object obj = Resources.Load("Prefabs/" + id);
			if(obj == null){
				Debug.LogError("panel id: " + id);
				return null;
			}
			GameObject panel = Instantiate(obj) as GameObject;
			panel.transform.parent = transform;
			// deep 5 gives z -50; a larger deep sits further in front.
			panel.transform.localPosition = new Vector3(0, 0, -10 * deep);
			panel.transform.localScale = Vector3.one;
			panel.transform.localRotation = Quaternion.identity;
			panel.name = id.ToString();
			// The panel takes the manager's layer.
			panel.layer = gameObject.layer;
			list.Add(id, panel);
			if(eff)
				PlayShakeEff(panel);
			return panel;
		}
		// A cached panel is reactivated and moved to the new depth, so reopening it with another
		// deep changes its order.
		list[id].gameObject.SetActive(true);
		list[id].transform.localPosition = new Vector3(0, 0, -10 * deep);
		if(eff)
			PlayShakeEff(list[id]);
		return list[id];
		
	}
	
	public bool Remove(PanelID id){
		// A missing id logs a warning and returns false; otherwise currLevel is recomputed from
		// the panels left active.
		if(list.ContainsKey(id)){
			list[id].gameObject.SetActive(false);
			currLevel = GetFrontID();
			return true;
		}
		GlobalFunctions.Log("panel manager warning, id: " + id);
		return false;
	}

	public void DestroyPanel(PanelID id){
		if(list.ContainsKey(id)){
			GameObject go = list[id];
			// Removing the entry first makes the next Load create a fresh instance.
			list.Remove(id);
			Destroy(go);
		}
	}
	
	/// <summary>
	/// Destroys every cached panel, clears the cache and unloads unused assets; OnDestroy calls it.
	/// </summary>
	public void UnLoadAll(){
		foreach(KeyValuePair<PanelID, GameObject> item in list){
			Destroy(item.Value);
		}
		list.Clear();
		Resources.UnloadUnusedAssets();
	}
	
	public void OnLoadPanel(PanelID panelid){
		//调整只有主界面，关卡准备，角色选择界面才能调整当前
		if(panelid == PanelID.PANEL_MAIN || panelid == PanelID.PANEL_LEVEL_READY || panelid == PanelID.PANEL_LEVEL_MAP
		   || panelid == PanelID.PANEL_LEVEL_CHAR || panelid == PanelID.PANEL_PET_LOTTERY || panelid == PanelID.PANEL_PET_MERGE
		   || panelid == PanelID.PANEL_UI_PET){
			currLevel = panelid;
		}
	}

	public void PlayOpenEff(GameObject g){
		Vector3 endScale = Vector3.one;
		// Grows the panel from 10% to full size over 0.3 s.
		g.transform.localScale = endScale * 0.1f;
		UITweener tw = TweenScale.Begin(g, 0.3f, endScale);
		tw.method = UITweener.Method.EaseIn;
	}
	
	private void PlayShakeEff(GameObject g){
		Vector3 endScale = Vector3.one;
		// Used when Load is called with eff: grows the panel from 60% to full size over 0.4 s with
		// a bounce.
		g.transform.localScale = endScale * 0.6f;
		UITweener tw = TweenScale.Begin(g, 0.4f, endScale);
		tw.method = UITweener.Method.BounceIn;
	}
}
