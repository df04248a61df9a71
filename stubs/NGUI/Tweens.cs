// Stand-in for NGUI 2.x tweens (IgnoreTimeScale, UITweener, TweenPosition/Scale/Rotation/Alpha/Color, and the game's TweenSlider); not NGUI's code.
using UnityEngine;

/// <summary>Base for scripts that measure time in real seconds, unaffected by Time.timeScale.</summary>
public class IgnoreTimeScale : MonoBehaviour
{
	float mLastTime = -1f;

	protected void ResetRealTime()
	{
		mLastTime = Time.realtimeSinceStartup;
	}

	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastTime < 0f ? 0f : System.Math.Max(0f, now - mLastTime);
		mLastTime = now;
		return delta;
	}
}

/// <summary>
/// Moves a factor from 0 to 1 over "duration" seconds (after "delay") while enabled and hands the
/// eased value to the subclass. A Once tween disables itself at the end, then calls onFinished.
/// </summary>
public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn }
	public enum Style { Once, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public OnFinished onFinished;

	bool mStarted;
	float mDelayLeft;
	float mFactor;
	bool mForward = true;

	protected void OnEnable()
	{
		ResetRealTime();
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}
		float step = duration > 0f ? delta / duration : 1f;
		mFactor += mForward ? step : -step;

		if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = Mathf.Clamp01(2f - mFactor); mForward = false; }
			else if (mFactor < 0f) { mFactor = Mathf.Clamp01(-mFactor); mForward = true; }
		}
		else if (mForward ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = mForward ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null) onFinished(this);
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>Applies the eased value of factor f.</summary>
	public void Sample(float f, bool isFinished)
	{
		float v = Mathf.Clamp01(f);
		switch (method)
		{
			case Method.EaseIn: v = 1f - Mathf.Cos(0.5f * Mathf.PI * v); break;
			case Method.EaseOut: v = Mathf.Sin(0.5f * Mathf.PI * v); break;
			case Method.EaseInOut: v = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * v); break;
			case Method.BounceIn: v = 1f - Bounce(1f - v); break;
		}
		OnUpdate(v, isFinished);
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Sets the start of the current direction again; the delay counts anew.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	/// <summary>Plays on from the current factor in the given direction.</summary>
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	/// <summary>Adds or reuses the tween on go and starts it as a fresh Once tween.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	protected static Color LerpColor(Color a, Color b, float t)
	{
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from + (to - from) * factor;
	}

	/// <summary>Pins x (from, to and the current position) while the tween runs on; called every frame.</summary>
	public void FixedPosX(float x)
	{
		from.x = x;
		to.x = x;
		Vector3 p = transform.localPosition;
		p.x = x;
		transform.localPosition = p;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from + (to - from) * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

/// <summary>from and to are Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation.eulerAngles;
		comp.to = rot.eulerAngles;
		return comp;
	}
}

/// <summary>Fades the UIPanel on the object, else the first UIWidget on it or below it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) return panel.alpha;
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return widget != null ? widget.alpha : 1f;
		}
		set
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) { panel.alpha = value; return; }
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null) widget.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = from + (to - from) * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}

/// <summary>Tints the UIWidget on the object, else its renderer's material.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) return widget.color;
			Renderer r = renderer;
			return r != null ? r.material.color : Color.white;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) { widget.color = value; return; }
			Renderer r = renderer;
			if (r != null) r.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = LerpColor(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return comp;
	}
}

/// <summary>The game's own tween (not stock NGUI): moves a UISlider's value.</summary>
public class TweenSlider : UITweener
{
	public float from;
	public float to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UISlider slider = GetComponent<UISlider>();
		if (slider != null) slider.sliderValue = from + (to - from) * factor;
	}

	public static TweenSlider Begin(UISlider slider, float duration, float value)
	{
		TweenSlider comp = Begin<TweenSlider>(slider.gameObject, duration);
		comp.from = slider.sliderValue;
		comp.to = value;
		return comp;
	}
}
