/*
 * Shows one level node on the rotating level map. Refresh places the node at its model coordinates
 * and turns it to face outward. It then picks the icon, the number and the stars from the level
 * type, the mode and whether the level is before, at or after the last reached level, and the
 * current level registers itself with the parent GameMap. Dragging and releasing a node are passed
 * to GameMap to rotate the map. A click checks crayons, level type, lock state and star
 * requirements, then either offers a paid unlock or calls GoLevel, which opens the ready panel and
 * closes the map.
 */
using UnityEngine;

public class MapItem : MonoBehaviour {

	private const int screenWidth = 1136;
	/// <summary>
	/// The direction of the node from the map origin in degrees, e.g. a node at (0, 100) gives 90.
	/// </summary>
	public float rotateAngle = 0f;
	[SerializeField]
	private UISprite iconSpr;
	[SerializeField]
	private UISprite[] starSpr;
	[SerializeField]
	private UILabel numLabel;
	[SerializeField]
	private UISprite freeSpr;
	public int levelid = 101;	// 当前地图对应的ID
	public int lastid = 101;	//玩家玩到的地图ID
	public void Refresh(int _levelid, int lastLevel){
		int mapid = _levelid / 100;
		levelid = _levelid;
		lastid = lastLevel;
		freeSpr.enabled = false;
		LevelModel lm = LevelManager.S.dic[levelid];
		transform.localPosition = new Vector3(lm.x, lm.y, 0);
		rotateAngle = Mathf.Atan2(lm.y, lm.x) * Mathf.Rad2Deg;
		// Subtracting 90 turns the node's local up axis to point away from the centre; a node at
		// (100, 0) gets -90 degrees.
		transform.localEulerAngles = new Vector3(0, 0, -90 + Mathf.Atan2(lm.y, lm.x) * Mathf.Rad2Deg);
		if(lm.type == 2){		// boss图标
			gameObject.name = "item_boss";
		}
		else if(lm.type == 3){	//挑战关卡
			gameObject.name = "item_spacial";
		}
		else{
			gameObject.name = "item_normal";
		}

		starSpr[0].enabled = false;
		starSpr[1].enabled = false;
		starSpr[2].enabled = false;
		// The number label is shown only for levels already passed, i.e. ids below lastLevel.
		numLabel.enabled = _levelid < lastLevel;
		if(GameApp.levelMode == LevelMode.General){
			// Only type 1 shows a number, the last two digits of the id, e.g. 305 shows "5".
			numLabel.text = lm.type == 1 ? (_levelid % 100).ToString() : string.Empty;
			if(_levelid < lastLevel){
				iconSpr.spriteName = lm.type == 1 ? "level_general" : "level_boss";
				// Stars appear only when UserData has a record for the level; each flag equal to 1
				// picks "star", any other value "star2".
				if(UserData.Instance.levelItems.ContainsKey(levelid)){
					LevelData ld = UserData.Instance.levelItems[levelid];
					starSpr[0].enabled = true;
					starSpr[1].enabled = true;
					starSpr[2].enabled = true;
					starSpr[0].spriteName = ld.star1 == 1 ? "star" : "star2";
					starSpr[1].spriteName = ld.star2 == 1 ? "star" : "star2";
					starSpr[2].spriteName = ld.star3 == 1 ? "star" : "star2";
				}
			}
			else if(_levelid == lastLevel){
				iconSpr.spriteName = lm.type == 1 ? "level_general" : "level_boss";
				// The current level hands itself to the enclosing GameMap.
				NGUITools.FindInParents<GameMap>(gameObject).SetShin(this);
			}
			else{
				iconSpr.spriteName = lm.type == 1 ? "level_empty" : "level_boss";
			}
			// Type 3 overrides whichever icon was picked above.
			if(lm.type == 3){
				iconSpr.spriteName = "level_specail";
			}
		}
		else{
			// In the other mode the shown number is offset by 14, e.g. 318 shows "4".
			numLabel.text = lm.type == 1 ? (_levelid % 100 - 14).ToString() : string.Empty;
			if(_levelid < lastLevel){
				iconSpr.spriteName = lm.type == 1 ? "level_general_diff" : "level_boss_diff";
				if(UserData.Instance.levelItems.ContainsKey(levelid)){
					LevelData ld = UserData.Instance.levelItems[levelid];
					starSpr[0].enabled = true;
					starSpr[1].enabled = true;
					starSpr[2].enabled = true;
					starSpr[0].spriteName = ld.star1 == 1 ? "star" : "star2";
					starSpr[1].spriteName = ld.star2 == 1 ? "star" : "star2";
					starSpr[2].spriteName = ld.star3 == 1 ? "star" : "star2";
				}
				
			}
			else if(_levelid == lastLevel){
				iconSpr.spriteName = lm.type == 1 ? "level_general_diff" : "level_boss_diff";
				NGUITools.FindInParents<GameMap>(gameObject).SetShin(this);
			}
			else{
				iconSpr.spriteName = lm.type == 1 ? "level_empty_diff" : "level_boss_diff";
			}
			if(lm.type == 3){
				iconSpr.spriteName = "level_special_diff";
			}
		}
		iconSpr.MakePixelPerfect();
		
		// freeSpr was disabled at the start of Refresh, so the free marker is reset on every
		// refresh.
		RefreshFree();
	}

