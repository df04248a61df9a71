// Stand-in for the Unity engine's asset types (textures, materials, shaders, clips, sprites, asset bundles; UnityEngine); not the engine's code.
using System;

namespace UnityEngine
{
	// Placeholders: nothing is drawn or played, so an asset only holds the values set on it.
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Shader : Object
	{
		// Every shader "exists": a placeholder named after the request.
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class PhysicMaterial : Object
	{
	}

	// A downloaded bundle holds no art: a GameObject is the prefab the host registers in
	// Engine.Prefabs as "Bundles/<name>" (null if none), a texture a blank one named after the asset,
	// anything else null.
	public class AssetBundle : Object
	{
		public Object Load(string name, Type type)
		{
			if (type == typeof(GameObject))
			{
				return Engine.Prefab("Bundles/" + name);
			}
			if (type == typeof(Texture2D))
			{
				return new Texture2D { name = name };
			}
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
