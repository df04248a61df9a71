/*
 * Builds the world leaderboard through a chain of server callbacks, then lays out one cloned row
 * per entry in a grid. Start clears the old rows and asks for the player's own rank. That rank
 * decides how many top entries to fetch. For ranks above 6, a second request fetches the rows
 * around the player, and both replies are appended to the same worldRankList. The grid is then
 * shifted so the player's row lands in a fixed place. Each top-list reply also sends a reward
 * check, whose entries pop up one per ShowRewardView call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRankView : MonoBehaviour {
	/// <summary>
	/// Grid that lays out the rows. It is found on this GameObject the first time InitGrid runs,
	/// and gridOrgPos keeps its starting local position so every re-layout is measured from the
	/// same origin.
	/// </summary>
	private UIGrid grid;
	private Vector3 gridOrgPos;
	
	/// <summary>
	/// Local position of the template's parent when first found. LoadWorldRankItems subtracts it
	/// from the parent's current position to learn how far the list container has moved.
	/// </summary>
	private Vector3 parentOrg;

	/// <summary>
	/// Row prefab under this object's parent, cloned once per entry. Its parent is also the
	/// container that the hide and show methods flatten and restore.
	/// </summary>
	private GameObject item_template;
	/// <summary>
	/// Row components currently under this object. They are destroyed and the list emptied before
	/// each reload, so rows do not pile up.
	/// </summary>
	private List<PlayerRankItem> items = new List<PlayerRankItem>();

	
	//fild rank                       infomation
	private List<PlayerRankInfo> worldRankList = new List<PlayerRankInfo>();
	/// <summary>
	/// Pending rewards from the last reward reply; ShowRewardView takes them from the front.
	/// </summary>
	public List<RankRewardInfo> worldRankRewardList = new List<RankRewardInfo>();

	/// <summary>
	/// Row of the current user, set whenever parsing meets the user's id. Parsing never resets it,
	/// so it keeps its old value when the user is not in any fetched row.
	/// </summary>
	public PlayerRankInfo curUserInfo;
	private string currentUserId;
	/// <summary>
	/// The player's world rank from the rank reply. It picks the fetch sizes, the extra row and the
	/// grid offset.
	/// </summary>
	private int currentUserRank;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so the tab buttons in PlayerTopViewClick reach
	/// whichever view woke last. It is null when no view exists.
	/// </summary>
	public static PlayerRankView instance = null;

	void Awake () {
		instance = this;
	}
	
	void OnDestroy () {
		instance = null;
	}

	// Use this for initialization
	void Start () {
                // Starts the request chain: the player's own rank, then the top list, then the
                // window around the player when needed.
                ShowRankListView();
	}

	public void CheckReward() {
		string userId = LoginUtils.Instance.CurrentUserInfo.userId;
		GameServer.Instance.GetWorldRankReward(userId, GetWorldRankRewardCompleted);
	}

	/// <summary>
	/// On a network error the failure is only logged and no reward pops up.
	/// </summary>
	public void GetWorldRankRewardCompleted(WWW www) {
		if(www.error == null) {
			GlobalFunctions.Log("dev====>GetWorldRankRewardCompleted: " + www.text);
			parseRankRewardResponse(www.text);
		} else {
			GlobalFunctions.Log("dev====>GetWorldRankRewardCompleted. errorMessage: " + www.error);
		}
	}

	public void parseRankRewardResponse(string jsonStr) {
		Dictionary<string, object> jsonObj = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
		
		// A reply counts only when its "r" field reads "0"; any other reply leaves the pending
		// list untouched.
		if(jsonObj.ContainsKey("r") && jsonObj["r"].ToString().Equals("0"))
		{
				List<object> rewardSource = jsonObj["data"] as List<object>;

			// The old pending list is replaced even when the new data is empty, so earlier unseen
			// rewards are dropped.
			worldRankRewardList = new List<RankRewardInfo>();
			
			if(rewardSource != null && rewardSource.Count > 0) {
				foreach(object user in rewardSource) {
					// Each element is written back to JSON and read again to get it as a
					// string-keyed dictionary.
					string strObj = MiniJSON.Json.Serialize(user);
					Dictionary<string, object> dic = MiniJSON.Json.Deserialize(strObj) as Dictionary<string, object>;
					
					RankRewardInfo info = new RankRewardInfo();
					info.userId = dic["_id"].ToString();
					info.userScore = int.Parse(dic["score"].ToString());
					info.userRank = int.Parse(dic["rank"].ToString());
					info.rewardItemCode = dic["items"].ToString();
					info.rewardAmount = int.Parse(dic["amount"].ToString());
					
					worldRankRewardList.Add(info);
				}
				
				// Only the first reward pops up here. UpdateReward then reports to the server at
				// once with no callback, and the remaining rewards wait for later ShowRewardView
				// calls.
				ShowRewardView();
				UpdateReward();
			} else {
			}
		}
	}

	public void UpdateReward() {
		string userId = LoginUtils.Instance.CurrentUserInfo.userId;
		GameServer.Instance.UpdateWorldRankReward(userId, null);
	}

	public void ShowRewardView() {
		// Each call shows one reward and drops it from the list, so three pending rewards need
		// three calls; on an empty list nothing happens.
		if(worldRankRewardList != null && worldRankRewardList.Count > 0) {
			GameObject rewardPanel = PanelManager.S.Load(PanelID.PANEL_WORLDRANK_REWARD, 6, false);
			RankRewardView rankRewardView = rewardPanel.GetComponentInChildren<RankRewardView>();

			rankRewardView.Set(worldRankRewardList[0]);

			worldRankRewardList.RemoveAt(0);
		}
	}

	public void HideWorldRankView()
	{
		// Hides by flattening the container's y scale to zero rather than deactivating it, so its
		// objects stay active and keep their state.
		item_template.transform.parent.localScale = new Vector3(1, 0, 1);	
	}
	
	public void ShowWorldRankView()
	{
		item_template.transform.parent.localScale = new Vector3(1, 1, 1);	

		// The tab controls are found by name under this object's grandparent. A missing name makes
		// FindChild return null, and the GetComponent call on it then throws.
		UISprite clickedBgSprite = (UISprite)this.transform.parent.parent.FindChild("clickedBg").GetComponent<UISprite>();

		UIImageButton friendButton = (UIImageButton)this.transform.parent.parent.FindChild("FriendTab").GetComponent<UIImageButton>();
		UIImageButton allButton = (UIImageButton)this.transform.parent.parent.FindChild("AllTab").GetComponent<UIImageButton>();
				
		UIPanel worldPanel = (UIPanel)this.transform.parent.parent.FindChild("Panel_RankList").GetComponent<UIPanel>();
		UIPanel friendPanel = (UIPanel)this.transform.parent.parent.FindChild("Panel_RankList_Friend").GetComponent<UIPanel>();

		// Panels are shown and hidden by y scale, the same way as the row container.
		worldPanel.transform.localScale = new Vector3(1f, 1, 1);
		friendPanel.transform.localScale = new Vector3(1, 0, 1);

		clickedBgSprite.transform.localPosition = new Vector3(179, 191, 0);

		// The active tab's button is disabled and the other one enabled, so only the hidden view
		// can be opened.
		friendButton.isEnabled = true;
		allButton.isEnabled = false;

		// The list reloads only when the flag is set. The flag is cleared first, so later tab
		// switches reuse the loaded rows.
		if(LoginUtils.Instance.CurrentUserInfo.userRankUpdateFlag) {
			LoginUtils.Instance.CurrentUserInfo.userRankUpdateFlag = false;
			ShowRankListView();
		}
	}

	public void ShowRankListView() {

		// InitGrid caches the grid and template and gathers existing rows into items, so the Clear
		// below can destroy them.
		InitGrid();
		
		if(items.Count != 0)
		{
			Clear();
		}
		
		if(this.worldRankList.Count != 0)
		{
			// Emptied so the top-list and window replies append to a fresh list.
			worldRankList.Clear();
		}
		
		currentUserId = UserData.Instance.baseData.userId;
		
		// With no connection nothing is requested and the grid stays empty.
		if (!GameServer.checkConnection()){
		
		} else {
			OnGetUserWorldRank(currentUserId);
		}
	}

	void Update () {
	
	}

	/// <summary>
	/// Fills four sample rows with ranks 1, 99, 999 and 9999 without any server call.
	/// </summary>
	public void testRanks()
	{
		PlayerRankInfo testInfo0 = new PlayerRankInfo();
		testInfo0.nickName = "test";
		testInfo0.rankNum = 1;
		testInfo0.recordScore = 123445;
		testInfo0.playerPortraitUrl = "http://portrait.example/user1.png";
		testInfo0.playerCharacterUrl = "http://203.0.113.10:8090/_public/img/shin.png";
		
		PlayerRankInfo testInfo1 = new PlayerRankInfo();
		testInfo1.nickName = "test";
		testInfo1.rankNum = 99;
		testInfo1.recordScore = 123445;
		testInfo1.playerPortraitUrl = "http://portrait.example/user1.png";
		testInfo1.playerCharacterUrl = "http://203.0.113.10:8090/_public/img/shin.png";
		
		PlayerRankInfo testInfo2 = new PlayerRankInfo();
		testInfo2.nickName = "test";
		testInfo2.rankNum = 999;
		testInfo2.recordScore = 123445;
		testInfo2.playerPortraitUrl = "http://portrait.example/user2.png";
		testInfo2.playerCharacterUrl = "http://203.0.113.10:8090/_public/img/shin.png";
		
		PlayerRankInfo testInfo3 = new PlayerRankInfo();
		testInfo3.nickName = "test";
		testInfo3.rankNum = 9999;
		testInfo3.recordScore = 123445;
		testInfo3.userId = "...";
		testInfo3.playerPortraitUrl = "http://portrait.example/user2.png";
		testInfo3.playerCharacterUrl = "http://203.0.113.10:8090/_public/img/shin.png";
		
		AddItem(testInfo0);
		AddItem(testInfo1);
		AddItem(testInfo2);
		AddItem(testInfo3);
		
		grid.Reposition();
	}

	public void OnAllTabClicked() {
		GlobalFunctions.Log("OnAllTabClicked");
	}

	public void LoadRanks()
	{
		// Rank 1 to 6 fits inside a top-10 list. For ranks 7 to 15 the top list stops just above
		// the player's window; for example, rank 12 asks for 6 entries, and the window of plus or
		// minus 5 then starts at rank 7. From rank 16 up, the top 10 is shown with a gap before
		// the window.
		if(currentUserRank <= 6)
		{
			OnGetWorldRankList(10);
		}
		else if(currentUserRank <= 15)
		{
			OnGetWorldRankList(currentUserRank - 6);
		}
		else
		{
			OnGetWorldRankList(10);
		}
	}
	
	public void LoadWorldRankItems()
	{
		// worldRankList holds the top entries first, then one extra entry for ranks 17 and up,
		// then the window rows.
		foreach(PlayerRankInfo playerInfo in worldRankList)
		{
			AddItem(playerInfo);
		}
		
		//reposition the grid
		int offsetPosition = 0;
		// In every branch the user's row is number min(rank, 17) in worldRankList, and the shift
		// is (row - 2) * 90, which is zero for rows 1 and 2. Rank 10 gives 720; rank 40 gives 15 *
		// 90 = 1350.
		if(currentUserRank < 3)
		{
			
		}
		else if(currentUserRank <= 5)
		{
			offsetPosition = (currentUserRank - 2) * 90;
		}
		else if(currentUserRank <= 16)
		{
			offsetPosition = (currentUserRank - 2) * 90;
		}
		else
		{
			offsetPosition = (17 - 2) * 90;	
		}
		
		// How far the container has moved from its first position. Subtracting it keeps the grid
		// placement independent of earlier scrolling: with offset 720 and a container 100 units
		// above its start, the grid sits at its original y plus 620.
		int curUserPos = (int)(grid.transform.parent.transform.localPosition.y - parentOrg.y);
		
		grid.transform.localPosition = new Vector3(gridOrgPos.x, gridOrgPos.y + offsetPosition - curUserPos, gridOrgPos.z);

		// Reposition lays the cloned rows out in order inside the grid.
		grid.Reposition();	
	}
	
	public void OnGetWorldRankList( int scope)
	{
		// scope is the number of top entries to ask for.
		GameServer.Instance.GetWorldRankList(scope, OnGetWorldRankListCompleted);
	}
	
	void OnGetWorldRankListCompleted(WWW www)
	{
		
		if(www.error == null)
		{
			GlobalFunctions.Log("dev====>OnGetWorldRankListCompleted: " + www.text);
			parseWorldRankList(www.text);
			
		}else{
			GlobalFunctions.Log("dev====>OnGetWorldRankListCompleted. errorMessage: " + www.error);	
		}
	}
	
	void parseWorldRankList(string jsonStr)
	{
		// A reward check is sent on every top-list reply, before the reply is read.
		CheckReward();

		Dictionary<string, object> jsonObj = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
		
		if(jsonObj.ContainsKey("r") && jsonObj["r"].ToString().Equals("0"))
		{
			// Returning here also skips LoadWorldRankItems and the window request, so the grid
			// stays empty.
			if(jsonObj["data"].ToString().Equals("-1"))	//not have any scores
			{
				return;
			}
			
			int numLength = int.Parse(jsonObj["number"].ToString());	//the rank list length
			List<object> rankIdSource = jsonObj["data"] as List<object>;
			List<object> userRankSource = jsonObj["score"] as List<object>;
			List<object> userInfoSource = jsonObj["userInfoList"] as List<object>;
			
			int index = 0 ;
			Dictionary<int, string> rankIdList = new Dictionary<int, string>();
			// Ids are keyed from 1 so that the key equals the rank; the first id is rank 1.
			foreach(object strObj in rankIdSource)
			{
				index++;
				string id = strObj.ToString();
				rankIdList.Add(index, id);
			}
			
			Dictionary<string, UserScoreList> userScoreList = new Dictionary<string, UserScoreList>();
			// Score entries are keyed by user id, and a repeated id makes Dictionary.Add throw.
			foreach(object user in userRankSource)
			{
				string strObj = MiniJSON.Json.Serialize(user);
				Dictionary<string, object> dic = MiniJSON.Json.Deserialize(strObj) as Dictionary<string, object>;
				
				string userId = dic["_id"].ToString();
				UserScoreList item = new UserScoreList();
				
				item.score = int.Parse(dic["score"].ToString());
				item.time = long.Parse(dic["time"].ToString());
				
				item.coin = int.Parse(dic["coin"].ToString());
				item.distance = int.Parse(dic["distance"].ToString());
				item.information = dic["information"].ToString();
				
				userScoreList.Add(userId, item);
			}
			
			Dictionary<string, UserInfoList> userInfoList = new Dictionary<string, UserInfoList>();
			foreach(object user in userInfoSource)
			{
				string strObj = MiniJSON.Json.Serialize(user);
				Dictionary<string, object> dic = MiniJSON.Json.Deserialize(strObj) as Dictionary<string, object>;				
				
				//user may not have any scores, just skip it;
				if(dic == null || dic.Count <= 0)
				{
					continue;
				}
				
				string userId = dic["_id"].ToString();
				
				UserInfoList item = new UserInfoList();
				item.userName = dic["username"].ToString();
				item.url = dic["url"].ToString();
				
				item.lastBestScore = int.Parse(dic["bestScore"].ToString());
				item.lastCoin = int.Parse(dic["coin"].ToString());
				item.lastDistance = int.Parse(dic["distance"].ToString());
				item.lastInfomation = dic["information"].ToString();
				item.worldGoldAmount = int.Parse(dic["allrank1"].ToString());
				item.worldSilvAmount = int.Parse(dic["allrank2"].ToString());
				item.worldBronAmount = int.Parse(dic["allrank3"].ToString());
				item.friendGoldAmount = int.Parse(dic["frerank1"].ToString());
				item.friendSilvAmount = int.Parse(dic["frerank2"].ToString());
				item.friendBronAmount = int.Parse(dic["frerank3"].ToString());
				
				userInfoList.Add(userId, item);
			}
			
			//create rank list according to id list
			for(int rankNum = 0; rankNum < userInfoList.Count; rankNum ++ )
			{
				// One row is built per non-empty info entry. Each rank looks up its id, then that
				// id's score and info; an id missing from either dictionary throws
				// KeyNotFoundException.
				PlayerRankInfo rankInfo = new PlayerRankInfo();
				rankInfo.rankNum = rankNum + 1;
				
				rankInfo.userId = rankIdList[rankInfo.rankNum];
				UserScoreList userSocreInfo = userScoreList[rankInfo.userId];
				UserInfoList userInfo = userInfoList[rankInfo.userId];
				
				rankInfo.recordScore = userSocreInfo.score;
				rankInfo.time = userSocreInfo.time;
				rankInfo.coin = userSocreInfo.coin;
				rankInfo.distance = userSocreInfo.distance;
				rankInfo.information = userSocreInfo.information;

				rankInfo.nickName = userInfo.userName;
				rankInfo.playerPortraitUrl = userInfo.url;
				rankInfo.playerCharacterUrl = "http://203.0.113.10:8090/_public/img/shin.png";
				rankInfo.lastBestScore = userInfo.lastBestScore;
				rankInfo.lastCoin = userInfo.lastCoin;
				rankInfo.lastDistance = userInfo.lastDistance;
				rankInfo.lastInformation = userInfo.lastInfomation;
				rankInfo.worldGoldAmount = userInfo.worldGoldAmount;
				rankInfo.worldSilvAmount = userInfo.worldSilvAmount;
				rankInfo.worldBronAmount = userInfo.worldBronAmount;
				rankInfo.friendGoldAmount = userInfo.friendGoldAmount;
				rankInfo.friendSilvAmount = userInfo.friendSilvAmount;
				rankInfo.friendBronAmount = userInfo.friendBronAmount;
				rankInfo.charsPortraitArray = new int[3];
				rankInfo.charsLevelArray = new int[3];

				string infoStr = rankInfo.information;
				// information holds portrait and level pairs, split on '-' and '|'. For example,
				// "3-2|5-1|7-4" gives portraits 3, 5, 7 and levels 2, 1, 4. Even tokens go to slot
				// i/2 and odd tokens to (i-1)/2, so the string may hold at most three pairs.
				string[] charsInfo = infoStr.Split(new char[]{'-', '|'});
				for(int i = 0; i< charsInfo.Length; i++) {
					if(i% 2 == 0) {
						rankInfo.charsPortraitArray[i / 2] = int.Parse(charsInfo[i]);
					}else{
						rankInfo.charsLevelArray[(i - 1 )/ 2] = int.Parse(charsInfo[i]);
					}	
				}

				rankInfo.lastCharsPortraitArray = new int[3];
				rankInfo.lastCharsLevelArray = new int[3];

				infoStr = rankInfo.lastInformation;
				// lastInformation, from the user info entry, is split the same way.
				charsInfo = infoStr.Split(new char[]{'-', '|'});
				for(int i = 0; i< charsInfo.Length; i++) {
					if(i % 2 == 0) {
						rankInfo.lastCharsPortraitArray[i / 2] = int.Parse(charsInfo[i]);
					}else{
						rankInfo.lastCharsLevelArray[(i - 1) / 2] = int.Parse(charsInfo[i]);
					}	
				}
				
				worldRankList.Add(rankInfo);
				
				//check the current user rank num
				if(currentUserId == rankInfo.userId)
				{
					// Remembers the player's own row when it appears in the top list.
					curUserInfo = rankInfo;
				}
				
			}
		}
		
		// For ranks 17 and up, an entry with only a userId set is appended. It puts a separate row
		// between the top 10 and the window, which starts at rank - 5, at least 12.
		if(currentUserRank >= 17)
		{
			PlayerRankInfo tmpInfo = new PlayerRankInfo();
			tmpInfo.userId = "aaa";
			worldRankList.Add(tmpInfo);
		}

		if(currentUserRank == -1) {
		}

		// Ranks up to 6 are already inside the top 10, so the grid is filled now. Otherwise the
		// window of 5 rows on each side is fetched, and the grid is filled when it arrives.
		if(currentUserRank <= 6)
		{
			LoadWorldRankItems();
		}
		else
		{
			OnGetUserWorldRankList(currentUserId, 5);
		}
	}

	//get user ranks scope: [-scope, 0, +scope]
	public void OnGetUserWorldRankList(string userId, int scope)
	{
		// The reply goes to OnGetUserWorldRankListCompleted, which appends to worldRankList.
		GameServer.Instance.GetUserWorldRandList(userId, scope, OnGetUserWorldRankListCompleted);
	}

	void OnGetUserWorldRankListCompleted(WWW www)
	{

		if(www.error == null)
		{
			GlobalFunctions.Log("dev====>OnGetUserWorldRankListCompleted: " + www.text);
			parseUserWorldRankList(www.text);
		}else{
			GlobalFunctions.Log("dev====>OnGetUserWorldRankListCompleted. errorMessage: " + www.error);	
		}
	}
	
	void parseUserWorldRankList(string jsonStr)
	{
		Dictionary<string, object> jsonObj = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
		
		if(jsonObj.ContainsKey("r") && jsonObj["r"].ToString().Equals("0"))
		{
			// A missing data field or the value "-1" ends here without building the grid.
			if(jsonObj.ContainsKey("data") && jsonObj["data"].ToString() != "-1")
			{
				//load teh user ranks
				
				List<object> idSource = jsonObj["data"] as List<object>;
				List<object> userRankSource = jsonObj["score"] as List<object>;
				List<object> userInfoSource = jsonObj["userInfoList"] as List<object>;
				
				List<string> userIds = new List<string>();
				
				foreach( object obj in idSource)
				{
					userIds.Add(obj.ToString());
				}
				//get the current user rank num in the world
				int curUserPositionInRankList = userIds.IndexOf(currentUserId);
				
				// Ranks come from the player's rank and the player's position in the returned id
				// list. With rank 20 and the player at index 5, index 0 gets rank 15 and index 10
				// gets rank 25. If the player's id is absent, IndexOf gives -1 and index 0 gets
				// rank 21.
				Dictionary<int, UserRankList> userRankList = new Dictionary<int, UserRankList>();
				
				int curRankNum = 0;
				int i = 0;
				foreach( object obj in idSource)
				{
					
					curRankNum = currentUserRank + (i - curUserPositionInRankList);

					
					string tmp = obj.ToString();
					UserRankList item = new UserRankList();
					item.rank = curRankNum;
					item.userId = tmp;
					// Keyed by position, so the build loop below walks the ids in server order.
					userRankList.Add(i, item);
					i ++;
				}
				
				Dictionary<string, UserScoreList> userScoreList = new Dictionary<string, UserScoreList>();
				foreach(object user in userRankSource)
				{
					string strObj = MiniJSON.Json.Serialize(user);
					Dictionary<string, object> dic = MiniJSON.Json.Deserialize(strObj) as Dictionary<string, object>;
					
					string userId = dic["_id"].ToString();
					UserScoreList item = new UserScoreList();
					
					item.score = int.Parse(dic["score"].ToString());
					item.time = long.Parse(dic["time"].ToString());
					
					item.coin = int.Parse(dic["coin"].ToString());
					item.distance = int.Parse(dic["distance"].ToString());
					item.information = dic["information"].ToString();
					
					userScoreList.Add(userId, item);
				}
				
				//load the user info
				Dictionary<string, UserInfoList> userInfoList = new Dictionary<string, UserInfoList>();
				foreach(object user in userInfoSource)
				{
					string strObj = MiniJSON.Json.Serialize(user);
					Dictionary<string, object> dic = MiniJSON.Json.Deserialize(strObj) as Dictionary<string, object>;				
					
					string userId = dic["_id"].ToString();
					
					UserInfoList item = new UserInfoList();
					item.userName = dic["username"].ToString();
					item.url = dic["url"].ToString();

					item.lastBestScore = int.Parse(dic["bestScore"].ToString());
					item.lastCoin = int.Parse(dic["coin"].ToString());
					item.lastDistance = int.Parse(dic["distance"].ToString());
					item.lastInfomation = dic["information"].ToString();
					item.worldGoldAmount = int.Parse(dic["allrank1"].ToString());
					item.worldSilvAmount = int.Parse(dic["allrank2"].ToString());
					item.worldBronAmount = int.Parse(dic["allrank3"].ToString());
					item.friendGoldAmount = int.Parse(dic["frerank1"].ToString());
					item.friendSilvAmount = int.Parse(dic["frerank2"].ToString());
					item.friendBronAmount = int.Parse(dic["frerank3"].ToString());
					
					userInfoList.Add(userId, item);
				}
				
				//create rank list with given id list
				for(int rankNum = 0; rankNum < userRankList.Count; rankNum ++ )
				{
					// One row per returned id, in order; each id must have matching score and info
					// entries, or the lookup throws.
					PlayerRankInfo rankInfo = new PlayerRankInfo();
					UserRankList user = userRankList[rankNum];
					
					rankInfo.rankNum = user.rank;
					rankInfo.userId = user.userId;
					UserScoreList userSocreInfo = userScoreList[rankInfo.userId];
					UserInfoList userInfo = userInfoList[rankInfo.userId];
					
					rankInfo.recordScore = userSocreInfo.score;
					rankInfo.time = userSocreInfo.time;
					rankInfo.coin = userSocreInfo.coin;
					rankInfo.distance = userSocreInfo.distance;
					rankInfo.information = userSocreInfo.information;

					rankInfo.nickName = userInfo.userName;
					rankInfo.playerPortraitUrl = userInfo.url;
					rankInfo.playerCharacterUrl = userInfo.url;
					rankInfo.lastBestScore = userInfo.lastBestScore;
					rankInfo.lastCoin = userInfo.lastCoin;
					rankInfo.lastDistance = userInfo.lastDistance;
					rankInfo.lastInformation = userInfo.lastInfomation;
					rankInfo.worldGoldAmount = userInfo.worldGoldAmount;
					rankInfo.worldSilvAmount = userInfo.worldSilvAmount;
					rankInfo.worldBronAmount = userInfo.worldBronAmount;
					rankInfo.friendGoldAmount = userInfo.friendGoldAmount;
					rankInfo.friendSilvAmount = userInfo.friendSilvAmount;
					rankInfo.friendBronAmount = userInfo.friendBronAmount;
					rankInfo.charsPortraitArray = new int[3];
					rankInfo.charsLevelArray = new int[3];
					// Split into portrait and level pairs, as in parseWorldRankList.
					string infoStr = rankInfo.information;
					string[] charsInfo = infoStr.Split(new char[]{'-', '|'});
					for(int k = 0; k< charsInfo.Length; k++) {
						if(k% 2 == 0) {
							rankInfo.charsPortraitArray[k / 2] = int.Parse(charsInfo[k]);
						}else{
							rankInfo.charsLevelArray[(k - 1 )/ 2] = int.Parse(charsInfo[k]);
						}	
					}

					rankInfo.lastCharsPortraitArray = new int[3];
					rankInfo.lastCharsLevelArray = new int[3];
					infoStr = rankInfo.lastInformation;
					charsInfo = infoStr.Split(new char[]{'-', '|'});
					for(int k = 0; k< charsInfo.Length; k++) {
						if(k % 2 == 0) {
							rankInfo.lastCharsPortraitArray[k / 2] = int.Parse(charsInfo[k]);
						}else{
							rankInfo.lastCharsLevelArray[(k - 1) / 2] = int.Parse(charsInfo[k]);
						}	
					}
					
					worldRankList.Add(rankInfo);
					
					//check the current user rank num
					if(currentUserId == rankInfo.userId)
					{
						curUserInfo = rankInfo;
					}
					
				}

				// The grid is filled only after the window is appended, so the top list and the
				// window appear together.
				LoadWorldRankItems();

			}
		}
	}
	
	public void OnGetUserWorldRank(string userId)
	{
		// First request in the chain; its reply sets currentUserRank and calls LoadRanks.
		GameServer.Instance.GetUserWorldRank(userId, OnGetUserWorldRankCompleted);
	}
	
	void OnGetUserWorldRankCompleted(WWW www)
	{

		if(www.error == null)
		{
			GlobalFunctions.Log("dev====>OnGetUserWorldRankCompleted: " + www.text);
			parseUserWorldRank(www.text);
		}else{
			GlobalFunctions.Log("dev====>OnGetUserWorldRankCompleted. errorMessage: " + www.error);	
		}
	}
	
	void parseUserWorldRank(string jsonStr)
	{
		Dictionary<string, object> jsonObj = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
		
		if(jsonObj.ContainsKey("r") && jsonObj["r"].ToString().Equals("0"))
		{
			// A non-numeric rank makes int.Parse throw, and the chain stops here.
			int rank = int.Parse(jsonObj["rank"].ToString());
			currentUserRank = rank;
			LoadRanks();

		}
	}
	

	#region grid and item operation

	/// <summary>
	/// An id with the rank computed from the player's position.
	/// </summary>
	private struct UserRankList 
	{
		public string userId;
		public int rank;
	}

	/// <summary>
	/// Parsed fields of one element of the "score" array.
	/// </summary>
	private struct UserScoreList 
	{
		public int score;
		public long time;
		
		public int coin;
		public int distance;
		public string information;
	}

	/// <summary>
	/// Parsed fields of one element of the "userInfoList" array. The last-prefixed values come from
	/// its bestScore, coin, distance and information fields.
	/// </summary>
	private struct UserInfoList
	{
		public string userName; 
		public string url;
		public int lastBestScore;
		public int lastDistance;
		public int lastCoin;
		public string lastInfomation;
		public int worldGoldAmount;
		public int worldSilvAmount;
		public int worldBronAmount;
		public int friendGoldAmount;
		public int friendSilvAmount;
		public int friendBronAmount;
	}

	private void InitGrid() {
		// The grid and template are looked up once, and their starting positions are captured
		// before any offset is applied.
		if(grid == null) {
			grid = this.GetComponent<UIGrid>();
			gridOrgPos = grid.transform.localPosition;
		}
		
		if(item_template == null) {
			item_template = this.transform.parent.FindChild("item_template").gameObject;
			parentOrg = item_template.transform.parent.transform.localPosition;
		}
		// Rebuilt on every call so that rows already in the hierarchy are tracked for Clear.
		LoadItems();
	}
	
	private void AddItem(PlayerRankInfo rankInfo) {
		// Clones the template under this object. Scale and position are reset because Reposition
		// sets the final layout.
		GameObject go = Instantiate(item_template) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = Vector3.zero;
		
		PlayerRankItem rankItem = go.GetComponent<PlayerRankItem>();
		rankItem.info = rankInfo;
		rankItem.Set(rankInfo);
		items.Add(rankItem);
	}
	
	private void LoadItems() {
		items.Clear();
		// GetComponentsInChildren searches this object and its descendants. The template is a
		// child of the parent, so it is never picked up and never destroyed by Clear.
		PlayerRankItem[] rankItems = this.transform.GetComponentsInChildren<PlayerRankItem>();
		items = new List<PlayerRankItem> (rankItems);		
	}
	
	private void Clear() {
		foreach(PlayerRankItem item in items) {
			// Destroy takes effect at the end of the frame, so the old rows vanish after this
			// method returns, while the list is emptied at once.
			Destroy(item.gameObject);
		}
		items.Clear();
	}

	#endregion
}
