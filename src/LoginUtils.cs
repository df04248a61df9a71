/*
 * Holds the current player's account data in a singleton created on first access and registers new
 * players with the game server. IsGoRegister drops an expired Weibo login, copies the saved id,
 * names and flag from UserData into currentUserInfo, sets the server user id and returns true when
 * the player is not yet registered. OnGoRegister then sends the request; its callback fills
 * currentUserInfo from the JSON reply, or from a device-based fallback on a network error, and
 * saveUserInfo writes it back to UserData.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class LoginUtils {
	private static LoginUtils instance;
	
	private UserInfo currentUserInfo = new UserInfo();

	/// <summary>
	/// Created lazily with no locking.
	/// </summary>
	public static LoginUtils Instance {
		get {
			if (instance == null)
				instance = new LoginUtils ();
			return instance;
		}
	}
	
	public UserInfo CurrentUserInfo {
		get { return this.currentUserInfo; }
		set { this.currentUserInfo = value; }
	}
	
	public bool IsGoRegister()
	{
		if(SdkUtils.Instance.IsLoginWeibo && SdkUtils.Instance.IsTokenExpired)
		{
			SdkUtils.Instance.IsLoginWeibo = false;
		}
		
		// Only isRegister is copied before the braces; the block still always runs, so id and
		// names load whether or not the player is registered.
		currentUserInfo.isRegister = UserData.Instance.baseData.isRegister;
		{
			currentUserInfo.userId = UserData.Instance.baseData.userId;
			currentUserInfo.userName = UserData.Instance.baseData.userName;
			currentUserInfo.weiboId = UserData.Instance.baseData.weiboId;
			GlobalFunctions.Log("dbg====>" + currentUserInfo.ToString());
		}
		GameServer.Instance.UserID = UserData.Instance.baseData.userId;
		
		// True means the caller should go on to OnGoRegister.
		if(!currentUserInfo.isRegister)
			return true;
		return false;
	}
	
	public void OnGoRegister()
	{
		GameServer.Instance.Register(OnGameRegisterCompleted);

        //GA日志: 总系统_用户账号变化_登录(_注册)
        PLog.Write("login", PLog.LogBodyNewUser());
	}
	
	private void OnGameRegisterCompleted(WWW www)
	{
		bool is_register_success = false;
		if(www.error == null)
		{
			Dictionary<string,object> ResultJSON = Json.Deserialize(www.text)as Dictionary<string,object>;
			// Without "r" the reply changes nothing and the earlier values are saved again; with
			// it, the three fields read below must exist or the indexer throws.
			if(ResultJSON.ContainsKey("r"))
			{
				is_register_success = true;
				
				currentUserInfo.userId = ResultJSON["userId"].ToString();
				Debug.Log("uid: " + currentUserInfo.userId);
				currentUserInfo.weiboId = ResultJSON["weibo_id"].ToString();
				currentUserInfo.userName = ResultJSON["username"].ToString();
				currentUserInfo.isRegister = true;
				
				GameServer.Instance.UserID = currentUserInfo.userId;
				GlobalFunctions.Log("dbg====>register success" + string.Concat("userInfo: ",currentUserInfo.ToString()));
			}
		}
		else
		{
			Debug.LogError("dbg====>Register Error");
			// The fallback id is "mac_" plus the device identifier; isRegister is left unchanged,
			// so the flag written back stays as it was.
			currentUserInfo.userId = "mac_" + GlobalFunctions.GetIdentifier();
			currentUserInfo.userName = "欢乐的小新";
			GlobalFunctions.Log("dbg====>" + string.Concat("userInfo: ",currentUserInfo.ToString()));
		}
		
		// Runs after every reply, so UserData matches currentUserInfo before the SDK account is
		// set.
		saveUserInfo();
		SdkUtils.Instance.ShinSetTDGAAccount();
	}

	private void saveUserInfo()
	{
		UserData.Instance.baseData.userId = currentUserInfo.userId;
		UserData.Instance.baseData.weiboId = currentUserInfo.weiboId;
		UserData.Instance.baseData.userName = currentUserInfo.userName;
		UserData.Instance.baseData.isRegister = currentUserInfo.isRegister;
		UserData.Instance.RefreshBase();
	}
}
