/*
 * Schedules and cancels Android local reminders through static calls into a Java class. Pause,
 * quit and the external OnAppQuitOrPause all save the quit time, and a pause also queues a
 * reminder for the next 12:00. While crayonNum is below 5, Update cancels the energy alarm once
 * after each resume and sets notiFrag, so the next pause or quit registers a fresh alarm timed by
 * the missing crayons. On other platforms nothing is sent, but the quit time is still saved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Notification : MonoBehaviour {

	public class NotificationItem{
		public string key = string.Empty;
		public string content = string.Empty;
		public int timeInterval = 0;

		public Dictionary<string,object> ToDictionary()
		{
			var dict = new Dictionary<string,object>();
			dict.Add ("key", key);
			dict.Add ("content", content);
			dict.Add ("timeInterval", timeInterval);
			return dict;
		}
	}

	private bool notiFrag;
	/// <summary>
	/// Index passed to the alarm calls; it is 0 until RegistAlram sets it to 1.
	/// </summary>
	private int notiIndex;

	public static void  addNotification(string message, int hour)
	{
		DateTime current = DateTime.Now;
		DateTime aWeekLater;
		// Finds the seconds from now to the next occurrence of the given hour: at 10:30 with hour
		// 12 the target is today at 12:00, an interval of 5400; at 13:00 it is tomorrow at 12:00,
		// an interval of 82800.
		if (current.Hour < hour)
		{
			aWeekLater = new DateTime(current.Year, current.Month, current.Day);
		}
		else
		{
			aWeekLater = new DateTime(current.Year, current.Month, current.Day).AddDays(1);
		}
		aWeekLater = aWeekLater.AddHours(hour);
		int intervalSec = (int)(aWeekLater - current).TotalSeconds;

		Debug.Log ("dbg====>addNotification: timeInterval = "+intervalSec);

		if (Application.platform == RuntimePlatform.Android) {

			AndroidJavaClass jo = new AndroidJavaClass ("com.example.notitest.NotificationMainActivity");
			jo.CallStatic ("noti", new object[]{string.Empty, message,intervalSec, 2});

		}
	}

	void OnEnable () {
	}

	public void 
	alertMessageSend(string alertTitle, string alertMessage, int alertTime, int notiIndex) {

		if (Application.platform == RuntimePlatform.Android) {

			AndroidJavaClass jo = new AndroidJavaClass ("com.example.notitest.NotificationMainActivity");
			jo.CallStatic ("noti", new object[]{alertTitle, alertMessage,alertTime, notiIndex});


		}
	}

	// Use this for initialization
	void Start () {

		notiFrag = false;
	}

	// Update is called once per frame
	void Update () {

		if (Application.platform == RuntimePlatform.Android) {

			// The flag blocks repeated cancels until a resume clears it again.
			if (notiFrag == false && UserData.Instance.baseData.crayonNum < 5 ){
				
				notiFrag = true;
				Debug.Log ("dbg ====>alarmCancel: notiIndex = "+notiIndex);
				AndroidJavaClass jo = new AndroidJavaClass ("com.example.notitest.NotificationMainActivity");
				jo.CallStatic ("alarmCancel", new object[]{notiIndex});
			}
		}
	}

	private void RegistAlram(){
		if (Application.platform == RuntimePlatform.Android) {
			Debug.Log ("Alert Send!!  ");
			if (UserData.Instance.baseData.crayonNum <5) {
				notiIndex = 1;
				notiFrag =true;
				// Five minutes of delay per crayon missing below 5: with 2 crayons, (5 - 2) * 5 *
				// 60 = 900 seconds.
				int timeInterval = (5-UserData.Instance.baseData.crayonNum)*5*60;

				if(isAlramLimitTimeCheck() == true)
				{
					Debug.Log ("Alert Send!!");
					string alertMessage = "小新活力十足，继续开始冒险吧";
					string alertTitle = "蜡笔小新大冒险";
					alertMessageSend(alertTitle ,alertMessage, timeInterval,notiIndex);
				}
				Debug.Log (" pause alert====>alarmIndex = "+notiIndex);
			}
		}
	}

	private bool isAlramLimitTimeCheck(){

		return true;
	}

	void OnApplicationQuit()
	{
		Debug.Log ("OnApplicationQuit "+notiFrag);
		SaveQuitTime();

		// Registers the energy reminder only when notiFrag is set, clearing it first as the pause
		// handler does.
		if (notiFrag) {
			
			notiFrag = false;
			RegistAlram ();
		}
	}

	void OnApplicationPause(bool pause)
	{
		Debug.Log ("OnApplicationPause: "+pause);


		if (pause&& notiFrag) {
			notiFrag = false;
			Debug.Log ("OffApplication");

			RegistAlram ();
		} else {
			Debug.Log ("OnApplication");
		}
		
		// Every pause also keeps the quit time and schedules the away reminder for noon. A resume
		// clears the flag, so the next Update can cancel the energy reminder again, and counts the
		// refills of the time away.
		if (pause) {
			SaveQuitTime();
			addNotification("好久没来找小新玩了，继续开始冒险吧",12);
		}else{

			notiFrag = false;
			GlobalFunctions.CheckCray();
		}
	}

	/// <summary>
	/// Where the game is left: the time and the refill countdown, from which CheckCray counts the
	/// refills at the next start or resume.
	/// </summary>
	private void SaveQuitTime(){
		UserData.Instance.baseData.lastQuitTime = GlobalFunctions.GetUnixTime();
		UserData.Instance.baseData.lastCrayTime = ShowFPS.leftTime;
		UserData.Instance.RefreshBase();
	}
	
	public void OnAppQuitOrPause(){
		// Runs the pause path with pause = true, logging the message instead of throwing if it
		// fails.
		try{
			OnApplicationPause(true);
		}catch (Exception e) {
			Debug.LogError("error: "+e.Message);
		}
	}
}
