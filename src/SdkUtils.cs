/*
 * Holds the Android bridge for platform calls and the stored social login state. Awake stores this
 * component as the static Instance, so Instance is null until Awake runs. The login flag reads and
 * writes through user data, while token expiry and the auth JSON come from PlayerPrefs. Each
 * bridge method fetches the current Unity activity and calls a Java method on it by name, and the
 * login, friend and sharing methods only show a not-supported alert.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SdkUtils : MonoBehaviour {

	static SdkUtils instance;

	#region Constructor
	private SdkUtils () {}
	#endregion
	#region Properties

	public static SdkUtils Instance{
		get {
			return instance;
		}
	}


	bool isLoginWeibo;
	public bool IsLoginWeibo
	{
		get {
			// The getter always re-reads user data, so the backing field only mirrors the last
			// read or write.
			isLoginWeibo = UserData.Instance.baseData.isWeiboLogin;
			return isLoginWeibo;
		}
		set {
			isLoginWeibo = value;
			UserData.Instance.baseData.isWeiboLogin = isLoginWeibo;
		}
	}

	bool isTokenExpired;

	public bool IsTokenExpired {
		get {

			// Unix time in seconds: the current tick count minus the tick count of the Unix epoch,
			// divided by ten million ticks per second.
			long select = (System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
			// The stored value must parse as a 64-bit integer, or Int64.Parse throws.
			long selectFixed = Int64.Parse(PlayerPrefs.GetString("sina_expiresIn"));

			GlobalFunctions.Log("dbg====>timeExpire:"+selectFixed.ToString());
			GlobalFunctions.Log("dbg====>timeNow:"+select.ToString());

			//time on app expired
			if(select - selectFixed  > 2592000)
			{
				// The token counts as expired once more than 2592000 seconds (30 days) have passed
				// since the stored time; exactly 30 days still counts as valid.
				isTokenExpired = true;
			}
			//token not expired
			else
			{
				isTokenExpired = false;
			}
			return isTokenExpired;
		}
	}

	private string mSinaOnAuthToken;
	/// <summary>
	/// Sets the sina onauth token.
	/// Gets the sina onauth token.
	/// </summary>
	/// <value>The sina onauth token.</value>
	public string SinaOnAuthToken
	{
		set {
			
			mSinaOnAuthToken = value;
		}
		get {
			
			// Built once, on the first get, when nothing was set: the three stored values go into
			// one JSON object keyed by their PlayerPrefs names. A value that was set is returned
			// as given.
			if(mSinaOnAuthToken == null)
			{
				string accessToken = PlayerPrefs.GetString("sina_accessToken");
				string weiboUid = PlayerPrefs.GetString("sina_weiboUid");
				string expiresIn = PlayerPrefs.GetString("sina_expiresIn");

				var dict = new Dictionary<string, object>();
				dict.Add ("sina_accessToken", accessToken);
				dict.Add ("sina_weiboUid", weiboUid);
				dict.Add ("sina_expiresIn", expiresIn);

				mSinaOnAuthToken = MiniJSON.Json.Serialize(dict);
			}
			return mSinaOnAuthToken;
		}
	}
	#endregion

	// Use this for initialization
	void Awake ()	{
		instance = this;
	}

	void Start () {

	}

	public void AdvertInit()
	{
	}

	public void StartZBS()
	{
		// Each of these calls passes the method name, or the score as text, as its single string
		// argument.
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("StartZBS", "StartZBS");
	}

	public void ShowZBSRank()
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("ShowRank", "ShowRank");
	}

	public void StartZBSEasy()
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("StartZBSEasy", "StartZBSEasy");
	}

	public void UpZBSScore(int score)
	{
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("UpScore", score.ToString());
	}


	public void SinaWeiboOnAuth()
	{
		// Shows only an alert; no login or request is made.
		GameAlert.Show("当前版本暂不支持微博！");
	}

	public void SinaGetUsersInfo()
	{
		GameAlert.Show("当前版本暂不支持微博！");
	}

	public void SinaGetFriendsInfo()
	{
		GameAlert.Show("当前版本暂不支持微博！");
	}

	public void SinaOnLogout()
	{
		GameAlert.Show("当前版本暂不支持微博！");
	}

	public void WeixinMessageShare(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}

	public void InitAdvert(string message)
	{
	}

	public void WeixinShareMessageToFriend(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}


	public void WeixinAppShare(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}


	public void WeixinShareAppToFriend(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}

	public void WeixinImageShare(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}

	public void WeixinImageShareToFriend(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}

	public void WeixinWebPageShare(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}

	public void WeixinShareWebPageToFriend(string message)
	{
		GameAlert.Show("当前版本暂不支持微信！");
	}

	public void ShinQuitGame()
	{
		// The using blocks dispose the Java class and activity handles once the call returns.
		using(AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
			{
				jo.Call ("ShinActivityFinish", new object[] { "QuitGame" });
			}
		}
	}

	public void ShinSetTDGAAccount()
	{
		using(AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
			{
				// Passes the stored user id as the account.
				jo.Call ("SetShinTDGAAccount", new object[] { UserData.Instance.baseData.userId });
			}
		}
	}

	public void ShinTDGAMissionOnBegin(string missionId)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
			{
				jo.Call ("ShinTDGAMissionOnBegin", new object[] { missionId });
			}
		}
	}

	public void ShinTDGAMissionOnCompleted(string missionId)
	{
		using(AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity"))
			{
				jo.Call ("ShinTDGAMissionOnCompleted", new object[] { missionId });
			}
		}
	}
}
