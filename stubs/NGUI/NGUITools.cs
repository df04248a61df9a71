// Stand-in for NGUI 2.x NGUITools (the helpers the game calls, incl. its own RemoveAllChild and one-argument ParseColor); not NGUI's code.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class NGUITools
{
	/// <summary>The component T on go or on its nearest parent that has one.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Clones prefab under parent with a reset local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>Detaches and destroys every child of parent, so the parent is empty at once.</summary>
	public static void RemoveAllChild(GameObject parent)
	{
		Transform t = parent.transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i) children.Add(t.GetChild(i));
		foreach (Transform child in children)
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>Colour from "RRGGBB" hex digits, opaque.</summary>
	public static Color ParseColor(string text)
	{
		return new Color(Hex(text, 0), Hex(text, 2), Hex(text, 4), 1f);
	}

	static float Hex(string text, int offset)
	{
		return int.Parse(text.Substring(offset, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / 255f;
	}
}
