// Stand-in for iTween (Hash and FadeTo, as FadeEffect calls them); not iTween's code.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A running fade on its target: after "delay" it moves the renderer material's alpha to
/// "amount" over "time" seconds (scaled time), then sends "oncomplete" to "oncompletetarget"
/// (default: the target) and removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
	float mDelay;
	float mTime;
	float mAmount;
	float mFrom = -1f;
	float mElapsed;
	string mOnComplete;
	GameObject mCompleteTarget;

	/// <summary>Pairs of key and value to a table.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Fades target; a fade already running on it is dropped.</summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>()) Destroy(old);
		iTween tween = target.AddComponent<iTween>();
		tween.mAmount = Number(args, "amount", 0f);
		tween.mTime = Number(args, "time", 1f);
		tween.mDelay = Number(args, "delay", 0f);
		tween.mOnComplete = args["oncomplete"] as string;
		tween.mCompleteTarget = args["oncompletetarget"] as GameObject;
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Update()
	{
		float delta = Time.deltaTime;
		if (mDelay > 0f)
		{
			mDelay -= delta;
			if (mDelay > 0f) return;
			delta = -mDelay;
		}
		Renderer r = renderer;
		if (mFrom < 0f) mFrom = r != null ? r.material.color.a : mAmount;
		mElapsed += delta;
		float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		if (r != null)
		{
			Color c = r.material.color;
			c.a = mFrom + (mAmount - mFrom) * t;
			r.material.color = c;
		}
		if (t < 1f) return;
		Destroy(this);
		if (!string.IsNullOrEmpty(mOnComplete))
		{
			GameObject receiver = mCompleteTarget != null ? mCompleteTarget : gameObject;
			receiver.SendMessage(mOnComplete, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
