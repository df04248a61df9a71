// Stand-in for the Unity engine's Android Java bridge (AndroidJavaObject, AndroidJavaClass; UnityEngine); not the engine's code.
using System;
using System.Collections;

namespace UnityEngine
{
	// Stands in for the phone's Java side (payment, analytics and notification SDKs): every call is
	// logged and answers nothing. Two activity calls answer as the phone would, through
	// UnitySendMessage to "UserDataObj" on the next frame: "sdkRequest" gets plain defaults
	// (sdkInfoRespond), "dkPayClicked" always gets a failure (DKOnPaymentFailed); never a payment.
	public class AndroidJavaObject : IDisposable
	{
		const string Activity = "com.unity3d.player.UnityPlayer.currentActivity";

		readonly string m_Name;

		internal AndroidJavaObject(string name)
		{
			m_Name = name;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Debug.Log("AndroidJava: get " + m_Name + "." + fieldName);
			if (typeof(FieldType) == typeof(AndroidJavaObject))
			{
				return (FieldType)(object)new AndroidJavaObject(m_Name + "." + fieldName);
			}
			return default(FieldType);
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJava: " + m_Name + "." + methodName + "(" + Join(args) + ")");
			if (m_Name != Activity)
			{
				return;
			}
			if (methodName == "sdkRequest")
			{
				SendToUnity("UserDataObj", "sdkInfoRespond", "{\"payChannel\":\"MMV7\",\"payMode\":\"MM\"}");
			}
			else if (methodName == "dkPayClicked")
			{
				SendToUnity("UserDataObj", "DKOnPaymentFailed", "unpaid");
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJava: static " + m_Name + "." + methodName + "(" + Join(args) + ")");
		}

		public void Dispose()
		{
		}

		static string Join(object[] args)
		{
			return args == null ? string.Empty : string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()));
		}

		// Like Android's UnitySendMessage: delivered later, on the next frame, by SendMessage.
		static void SendToUnity(string objectName, string methodName, string message)
		{
			GameObject go = GameObject.Find(objectName);
			MonoBehaviour host = go != null ? go.GetComponent<MonoBehaviour>() : null;
			if (host == null)
			{
				Debug.LogWarning("AndroidJava: no active object " + objectName + " for " + methodName);
				return;
			}
			host.StartCoroutine(Deliver(go, methodName, message));
		}

		static IEnumerator Deliver(GameObject go, string methodName, string message)
		{
			yield return null;
			if (go != null)
			{
				go.SendMessage(methodName, message);
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
