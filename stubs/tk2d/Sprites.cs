// Stand-in for 2D Toolkit 2.x sprites (tk2dSpriteCollectionData, tk2dSpriteDefinition, tk2dBaseSprite, tk2dSprite, tk2dSystem); not 2D Toolkit's code.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>
/// A sprite collection asset. Collections are blank here: a name asked for is added, so every
/// name gets a stable id and the id gives the name back.
/// </summary>
public class tk2dSpriteCollectionData : Object
{
	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteDefinitions.FindIndex(d => d.name == name);
		if (id >= 0) return id;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
		return spriteDefinitions.Count - 1;
	}
}

/// <summary>Keeps collection, sprite id, colour and scale; nothing is drawn.</summary>
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	public BoxCollider boxCollider;

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	protected void Awake()
	{
		// tk2d sprites draw through a mesh renderer on the same object.
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
	}

	public bool SetSprite(string spriteName)
	{
		return SetSprite(collection, spriteName);
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection == null) return false;
		SetSprite(newCollection, newCollection.GetSpriteIdByName(spriteName));
		return true;
	}

	/// <summary>Shows the sprite; like a sprite with a box collider, it gets its BoxCollider here.</summary>
	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		if (boxCollider == null) boxCollider = GetComponent<BoxCollider>();
		if (boxCollider == null) boxCollider = gameObject.AddComponent<BoxCollider>();
	}

	/// <summary>Local bounds of the sprite's mesh; there is no mesh here.</summary>
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, Vector3.zero);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public static class tk2dSystem
{
	static readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();

	/// <summary>The named asset; assets are blank, so a placeholder, the same one for the same name.</summary>
	public static T LoadResourceByName<T>(string name) where T : Object, new()
	{
		Object res;
		if (!mLoaded.TryGetValue(name, out res) || !(res is T))
		{
			res = new T();
			res.name = name;
			mLoaded[name] = res;
		}
		return (T)res;
	}
}
