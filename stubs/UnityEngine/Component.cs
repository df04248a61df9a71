// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine); not the engine's code.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	// A component made with `new` has no gameObject; then GetComponent finds only the component itself.
	public class Component : Object
	{
		internal GameObject gameObjectField;

		public GameObject gameObject { get { return gameObjectField; } }
		public Transform transform { get { return gameObjectField is null ? null : gameObjectField.transform; } }

		public override string name
		{
			get { return gameObjectField is null ? base.name : gameObjectField.name; }
			set
			{
				if (gameObjectField is null)
				{
					base.name = value;
				}
				else
				{
					gameObjectField.name = value;
				}
			}
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>()
		{
			if (gameObjectField is null)
			{
				return this is T self ? self : default(T);
			}
			return gameObjectField.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void BroadcastMessage(string methodName)
		{
			Engine.SendMessage(gameObject, methodName, false, null, SendMessageOptions.RequireReceiver, true);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		// Disabling calls OnDisable and stops Update; enabling calls OnEnable (Start before the next Update).
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value)
				{
					return;
				}
				enabledField = value;
				if (this is MonoBehaviour mb)
				{
					Engine.EnabledChanged(mb);
				}
			}
		}
	}

	// Messages (Awake, Start, Update, ...) are found by name on the script's class and its bases.
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool live;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m is null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return Engine.StartRoutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopRoutines(this);
		}

		// Scaled time; the method is found by name and called with no arguments.
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}
	}
}
