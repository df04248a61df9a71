/*
 * Shows and grants the first-clear reward of the last played level. The reward comes from that
 * level's firstpass string, written as id_count. Refresh parses it to set the icon, label and
 * title, and the OK click parses it again to credit the player before closing the panel.
 */
using UnityEngine;

public class GameLevelRwd : GameWindow {
	[SerializeField]
	private GameObject btn_OK;
	[SerializeField]
	public UILabel label;
	[SerializeField]
	public UILabel titleLabel;
	[SerializeField]
	public UISprite iconSpr;

	protected override void Start(){
		base.Start ();
		UIEventListener.Get (btn_OK.gameObject).onClick += (GameObject go) => {
			string firstPassReq = LevelManager.S.dic[GameApp.lastLevelId].firstpass;
			string[] ss = firstPassReq.Split('_');
			GetGameRwdData(ss[0],ss[1]);
			PanelManager.S.Remove(PanelID.PANEL_GETRWD);
			
			// After the reward is granted, the character gift panel opens only if getChrGift is
			// not 1 and isFirstToLevel(102) returns true.
			UserData userData = UserData.Instance;
			if( userData.exData1.getChrGift != 1 ){
				if( GlobalFunctions.isFirstToLevel(102) ){
					PanelManager.S.Load( PanelID.PANEL_CHARGIFT , PopDepth.NORMAL, true );
				}
			}
		};
	}

	public void Refresh(){
		string firstPassReq = LevelManager.S.dic[GameApp.lastLevelId].firstpass;
		string[] ss = firstPassReq.Split('_');
		ParseGameRwdUI(ss[0],ss[1]);
		titleLabel.text = "恭喜你首次通过第"+TransferLevel(GameApp.lastLevelId)+"关，获得奖励";
	}

	/// <summary>
	/// levelid / 100 picks the prefix and levelid % 100 the remainder: 105 gives "5" and 203 gives
	/// "2/3".
	/// </summary>
	private string TransferLevel( int levelid ){
		int mod1 = levelid / 100;
		int mod2 = levelid % 100;
		if (mod1 == 1) {
			return mod2.ToString();
		}
		return mod1 + "/" + mod2;
	}
	
	/// <summary>
	/// TryParse sets the value to 0 on failure, so a bad id logs an error and carries on as id 0
	/// rather than the initial 100.
	/// </summary>
	private void GetGameRwdData( string _id, string _val ){
		int itemID = 100;
		if( !int.TryParse( _id, out itemID ) ){
			Debug.LogError("config parse error "+ _id);
		}
		int itemNum = 0;
		if( !int.TryParse( _val, out itemNum ) ){
			Debug.LogError("config parse error "+ _val);
		}
		UserData userData = UserData.Instance;
		// Coins, diamonds, crayons and entrance tickets go to base balances and are saved with
		// RefreshBase. Any other id goes to the item inventory through AddItemCnt.
		if( GamePlay.isCoinItem((StageObjectType)itemID) ){
			userData.baseData.coinNum += itemNum;
			userData.RefreshBase();
		}else if( itemID == (int)StageObjectType.DIAMOND ){
			userData.baseData.sumDiamondNum += itemNum;
			userData.RefreshBase();
		}else if( itemID == (int)StageObjectType.CRAYON ){
			userData.baseData.crayonNum += itemNum;
			userData.RefreshBase();
		}else if( itemID == (int)StageObjectType.ENTRANCE ){
			userData.baseData.entrainceNum += itemNum;
			userData.RefreshBase();
		}else{
			userData.AddItemCnt( itemID, itemNum );
		}
	}

	/// <summary>
	/// Uses the same branch order as GetGameRwdData, so the reward shown matches what OK grants. An
	/// id missing from ItemManager only logs an error and leaves the icon and label unchanged.
	/// </summary>
	private void ParseGameRwdUI( string _id, string _val ){
		int itemID = 100;
		if( !int.TryParse( _id, out itemID ) ){
			Debug.LogError("config parse error "+ _id);
		}
		int itemNum = 0;
		if( !int.TryParse( _val, out itemNum ) ){
			Debug.LogError("config parse error "+ _val);
		}
		if( GamePlay.isCoinItem((StageObjectType)itemID) ){
			iconSpr.spriteName = "item_coin";
			iconSpr.MakePixelPerfect();
			label.text = "金币 " + itemNum;
			GameAlert.Show("获得金币"+ itemNum);
		}else if( itemID == (int)StageObjectType.DIAMOND ){
			iconSpr.spriteName = "item_dia";
			iconSpr.MakePixelPerfect();
			label.text = "钻石 " + itemNum;
			GameAlert.Show("获得钻石"+ itemNum);
		}else if( itemID == (int)StageObjectType.CRAYON ){
			iconSpr.spriteName = "item_energy";
			iconSpr.MakePixelPerfect();
			label.text = "饼干 X" + itemNum;
			GameAlert.Show("获得饼干"+ itemNum);
		}else if( itemID == (int)StageObjectType.ENTRANCE ){
			iconSpr.spriteName = "item_entrance";
			iconSpr.MakePixelPerfect();
			label.text = "门票 X" + itemNum;
			GameAlert.Show("获得门票"+ itemNum);
		}else{
			if( ItemManager.S.dic.ContainsKey( itemID ) ){
				ItemModel model = ItemManager.S.dic[itemID];
				string itemName = model.name;
				iconSpr.spriteName = model.icon;
				iconSpr.MakePixelPerfect();
				label.text = itemName + " X" + itemNum;
				GameAlert.Show("获得"+ itemName + " X" + itemNum);
			}else{
				Debug.LogError("invalid item id: " + itemID);
			}
		}
	}

}