	public void RefreshFree(){
		LevelModel lm = LevelManager.S.dic[levelid];
		UserData ud = UserData.Instance;
		// The free marker shows only on type 3 levels while freeDayEntrance is 1.
		if(lm.type == 3 && ud.baseData.freeDayEntrance == 1){
			freeSpr.enabled = true;			//是挑战关卡
		}
	}
	
	private void CulAbgule(int _mapid){
		// Turns the node by -90 degrees per map step, e.g. map 3 gives -180.
		transform.localEulerAngles = new Vector3(0, 0, -90 * (_mapid - 1));
	}
	
	private void OnDrag(Vector2 delta){
		// The horizontal drag delta rotates the whole map.
		NGUITools.FindInParents<GameMap>(gameObject).OnRotateBall(delta.x);
	}
	
	private void OnPress(bool press){
		if(!press){
			NGUITools.FindInParents<GameMap>(gameObject).OnPressBall();
		}
	}
	
	private void OnClick(){
		// With zero or fewer crayons the level is not entered; the power store opens at depth 20.
		if(UserData.Instance.baseData.crayonNum <= 0){
			GameAlert.Show("没有饼干，跑不动了！");
			PanelManager.S.Load(PanelID.POPUP_STORE_POWER, 20);
			return;
		}
		LevelModel lm = LevelManager.S.dic[levelid];
		// Type 3 levels always open the entrance panel, whatever lastid is.
		if(lm.type == 3){//野球挑战关
			//显示挑战关卡界面
			GameObject obj = PanelManager.S.Load(PanelID.PANEL_LEVEL_ENTRANCE, 5);
			LevelEntranceUI enUI = obj.GetComponent<LevelEntranceUI>();
			enUI.Refresh(UserData.Instance.baseData.freeDayEntrance == 1, levelid);
		}
		else{
			// Ids above the last reached level are locked; only types 1 and 2 show the locked
			// message, and other types do nothing.
			if(levelid > lastid){
				if(lm.type == 1 || lm.type == 2){
					MessagePopup.PopupMessage(TextResManager.instance.Get("UI_LOCKED"), false);
				}
			}
			else{

				//判断是否需要特殊解锁
				string add1 = lm.addition1;
				// "N" means there is no extra condition; otherwise the value is split on '_', and
				// an "S" prefix needs stars, e.g. "S_30" needs 30 stars on map levelid / 100.
				if(add1 != "N"){
					string[] addAry = add1.Split('_');
					if(addAry[0] == "S"){//星星解锁判断
						int cost = int.Parse(addAry[1]);
						// The check is skipped when there are enough stars or the level was
						// already unlocked by payment; with 22 of 30 stars the popup reports 8
						// missing.
						if(UserData.Instance.GetMapStarsCnt(levelid / 100) < cost
						   && !UserData.Instance.baseData.GetUnlimitedLevel(levelid)){
							MessagePopup.PopupMessage(string.Format("当前地图还差" + (cost - UserData.Instance.GetMapStarsCnt(levelid / 100)) + "星才能解锁此关卡,消耗10钻一键解锁"), true, ()=>{
								// Pays 10 diamonds, passing levelid through to PayCall as o; the
								// map's levelId is set to this level.
								GlobalFunctions.PayDiamond(10, PayCall, levelid);
								//刷新地图
								GameMap gm = NGUITools.FindInParents<GameMap>(gameObject);
								gm.levelId = levelid;
							}, null, CertainType.ONCELOCK, -490);
							return;
						}
					}
				}
				GoLevel();
			}
		}
	}

	private void PayCall(int para, object o){
		// 0 means the payment went through: the purchase is logged with the balance minus 10, the
		// level is unlocked and entered. 2 means it was cancelled, and other values do nothing.
		if(para == 0){
			PLog.Write(LogType.BUY, PLog.StarUnlock(UserData.Instance.baseData.sumDiamondNum - 10, 10, (int)o));
			//解锁
			UserData.Instance.baseData.AddUnlimitedLevel((int)o);
			GoLevel();
		}
		else if(para == 2){
			GameAlert.Show("您取消了此次购买！");
		}
	}

	private void GoLevel(){
		// Load has already made the ready panel currLevel; removing the map afterwards makes
		// PanelManager recompute it from the panels still active.
		GameObject obj1 = PanelManager.S.Load(PanelID.PANEL_LEVEL_READY, 1);
		LevelReadyUI lruUI = obj1.GetComponent<LevelReadyUI>();
		if(lruUI != null){
			lruUI.Refresh(LevelManager.S.dic[levelid]);
		}

		//先全局保存当前关卡
		GameApp.levelId = levelid;
		PanelManager.S.Remove(PanelID.PANEL_LEVEL_MAP);
		// The item gift shows only on the first level start without a claimed gift; the flag is
		// cleared before loading so it opens once.
		if(UserData.Instance.exData1.isLevelStartFirst && UserData.Instance.baseData.getItemGift == 0){
			UserData.Instance.exData1.isLevelStartFirst = false;
			UserData.Instance.RefreshBase();
			PanelManager.S.Load(PanelID.PANEL_ITEMGIFT, 5, true);				//弹出道具礼包
		}
	}
}
