using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class GameServer : MonoBehaviour
{
	public const string BASE_URL = "http://game.example:8090/";
    public const string STATIC_URL = "http://dl.game.example/";

    public const string LOCAL_URL = "http://dl.game.example/_public/shinFile/shin/";

	public delegate void OnResponse( WWW www );

    public enum connectStatusType
    {
        offline,
        carrier,
        wifi,
    }

    public connectStatusType connectStatus;
	
	private static GameServer _instance;
	
	public struct RequestResult
	{
        public int result_code;
        public string message;

        public bool isValid() {
            return result_code == 0;
        }
	}

	public static GameServer Instance
	{
		get
		{      
			if (!_instance)
			{
				_instance = (GameServer)FindObjectOfType(typeof(GameServer));				
				if (!_instance)
				{
					GameObject obj = new GameObject("GameServer");
					_instance = (GameServer)obj.AddComponent(typeof(GameServer));

					DontDestroyOnLoad(_instance);
				}
			}
			return _instance;
		}
	}

    private string user_id = "mac_" + GlobalFunctions.GetIdentifier();

    public string UserID
    {
        get {
            return user_id;
        }

        set {
            user_id = value;
        }
    }
	
    public bool isGeusetUser() {
        return (user_id == null || user_id.Length < 1);
    }

    public static bool checkConnection() {
        NetworkReachability state = Application.internetReachability;
        if (state == NetworkReachability.NotReachable)
        {
            Instance.connectStatus = connectStatusType.offline;
            return false;
        }
        else if (state == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Instance.connectStatus = connectStatusType.carrier;
            return true;
        }
        else if (state == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Instance.connectStatus = connectStatusType.wifi;
            return true;
        }

        return false;
        
    } 
	
	//***************************
	// Http request connection
	//***************************
	public void HttpPost(string url, Dictionary<string, string> param, OnResponse response = null) {
		
		if (url != null) {
            WWWForm form = new WWWForm();

            string md5Str = string.Empty;
			foreach (KeyValuePair<string, string> pair in param) {
				form.AddField(pair.Key, pair.Value);
                md5Str += pair.Value;
			}

            string sign = GlobalFunctions.GetMD5(md5Str + "SIGN_SALT_PLACEHOLDER");
            form.AddField("sign", sign);
									
			StartCoroutine(postConnect(BASE_URL + url, form, response ));
		}
	}

    public void HttpGet(string url, OnResponse response = null) {
        if (url != null)
        {
            StartCoroutine(connect(BASE_URL + url, response));
        }
    }
	
	IEnumerator postConnect( string url, WWWForm param, OnResponse response = null )
	{
        GlobalFunctions.Log("post====>" + url);
        WWW www = new WWW( url, param );
		
		yield return www;
		
		if ( www.error != null ) {
			Debug.LogError("WWW Error: " + www.error + " url: " + url );
		}
		else {
            GlobalFunctions.Log("WWW Ok!: " + www.text);
		}
		
		if ( response != null ) {
			response.Invoke( www );
		}
		
		www.Dispose();
	}

    IEnumerator connect(string url, OnResponse response = null)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error != null)
        {
            GlobalFunctions.Log("WWW Error: " + www.error);
        }
        else
        {
            GlobalFunctions.Log("WWW Ok!: " + www.text);
        }

        if (response != null)
        {
            response.Invoke(www);
        }

        www.Dispose();
    }



    public static RequestResult ParseResult(string response_json) {
        Dictionary<string, object> dic = Json.Deserialize(response_json) as Dictionary<string, object>;
        return ParseResult(dic);
    }

	
	public static RequestResult ParseResult(Dictionary<string, object> result_dic)
    {
        RequestResult result_bean = new RequestResult();
        result_bean.result_code = JsonUtil.ParseInt(result_dic["result"], 0);
        result_bean.message = result_dic["resultMsg"].ToString();
        return result_bean;
	}

    //***********
    // RESTFULL
    //***********
    public void Register(OnResponse response) 
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("dev_id", "mac_" + GlobalFunctions.GetIdentifier());
        param.Add("weibo_id", "");
        param.Add("username", "");
        param.Add("weiboList", "");
        HttpPost("user/set", param, response);
    }

    public void UpdateUser(string userId, string weiboId, string weiboName, string weiboUrl, string friendList, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("_id", userId);
        param.Add("weibo_id", weiboId);
        param.Add("username", weiboName);
        param.Add("url", weiboUrl);
        HttpPost("user/update", param, response);
    }

    public void SearchUser(string userId, string weiboId, OnResponse response) 
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("_id", userId);
        param.Add("weibo_id", weiboId);
        HttpPost("user/search", param, response);
    }


    public void GetWorldRankList(int scope, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("scope", scope.ToString());

        HttpPost("score/searchRedis", param, response);
    }

    public void GetUserWorldRandList(string userId, int scope, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", user_id);
        param.Add("date", "");
        param.Add("scope", scope.ToString());

        HttpPost("score/getScopeRedis", param, response);
    }

    /// <summary>
    /// 世界排行
    /// </summary>
    public void GetUserWorldRank(string userId, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", user_id);
        HttpPost("score/getRedis", param, response);
    }

    /// <summary>
    /// 好友排行
    /// </summary>
    public void GetUserFriendRank(string userId, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", user_id);
        HttpPost("score/friendList", param, response);
    }


    /// <summary>
    /// 获得奖励情况
    /// </summary>
    public void GetWorldRankReward(string userId, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", user_id);
        HttpPost("prize/search", param, response);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void UpdateWorldRankReward(string userId, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", user_id);
        HttpPost("prize/update", param, response);
    }


	
	public void Login(string user_id, OnResponse response) {
		
		Dictionary<string, string> param = new Dictionary<string, string>();
		
		string devId = string.Empty;
#if UNITY_EDITOR
		devId = "test";
#else
		devId = SystemInfo.deviceUniqueIdentifier;
#endif
		
		Debug.LogError("userid: " + user_id);
        this.user_id = user_id;
		
        param.Add("userID", this.user_id);
		param.Add ("os", devId);
		param.Add ("osVer", SystemInfo.operatingSystem);
		param.Add ("deviceModel", SystemInfo.deviceModel);
        param.Add("clientVerCode", 1.ToString());
        param.Add("accessToken", "test_access_token");
		
		HttpPost("login", param, response );
	}

    /// <summary>
    /// 请求消息
    /// </summary>
    /// <param name="response"></param>
    public void GetMessage(OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("userId", user_id);

        HttpPost("message/get", param, response);
    }

    public void deleteOneMessage(string id, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("userId", user_id);
        param.Add("_id", id);

        HttpPost("message/updateandget", param, response);   
    }

    public void deleteAllMessage(int type, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("userId", user_id);
        param.Add("type", type.ToString());

        HttpPost("message/update", param, response);   
    }
    /// <summary>
    /// 获得公告
    /// </summary>
    /// <param name="valid">1为请求可以生效的公告，0为请求所有公告</param>
    
	public void GetNotice(int valid, OnResponse response) {
        Dictionary<string, string> param = new Dictionary<string, string>();

        if(valid == 0)
        {
            param.Add("valid", "0");
        }
        else
        {
            param.Add("valid", "1");
        }

		HttpPost("notice/get", param, response);
	}
	
	public void GetRewards(List<string> reward_ids, OnResponse response) {

		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userID", user_id);
		string rewardIds = JsonUtil.ListToJsonStr( reward_ids );
        param.Add("rewards", rewardIds);
		HttpPost("get_reward/", param, response);
	}

	public void GameReport(int score, int distance, int coins, int itemCount, int jump, int doubleJump, int attack, int getScoreItems, string clearMissionID, OnResponse response)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userID", user_id);
		param.Add("score", score.ToString());
		param.Add("distance", distance.ToString());
		param.Add("coins", coins.ToString());
		param.Add("itemCount", itemCount.ToString());
		param.Add("jump", jump.ToString());
		param.Add("double", doubleJump.ToString());
		param.Add("attack", attack.ToString());
		param.Add("getScoreItems", getScoreItems.ToString());
		param.Add("clearMissionID", clearMissionID);
        
		HttpPost("game_report/", param, response);
	}

    public void InviteFriend(string friend_id ,OnResponse response) {

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userID", user_id);
        param.Add("friendID", friend_id);

        HttpPost("invite/", param, response);
    }

    public void AddFriendship(int point, OnResponse response)
    {
    }

    public void RequestLevelUp(int character_id, OnResponse response) {

    }

    public void BuySlot(bool by_diamond, bool by_coin, OnResponse response) {

    }

    public void BuyCharacter(int character_id, bool by_diamond, bool by_coin, OnResponse response) {

    }

	
	public void UpdateWorldRank(int score, int coin, int dist, string info, OnResponse response) {

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", user_id);
        param.Add("score", score.ToString());
        param.Add("coin", coin.ToString());
        param.Add("distance", dist.ToString());
        param.Add("information", info);

        HttpPost("score/updateRedis/", param, response);
    }

    public void RequestTime(OnResponse response) {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("dev_id", GlobalFunctions.GetIdentifier());

        HttpPost("user/getTime/", param, response);
    }

    public void UpdateActiveValid(string id, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("id", id);
        HttpPost("account/action_active_check", param, response);
    }

    public void UpdateActionNum(string number, OnResponse response)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("user", user_id);
        param.Add("number", number);
        HttpPost("account/get_action_num", param, response);
    }
}
