/*
 * Builds the friend leaderboard list. Start calls ShowRankListView, which caches the grid and
 * nearby objects and destroys any rows already under the grid. When a connection exists and Weibo
 * login is active, it also requests the friend ranking. The response callback parses two parallel
 * JSON arrays into PlayerRankInfo entries in server order, and LoadFriendRankItems clones one row
 * per entry and scrolls the grid. Update shows either the grid or the Weibo login prompt every
 * frame, and the tab methods show or collapse the list by scaling its container's y axis.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class PlayerFriendRankView : MonoBehaviour
{
	/// <summary>
	/// Per-user values read from one element of the "score" array, keyed by that element's "_id"
	/// during parsing.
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
	/// Per-user values read from one element of the "userInfoList" array; bestScore, coin, distance
	/// and information become the last* values, and allrank1..3 and frerank1..3 become the world
	/// and friend medal counts.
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
	
	private struct UserRankList
	{
		public string userId;
		public int rank;
	}
	
	private UIGrid grid;
	/// <summary>
	/// Grid local position captured on the first InitGrid; LoadFriendRankItems offsets from this
	/// base rather than the current position, so repeated loads don't add up.
	/// </summary>
	private Vector3 gridOrgPos;
	private Vector3 parentOrg;
	private GameObject item_template;
	private GameObject item_weibo;
	private GameObject weibo_instance;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no view is alive.
	/// </summary>
	public static PlayerFriendRankView instance = null;
	
	private string currentUserId;
	/// <summary>
	/// Read by LoadFriendRankItems to work out how far to scroll the list.
	/// </summary>
	private int currentUserRank;
	/// <summary>
	/// Row components currently under the grid; LoadItems rebuilds the list and Clear empties it.
	/// </summary>
	List<PlayerFriendRankItem> items = new List<PlayerFriendRankItem>();
	
	//存放好友列表
	List<PlayerRankInfo> friendRankList = new List<PlayerRankInfo>();
	
	void Awake()
	{	
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
	
	void Start()
	{
		this.ShowRankListView();
	}
	
	public void WeiboLoginComplete()
	{
		
	}
	
	/// <summary>
	/// The template's parent is the container that also holds the grid, so setting its y scale to 0
	/// hides the whole list without deactivating it; rows and their state remain until shown again.
	/// </summary>
	public void HideFriendRankView()
	{
		item_template.transform.parent.localScale = new Vector3 (1, 0, 1);
	}
	
	/// <summary>
	/// Restores the list container, then switches the tab state. The world panel collapses to zero
	/// height, the friend panel is restored, the highlight moves under the friend tab, and the
	/// friend button is disabled so the active tab can't be clicked again.
	/// </summary>
	public void ShowFriendRankView()
	{
		item_template.transform.parent.localScale = new Vector3 (1, 1, 1);
		
		// Each call looks up the sibling widgets by name two levels above this object; a missing
		// name makes FindChild return null and the following GetComponent call throws.
		UISprite clickedBg = base.transform.parent.parent.FindChild("clickedBg").GetComponent<UISprite>();
		UIPanel panelWorld = base.transform.parent.parent.FindChild("Panel_RankList").GetComponent<UIPanel>();
		UIPanel panelFriend = base.transform.parent.parent.FindChild("Panel_RankList_Friend").GetComponent<UIPanel>();
		UIImageButton btnFriend = base.transform.parent.parent.FindChild("FriendTab").GetComponent<UIImageButton>();
		UIImageButton btnWorld = base.transform.parent.parent.FindChild("AllTab").GetComponent<UIImageButton>();
		
		panelWorld.transform.localScale = new Vector3 (1, 0, 1);
		panelFriend.transform.localScale = new Vector3 (1, 1, 1);
		
		clickedBg.transform.localPosition = new Vector3 (70, 191, 0);
		btnFriend.isEnabled = false;
		btnWorld.isEnabled = true;
	}
	
	/// <summary>
	/// Rebuilds from scratch. InitGrid must run first because it caches references and also refills
	/// items from the grid's current children, which Clear then destroys.
	/// </summary>
	public void ShowRankListView()
	{	
		InitGrid();
		if(items.Count != 0)
		{
			Clear();
		}
		
		// parseFriendRankList appends to this list, so stale entries must be removed before a new
		// request or rows would be duplicated.
		if(friendRankList.Count != 0)
		{
			friendRankList.Clear();
		}
		
		currentUserId = LoginUtils.Instance.CurrentUserInfo.userId;
		
		// Without a connection the list stays empty; no request is sent and no rows are rebuilt.
		if(!GameServer.checkConnection())
		{
			return;	
		}
		
		// Only Weibo-logged-in players get a friend ranking request; otherwise Update shows the
		// login prompt instead of the grid.
		if (SdkUtils.Instance.IsLoginWeibo)
		{
			OnGetFriendRankList(currentUserId);
		}
	}
	
	/// <summary>
	/// Runs every frame once InitGrid has found the prompt. When logged in it shows the grid and
	/// collapses the prompt; when logged out it does the reverse, so login changes take effect
	/// without a refresh.
	/// </summary>
	void Update()
	{
		if(item_weibo != null)
		{
			if(SdkUtils.Instance.IsLoginWeibo)
			{
				item_weibo.transform.localScale = new Vector3(1f, 0, 1f);
				grid.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				item_weibo.transform.localScale = new Vector3(1f, 1f, 1f);
				grid.transform.localScale = new Vector3(1f, 0, 1f);
			}
		}
	}
	
	public void LoadFriendRankItems()
	{	
		foreach (PlayerRankInfo info in friendRankList)
		{
			AddItem(info);
		}
		
		// Scrolls so the viewer's row sits near the top. Ranks below 3 need no shift; otherwise
		// the grid moves up 90 units per rank beyond 2, e.g. rank 5 gives (5 - 2) * 90 = 270.
		int offsetY;
		if(currentUserRank < 3)
		{
			offsetY = 0;	
		}
		else
		{
			offsetY = (currentUserRank - 2) * 90;
		}
		
		//调整列表位置到当前玩家的位置
		int parentY = (int)(grid.transform.parent.transform.localPosition.y - parentOrg.y);
		// parentY is how far the scroll parent has moved since InitGrid captured parentOrg, and
		// subtracting it cancels that drag. For example, a parent at 120 with an origin of 0 and
		// rank 5 gives a grid y of gridOrgPos.y + 270 - 120.
		grid.transform.localPosition = new Vector3(gridOrgPos.x, gridOrgPos.y+offsetY-parentY, gridOrgPos.z);
		// Reposition lays the new rows out in grid order, since AddItem places every clone at the
		// origin.
		grid.Reposition();
	}
	
	///HTTPGET
	public void OnGetFriendRankList(string userId)
	{
		// The request is asynchronous; rows appear only once OnGetFriendRankListCompleted runs.
		GameServer.Instance.GetUserFriendRank(userId, OnGetFriendRankListCompleted);
	}
	
	///HTTPGET
	private void OnGetFriendRankListCompleted(WWW www)
	{
		// Errors are only logged, so the list stays as ShowRankListView cleared it.
		if(www.error == null)
		{
			GlobalFunctions.Log("rank====>OnGetFriendRankListCompleted: " + www.text);
			parseFriendRankList(www.text);
		}
		else
		{
			GlobalFunctions.Log("rank====>OnGetFriendRankListCompleted. errorMessage: " + www.error);
		}
	}
	
	private void parseFriendRankList(string jsonStr)
	{
		// An "r" value of "0" is treated as success; any other value, or a missing "r" key, leaves
		// the list empty with no error.
		Dictionary<string, object> result = Json.Deserialize(jsonStr) as Dictionary<string, object>;
		if(result.ContainsKey("r")) 
		{
			if(result["r"].ToString().Equals("0"))
			{
				List<object> scoreObjList = result["score"] as List<object>;
				List<object> userInfoObjList = result["userInfoList"] as List<object>;
				
				Dictionary<string, UserScoreList> scoreInfoList = new Dictionary<string, UserScoreList>();
				Dictionary<int, string> rankList = new Dictionary<int, string>();
				
				//取score的值
				int rankNo = 0;
				// An element's position in the "score" array is its rank: the first element gets
				// 1, the second 2, and so on. rankList maps that number back to the user id.
				foreach (object scoreObj in scoreObjList)
				{
					rankNo++;
					
					// The Serialize/Deserialize round trip turns each element into a
					// Dictionary<string, object> for keyed lookup. A missing key throws
					// KeyNotFoundException and a non-numeric value throws FormatException, which
					// stops the whole parse.
					string json = Json.Serialize(scoreObj);
					Dictionary<string, object>  scoreDetails = Json.Deserialize(json) as Dictionary<string, object>;

					string userIdIndex = scoreDetails["_id"].ToString();
					UserScoreList infoDetails = new UserScoreList();
					infoDetails.score = System.Int32.Parse(scoreDetails["score"].ToString());
					infoDetails.time = System.Int64.Parse(scoreDetails["time"].ToString());
					infoDetails.coin = System.Int32.Parse(scoreDetails["coin"].ToString());
					infoDetails.distance = System.Int32.Parse(scoreDetails["distance"].ToString());
					infoDetails.information = scoreDetails["information"].ToString();
					// A user id that appears twice in "score" makes Add throw ArgumentException.
					scoreInfoList.Add(userIdIndex, infoDetails);
					
					//添加到排序列表
					rankList.Add(rankNo, userIdIndex);
				}
				
				//取useinfolist的值
				Dictionary<string, UserInfoList> userInfoList = new Dictionary<string, UserInfoList>();
				foreach (object userInfotObj in userInfoObjList)
				{
					string json = Json.Serialize(userInfotObj);
					Dictionary<string, object>  userInfoDetails = Json.Deserialize(json) as Dictionary<string, object>;

					string userIdIndex = userInfoDetails["_id"].ToString();
					UserInfoList infoDetails = new UserInfoList();
					infoDetails.userName = userInfoDetails["username"].ToString();
					infoDetails.url = userInfoDetails["url"].ToString();
					infoDetails.lastBestScore = System.Int32.Parse(userInfoDetails["bestScore"].ToString());
					infoDetails.lastCoin = System.Int32.Parse(userInfoDetails["coin"].ToString());
					infoDetails.lastDistance = System.Int32.Parse(userInfoDetails["distance"].ToString());
					infoDetails.lastInfomation = userInfoDetails["information"].ToString();
					
					infoDetails.worldGoldAmount = System.Int32.Parse(userInfoDetails["allrank1"].ToString());
					infoDetails.worldSilvAmount = System.Int32.Parse(userInfoDetails["allrank2"].ToString());
					infoDetails.worldBronAmount = System.Int32.Parse(userInfoDetails["allrank3"].ToString());
					infoDetails.friendGoldAmount = System.Int32.Parse(userInfoDetails["frerank1"].ToString());
					infoDetails.friendSilvAmount = System.Int32.Parse(userInfoDetails["frerank2"].ToString());
					infoDetails.friendBronAmount = System.Int32.Parse(userInfoDetails["frerank3"].ToString());
					userInfoList.Add(userIdIndex, infoDetails);
				}
				
				// Ranks run from 1 to count with no gaps, so rankList[i + 1] always exists. Every
				// ranked id also needs a userInfoList entry, or the lookup throws
				// KeyNotFoundException.
				for (int i = 0, count = rankList.Count; i < count; i++)
				{
					PlayerRankInfo info = new PlayerRankInfo();
					
					info.rankNum = i+1;
					info.userId = rankList[info.rankNum];
					
					UserScoreList infoPlayer = scoreInfoList[info.userId];
					UserInfoList infoUserInfo = userInfoList[info.userId];
					
					info.recordScore = infoPlayer.score;
					info.time = infoPlayer.time;
					info.coin = infoPlayer.coin;
					info.distance = infoPlayer.distance;
					info.information = infoPlayer.information;
					info.nickName = infoUserInfo.userName;
					info.playerPortraitUrl = infoUserInfo.url;
					info.playerCharacterUrl = "http://203.0.113.10:8090/_public/img/shin.png";
					
					info.lastBestScore = infoUserInfo.lastBestScore;
					info.lastCoin = infoUserInfo.lastCoin;
					info.lastDistance = infoUserInfo.lastDistance;
					info.lastInformation = infoUserInfo.lastInfomation;
					
					info.worldGoldAmount = infoUserInfo.worldGoldAmount;
					info.worldSilvAmount = infoUserInfo.worldSilvAmount;
					info.worldBronAmount = infoUserInfo.worldBronAmount;
					info.friendGoldAmount = infoUserInfo.friendGoldAmount;
					info.friendSilvAmount = infoUserInfo.friendSilvAmount;
					info.friendBronAmount = infoUserInfo.friendBronAmount;
					
					// Splitting on '-' and '|' yields alternating portrait and level tokens, e.g.
					// "100-5|200-3" becomes ["100","5","200","3"], giving portraits [100, 200, 0]
					// and levels [5, 3, 0]. Slots without a pair stay 0, more than three pairs
					// throws IndexOutOfRangeException, and an empty string fails Int32.Parse.
					info.charsPortraitArray = new int[3];
					info.charsLevelArray = new int[3];
					string information = info.information;
					string [] infosplit = information.Split(new char[2] {'-','|'});
					for (int j = 0; j < infosplit.Length; j++)
					{
						if (j % 2 == 0)
						{
							info.charsPortraitArray[j/2] = System.Int32.Parse(infosplit[j]);
						}
						else
						{
							info.charsLevelArray[(j-1)/2] = System.Int32.Parse(infosplit[j]);
						}
					}
					
					// The last-game information string is decoded with the same pairing into its
					// own pair of arrays.
					info.lastCharsPortraitArray = new int[3];
					info.lastCharsLevelArray = new int[3];
					information = info.lastInformation;
					infosplit = information.Split(new char[2] {'-','|'});
					for (int j = 0; j < infosplit.Length; j++)
					{
						if (j % 2 == 0)
						{
							info.lastCharsPortraitArray[j/2] = System.Int32.Parse(infosplit[j]);
						}
						else
						{
							info.lastCharsLevelArray[(j-1)/2] = System.Int32.Parse(infosplit[j]);
						}
					}
					
					
					friendRankList.Add(info);
				}
				
				// Rows are built only after every entry has parsed; an exception above leaves
				// friendRankList partly filled and shows no rows.
				LoadFriendRankItems();
				
			}
		}
	}
	
	private void InitGrid()
	{
		// References and origin positions are captured only once, so later calls keep the original
		// base positions even after the grid has moved.
		if(grid == null)
		{
			grid = GetComponent<UIGrid>();
			gridOrgPos = grid.transform.localPosition;
		}
		
		if(item_template == null)
		{
			item_template = base.transform.parent.FindChild("item_template").gameObject;
			// parentOrg is the local position of the scroll parent, captured once as the base for
			// the scroll offset.
			parentOrg = item_template.transform.parent.transform.localPosition;
		}

		if(item_weibo == null)
		{
			item_weibo = base.transform.parent.FindChild("SinaWeibo").gameObject;
		}
		
		// Always refreshes items from the grid's current children, so Clear destroys every row
		// that exists, including ones from earlier loads.
		LoadItems();
	}
	
	private void AddItem(PlayerRankInfo rankInfo)
	{
		// Setting the parent keeps the world transform, so local scale and position are reset
		// after reparenting; grid.Reposition lays the row out later.
		GameObject go = Instantiate(item_template) as GameObject;

		go.transform.parent = transform;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		go.transform.localPosition = Vector3.zero;

		PlayerFriendRankItem item = go.GetComponent<PlayerFriendRankItem>();
		// The row keeps the info object as well as displaying it.
		item.info = rankInfo;
		item.Set(rankInfo);
		items.Add(item);
	}
	
	private void LoadItems()
	{
		// Replaces the list instead of merging, so tracked rows that are no longer children are
		// dropped.
		items.Clear();
		PlayerFriendRankItem[] arrayitem = transform.GetComponentsInChildren<PlayerFriendRankItem>();
		items = new List<PlayerFriendRankItem>(arrayitem);
	}
	
	private void Clear()
	{
		// Destroy is deferred to the end of the frame, so the objects still exist briefly; the
		// list is emptied at once so AddItem starts from an empty list.
		foreach (PlayerFriendRankItem item in items)
		{
			Destroy(item.gameObject);
		}
		items.Clear();
	}
	
}
