// Stand-in for the Unity engine's GameObject (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		// Made while an Engine.Prefabs builder runs, the object is a prefab asset: not in the scene.
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.building > 0;
			m_Transform = new Transform();
			Engine.Attach(this, m_Transform);
			if (!isAsset)
			{
				Engine.objects.Add(this);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string can be set as a tag here, and CompareTag just compares strings; Unity throws
		/// when the tag is not defined in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_Transform.parentField;
				return activeSelfField && (p is null || p.gameObject.activeInHierarchy);
			}
		}

		// Unity 3 style: reads whether the object is active in the scene, writes SetActive.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
			{
				return;
			}
			activeSelfField = value;
			Engine.Refresh(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Awake and OnEnable run at once when the object is active; else when it first becomes active.
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			EmptySerialized(c);
			Engine.Attach(this, c);
			if (c is MonoBehaviour mb)
			{
				Engine.RefreshOne(mb);
			}
			return c;
		}

		// As the engine's loading: a serialized array or list field that is null starts empty.
		static void EmptySerialized(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && (f.FieldType.IsArray || list) && f.GetValue(c) == null)
				{
					f.SetValue(c, list ? Activator.CreateInstance(f.FieldType) : Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
			}
		}

		// Depth first, this object included; only active objects are searched.
		public T GetComponentInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(this, false, true, found);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, false, found);
			return found.ToArray();
		}

		static bool Collect<T>(GameObject go, bool includeInactive, bool firstOnly, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return false;
			}
			foreach (Component c in go.components)
			{
				if (c is T t)
				{
					found.Add(t);
					if (firstOnly)
					{
						return true;
					}
				}
			}
			foreach (Transform child in go.m_Transform.children)
			{
				if (Collect(child.gameObject, includeInactive, firstOnly, found))
				{
					return true;
				}
			}
			return false;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, true, value, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, true, value, options, false);
		}

		// By name, or by a path "a/b/c" (a leading "/" means from a root); active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
				{
					continue;
				}
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t is not null && t.gameObject.name == parts[i])
				{
					t = t.parentField;
					i--;
				}
				if (i < 0 && (!rooted || t is null))
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
