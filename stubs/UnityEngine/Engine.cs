// Stand-in for the Unity engine's player loop (UnityEngine): not a Unity API; the host and the tests drive the engine through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Called by Application.LoadLevel* with the level name, after the old scene's objects are gone.
		public static Action<string> SceneLoader;

		// Path (as given to Resources.Load) to a builder of the prefab asset; built once per path.
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int building;
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Level> toLoad = new List<Level>();
		static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodByArgs = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static bool inEndOfFrame;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double time;
			public double rate;
			public bool cancelled;
		}

		sealed class Level
		{
			public string name;
			public bool additive;
			public AsyncOperation operation;
		}

		// One frame of 1/60 s: Start, FixedUpdate, Update, Invokes, coroutines, LateUpdate, OnGUI,
		// end-of-frame coroutines, then the destroys and level loads requested during the frame.
		public static void Frame()
		{
			Time.Advance();
			RunStarts();
			while (Time.fixedAccumulator >= Time.Step - 1e-9)
			{
				Time.fixedAccumulator -= Time.Step;
				Time.fixedNow += Time.Step;
				Time.inFixedUpdate = true;
				Each("FixedUpdate");
				Time.inFixedUpdate = false;
			}
			Each("Update");
			RunInvokes();
			RunRoutines();
			Each("LateUpdate");
			// OnGUI runs once a frame here, after LateUpdate; Unity calls it several times a
			// frame, at least once for the layout event and once for the repaint event, and again
			// for each input event.
			Each("OnGUI");
			inEndOfFrame = true;
			RunRoutines();
			inEndOfFrame = false;
			DestroyQueued();
			LoadQueued();
		}

		// Frames for that many seconds of unscaled time (60 frames a second).
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60.0);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// The program ends, as Unity ends it: OnApplicationQuit on every script, then PlayerPrefs saved.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.live && !mb.destroyed)
				{
					Call(mb, "OnApplicationQuit");
				}
			}
			// Here the program only saves PlayerPrefs after the OnApplicationQuit calls, and no
			// object is destroyed. Unity also tears the scene down at quit, so OnDisable and
			// OnDestroy run on the scripts. Only Reset destroys the objects and runs those
			// messages here.
			PlayerPrefs.Save();
		}

		// Destroys every object (OnDisable/OnDestroy run), prefab assets included, and clears the
		// registries, coroutines, invokes, time, input, Prefabs and SceneLoader.
		public static void Reset()
		{
			for (int pass = 0; pass < 4 && (objects.Count > 0 || toDestroy.Count > 0); pass++)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (go.transform.parentField is null)
					{
						DestroyNow(go);
					}
				}
				DestroyQueued();
				objects.RemoveAll(go => go.destroyed);
			}
			foreach (GameObject go in objects)
			{
				MarkDestroyed(go);
			}
			foreach (GameObject go in prefabCache.Values)
			{
				MarkDestroyed(go);
			}
			objects.Clear();
			behaviours.Clear();
			toStart.Clear();
			routines.Clear();
			invokes.Clear();
			toDestroy.Clear();
			toLoad.Clear();
			prefabCache.Clear();
			Prefabs.Clear();
			SceneLoader = null;
			building = 0;
			Time.Reset();
			Application.ResetSettings();
			Input.keysDown.Clear();
			Input.keysUp.Clear();
			Input.buttonsDown.Clear();
			Input.buttonsHeld.Clear();
			Input.buttonsUp.Clear();
			Input.mousePosition = Vector3.zero;
		}

		// ---- objects and components

		internal static void Attach(GameObject go, Component c)
		{
			c.gameObjectField = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && !go.isAsset)
			{
				behaviours.Add(mb);
			}
		}

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
				if (firstOnly && found.Count > 0)
				{
					break;
				}
			}
			return found;
		}

		// Brings the scripts of go and its children in line with activeInHierarchy.
		internal static void Refresh(GameObject go)
		{
			if (go is null || go.isAsset || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					RefreshOne(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Refresh(child.gameObject);
			}
		}

		internal static void RefreshOne(MonoBehaviour mb)
		{
			GameObject go = mb.gameObjectField;
			if (mb.destroyed || go is null || go.isAsset)
			{
				return;
			}
			if (go.activeInHierarchy)
			{
				if (!mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake");
				}
				if (!mb.live && mb.enabledField && !mb.destroyed && go.activeInHierarchy)
				{
					mb.live = true;
					if (!mb.started)
					{
						toStart.Add(mb);
					}
					Call(mb, "OnEnable");
				}
			}
			else
			{
				StopRoutines(mb);
				if (mb.live)
				{
					mb.live = false;
					Call(mb, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.enabledField)
			{
				RefreshOne(mb);
			}
			else if (mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable");
			}
		}

		// ---- destroy

		internal static void QueueDestroy(Object obj)
		{
			if (obj is null || obj.destroyed || obj.destroyQueued)
			{
				return;
			}
			obj.destroyQueued = true;
			toDestroy.Add(obj);
		}

		static void DestroyQueued()
		{
			bool any = false;
			for (int pass = 0; pass < 16 && toDestroy.Count > 0; pass++)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
				any = true;
			}
			if (any)
			{
				objects.RemoveAll(go => go.destroyed);
				behaviours.RemoveAll(mb => mb.destroyed);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
			{
				return;
			}
			if (o is GameObject go)
			{
				Disable(go);
				SendDestroy(go);
				if (go.transform.parentField is not null)
				{
					go.transform.parentField.children.Remove(go.transform);
				}
				MarkDestroyed(go);
			}
			else if (o is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					StopRoutines(mb);
					if (mb.live)
					{
						mb.live = false;
						Call(mb, "OnDisable");
					}
					if (mb.awoken)
					{
						Call(mb, "OnDestroy");
					}
				}
				c.destroyed = true;
				if (c.gameObjectField is not null)
				{
					c.gameObjectField.components.Remove(c);
				}
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void Disable(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopRoutines(mb);
					if (mb.live)
					{
						mb.live = false;
						Call(mb, "OnDisable");
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Disable(child.gameObject);
			}
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
				{
					Call(mb, "OnDestroy");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				SendDestroy(child.gameObject);
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb)
				{
					mb.live = false;
				}
			}
			foreach (Transform child in go.transform.children)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		// ---- levels

		internal static void QueueLoad(string name, bool additive, AsyncOperation operation)
		{
			toLoad.Add(new Level { name = name, additive = additive, operation = operation });
		}

		static void LoadQueued()
		{
			Level[] batch = toLoad.ToArray();
			toLoad.Clear();
			foreach (Level level in batch)
			{
				if (!level.additive)
				{
					foreach (GameObject go in objects.ToArray())
					{
						if (!go.destroyed && go.transform.parentField is null && !go.keepOnLoad)
						{
							DestroyNow(go);
						}
					}
					objects.RemoveAll(go => go.destroyed);
					behaviours.RemoveAll(mb => mb.destroyed);
					Application.loadedLevelName = level.name;
				}
				try
				{
					if (SceneLoader != null)
					{
						SceneLoader(level.name);
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (level.operation != null)
				{
					level.operation.isDone = true;
					level.operation.progress = 1f;
				}
			}
		}

		// ---- prefabs and Instantiate

		internal static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (prefabCache.TryGetValue(path, out prefab) && !prefab.destroyed)
			{
				return prefab;
			}
			Func<GameObject> build;
			if (!Prefabs.TryGetValue(path, out build))
			{
				return null;
			}
			building++;
			try
			{
				prefab = build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				prefab = null;
			}
			finally
			{
				building--;
			}
			if (prefab is not null)
			{
				prefabCache[path] = prefab;
			}
			return prefab;
		}

		// Clones a GameObject (or a component's GameObject) with its children and components. Fields
		// are copied as Unity copies serialized ones; references into the cloned hierarchy are remapped.
		internal static Object Instantiate(Object original)
		{
			if (original is null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source is null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source is null)
			{
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Behaviour b)
				{
					((Behaviour)pair.Value).enabledField = b.enabledField;
				}
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			Refresh(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.activeSelfField = source.activeSelfField;
			clone.tag = source.tag;
			clone.layer = source.layer;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			if (parent is not null)
			{
				clone.transform.parentField = parent;
				parent.children.Add(clone.transform);
			}
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(clone, copy);
					map[c] = copy;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		// Game scripts: public and [SerializeField] fields. Stand-in classes (this assembly): all
		// their fields, as their state stands for what Unity serializes natively. Never delegates,
		// readonly fields, [NonSerialized] fields, or types Unity cannot serialize.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (fields.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Copyable(f.FieldType))
					{
						continue;
					}
					if (standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
					{
						list.Add(f);
					}
				}
			}
			result = list.ToArray();
			fields[type] = result;
			return result;
		}

		static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			// Nesting is accepted here, so a field of type List<int[]> or int[][] passes this
			// check and is copied element by element. Unity's serializer skips nested lists and
			// jagged arrays, so such a field keeps its default value in a Unity clone.
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Copyable(t.GetGenericArguments()[0]);
			}
			if (t.IsValueType)
			{
				return !t.IsGenericType;
			}
			return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null reference to a [Serializable] class stays null in the clone here. Unity's
			// serializer has no null for plain serializable classes, so the clone gets a new
			// instance with default field values instead.
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (value is Object o)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth));
				}
				return copy;
			}
			if (depth >= 7)
			{
				return null;
			}
			object inner;
			try
			{
				inner = Activator.CreateInstance(value.GetType(), true);
			}
			catch (MissingMethodException)
			{
				inner = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
			}
			CopyFields(value, inner, map, depth + 1);
			return inner;
		}

		// ---- messages

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			MethodInfo found;
			if (!methodByArgs.TryGetValue((type, name, argCount), out found))
			{
				foreach (MethodInfo m in Methods(type, name))
				{
					if (m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
				}
				methodByArgs[(type, name, argCount)] = found;
			}
			return found;
		}

		// Instance methods of that name with 0 or 1 parameters, most derived class first.
		static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] result;
			if (methods.TryGetValue(key, out result))
			{
				return result;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						list.Add(m);
					}
				}
			}
			result = list.ToArray();
			methods[key] = result;
			return result;
		}

		static void Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, 0);
			if (m is not null)
			{
				Invoke(mb, m, null);
			}
		}

		// Exceptions are logged as Unity logs them; a returned IEnumerator runs as a coroutine.
		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, args) as IEnumerator;
				if (routine != null)
				{
					StartRoutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.live && mb.started && !mb.destroyed)
				{
					Call(mb, message);
				}
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8 && toStart.Count > 0; pass++)
			{
				MonoBehaviour[] batch = toStart.ToArray();
				toStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.live && !mb.started && !mb.destroyed)
					{
						mb.started = true;
						Call(mb, "Start");
					}
				}
			}
		}

		// To every script of go (and, broadcast, of its active children), with no argument or the value.
		internal static void SendMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options, bool broadcast)
		{
			int received = 0;
			Send(go, name, hasValue, value, broadcast, ref received);
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		static void Send(GameObject go, string name, bool hasValue, object value, bool broadcast, ref int received)
		{
			if (go is null || go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null || mb.destroyed)
				{
					continue;
				}
				MethodInfo chosen = null;
				object[] args = null;
				foreach (MethodInfo m in Methods(mb.GetType(), name))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					{
						chosen = m;
						args = new object[] { value };
						break;
					}
					if (ps.Length == 0 && chosen is null)
					{
						chosen = m;
					}
				}
				if (chosen is not null)
				{
					received++;
					Invoke(mb, chosen, args);
				}
			}
			if (broadcast)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					Send(child.gameObject, name, hasValue, value, true, ref received);
				}
			}
		}

		// ---- invokes

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			invokes.Add(new Invocation { owner = mb, name = name, time = Time.now + delay, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in invokes)
			{
				if (ReferenceEquals(i.owner, mb) && i.name == name)
				{
					i.cancelled = true;
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in invokes)
			{
				if (!i.cancelled && ReferenceEquals(i.owner, mb) && i.name == name)
				{
					return true;
				}
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled || i.owner.destroyed)
				{
					i.cancelled = true;
					continue;
				}
				if (Time.now + 1e-6 < i.time)
				{
					continue;
				}
				if (i.rate < 0)
				{
					i.cancelled = true;
				}
				else
				{
					i.time += Math.Max(i.rate, 1e-6);
				}
				MethodInfo m = FindMethod(i.owner.GetType(), i.name, 0);
				if (m is null)
				{
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				}
				else
				{
					Invoke(i.owner, m, null);
				}
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- coroutines

		// Runs the first step at once, as Unity does. A script on an inactive object cannot start one.
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			GameObject go = mb.gameObjectField;
			if (go is not null && (mb.destroyed || go.isAsset || !go.activeInHierarchy))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb;
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in routines)
			{
				if (ReferenceEquals(c.owner, mb))
				{
					c.done = true;
				}
			}
		}

		static void RunRoutines()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.done && Ready(c))
				{
					Step(c);
				}
			}
			routines.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForEndOfFrame)
			{
				return inEndOfFrame && Time.frameCount >= c.frame;
			}
			if (inEndOfFrame || Time.frameCount < c.frame)
			{
				return false;
			}
			if (c.wait is WaitForSeconds)
			{
				return Time.now + 1e-6 >= c.until;
			}
			if (c.wait is WWW www)
			{
				// The request is given up to 10 s of real time here, so a frame sees it complete.
				if (!www.isDone && !c.waitedReal)
				{
					c.waitedReal = true;
					Stopwatch watch = Stopwatch.StartNew();
					while (!www.isDone && watch.ElapsedMilliseconds < 10000)
					{
						System.Threading.Thread.Sleep(1);
					}
				}
				return www.isDone;
			}
			if (c.wait is Coroutine other)
			{
				return other.done;
			}
			if (c.wait is AsyncOperation op)
			{
				return op.isDone;
			}
			return true;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0)
				{
					c.done = true;
					return;
				}
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done)
				{
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (!(y is WWW) && y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait = y;
				c.waitedReal = false;
				c.frame = Time.frameCount + 1;
				if (y is WaitForSeconds w)
				{
					c.until = Time.now + w.seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					c.frame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				}
				return;
			}
		}
	}
}
