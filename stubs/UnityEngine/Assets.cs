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

	// Asset bundles do not exist here: WWW never produces one, so these are never reached.
	public class AssetBundle : Object
	{
		public Object Load(string name, Type type)
		{
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
