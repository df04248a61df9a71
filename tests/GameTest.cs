// Plays the engine's part for a test: a clean engine, the game's static state as at start, its own
// PlayerPrefs file and, where the job talks to the server, the stand-in server on a loopback port.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static List<KeyValuePair<FieldInfo, object>> statics;
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
	protected StandInServer.Server server;

	protected GameTest()
	{
		Engine.Reset();
		ResetStatics();
		Layouts.Register();
		Directory.CreateDirectory(dir);
		PlayerPrefs.FilePath = Path.Combine(dir, "playerprefs.json");
		// No request leaves this machine: without a server every request is refused.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
		UnityEngine.Random.seed = 1;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (server != null)
		{
			server.Stop();
		}
		Directory.Delete(dir, true);
	}

	/// <summary>Starts the stand-in server in-process and points the proxy setting at it.</summary>
	protected StandInServer.Server StartServer()
	{
		server = new StandInServer.Server();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Start());
		return server;
	}

	/// <summary>The first access to the save, as the title scene makes it, then one frame.</summary>
	protected static UserData Launch()
	{
		UserData ud = UserData.Instance;
		Engine.Frame();
		return ud;
	}

	/// <summary>Quits (OnApplicationQuit, PlayerPrefs saved) and starts the game again on the same file;
	/// without quit, only the PlayerPrefs are saved, as after a quit the test played itself.</summary>
	protected static UserData Relaunch(bool quit = true)
	{
		if (quit)
		{
			Engine.Quit();
		}
		PlayerPrefs.Save();
		Engine.Reset();
		ResetStatics();
		Layouts.Register();
		PlayerPrefs.FilePath = PlayerPrefs.FilePath;
		return Launch();
	}

	/// <summary>Sets a serialized field as the engine's scene or prefab loading does.</summary>
	protected static T Set<T>(T target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
		return target;
	}

	protected static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	/// <summary>Calls a method by name, as NGUI's messages and the inspector's wiring do.</summary>
	protected static object Call(object target, string method, params object[] args)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == method && m.GetParameters().Length == args.Length)
				{
					return m.Invoke(m.IsStatic ? null : target, args);
				}
			}
		}
		throw new MissingMethodException(target.GetType().Name, method);
	}

	/// <summary>Fires the tap that NGUI would deliver to a button.</summary>
	protected static void Tap(GameObject button)
	{
		UIEventListener listener = button.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null)
		{
			listener.onClick(button);
		}
		else
		{
			button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected static TextAsset Text(string path)
	{
		return Resources.Load(path) as TextAsset;
	}

	static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return f;
			}
		}
		throw new MissingFieldException(type.Name, name);
	}

	// The game keeps its state in static fields; a new launch starts them as the class loader did.
	static void ResetStatics()
	{
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(GameApp).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition)
				{
					continue;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral && !f.IsInitOnly)
					{
						statics.Add(new KeyValuePair<FieldInfo, object>(f, Snapshot(f.GetValue(null))));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> s in statics)
		{
			s.Key.SetValue(null, Snapshot(s.Value));
		}
	}

	// Collections are copied so that what a test adds does not reach the next one.
	static object Snapshot(object value)
	{
		if (value is IList || value is IDictionary)
		{
			Type type = value.GetType();
			if (type.IsArray)
			{
				return ((Array)value).Clone();
			}
			if (type.GetConstructor(new Type[] { typeof(IEnumerable<>).MakeGenericType(type.GetGenericArguments()[0]) }) != null && !(value is IDictionary))
			{
				return Activator.CreateInstance(type, value);
			}
			if (value is IDictionary)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					copy[e.Key] = e.Value;
				}
				return copy;
			}
		}
		return value;
	}
}
