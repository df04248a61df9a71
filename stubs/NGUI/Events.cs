// Stand-in for NGUI 2.x event plumbing (UIEventListener, UICamera, UIRoot); not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the delegates a tap fires. NGUI's camera sends OnClick/OnPress messages to the touched
/// object; a host or test does the same with SendMessage, or invokes a delegate.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public VoidDelegate onSubmit;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	/// <summary>Returns the listener on go, adding one first if there is none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>The UI camera: currentCamera is the camera of the UICamera last enabled.</summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	void OnEnable()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null) currentCamera = cam;
	}

	/// <summary>Sends an NGUI event message to go, as the camera does for a touch.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIRoot : MonoBehaviour
{
	static readonly List<UIRoot> mRoots = new List<UIRoot>();

	void OnEnable() { mRoots.Add(this); }
	void OnDisable() { mRoots.Remove(this); }

	/// <summary>Sends funcName to every active UI root and all objects below it.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in mRoots.ToArray())
			if (root != null) Send(root.transform, funcName);
	}

	static void Send(Transform t, string funcName)
	{
		Transform[] children = new Transform[t.childCount];
		for (int i = 0; i < children.Length; ++i) children[i] = t.GetChild(i);
		t.gameObject.SendMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
		foreach (Transform child in children)
			if (child != null) Send(child, funcName);
	}
}
