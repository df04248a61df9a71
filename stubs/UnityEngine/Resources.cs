// Stand-in for the Unity engine's Resources and TextAsset (UnityEngine); not the engine's code.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	// Text assets come from Resources/<path>.txt next to the program; prefabs from Engine.Prefabs;
	// art (textures, clips, sprites...) is a blank placeholder; anything else missing is null.
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject prefab = Engine.Prefab(path);
				if (prefab is not null)
				{
					return prefab;
				}
			}
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				if (File.Exists(file))
				{
					return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) { name = Path.GetFileName(path) };
				}
				return null;
			}
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			Object placeholder = (Object)Activator.CreateInstance(type);
			placeholder.name = Path.GetFileName(path);
			return placeholder;
		}

		// The loaded objects of a type; here those are the live scene objects.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Engine.FindObjects(type, false).ToArray();
		}

		// Nothing to unload here.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}
	}
}
