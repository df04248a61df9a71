// Stand-in for NGUI 2.x widgets (UIWidget, UISprite, UILabel, UITexture, UIAtlas, UIPanel, UISlider, UIInput, UIImageButton, UISpriteAnimation, TypewriterEffect); not NGUI's code.
using System;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}

/// <summary>Base of the drawn widgets: keeps colour and depth; nothing is drawn.</summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>Sizes the widget to its image; there are no images here.</summary>
	public virtual void MakePixelPerfect()
	{
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public Shader shader { get { return mShader; } set { mShader = value; } }
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>Like NGUI's dynamic material, one is made on first use when none was assigned.</summary>
	public Material material
	{
		get
		{
			if (mMat == null) mMat = mShader != null ? new Material(mShader) : new Material();
			return mMat;
		}
		set { mMat = value; }
	}
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

public class UISlider : MonoBehaviour
{
	public Transform thumb;
	[SerializeField] float rawValue = 1f;

	public float sliderValue { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

/// <summary>Button whose enabled state lives in its collider (no scene gives it a target sprite here).</summary>
public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	[SerializeField] bool mEnabled = true;

	public bool isEnabled
	{
		get { Collider c = collider; return c != null ? c.enabled : mEnabled; }
		set
		{
			mEnabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
		}
	}
}

/// <summary>
/// Steps the sibling UISprite through "namePrefix" + 1..N. Atlases are blank here, so a clip has
/// FrameCount frames; PlaySingle plays once and then calls playComeEnd.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	const int FrameCount = 1;
	const int FPS = 30;

	[SerializeField] string mPrefix = "";
	public int wait;
	public bool justFirstFrame;
	public Action playComeEnd;

	UISprite mSprite;
	float mDelta;
	int mIndex;
	bool mActive = true;
	bool mSingle;
	float mLastTime = -1f;

	public string namePrefix { get { return mPrefix; } set { mPrefix = value; mIndex = 0; } }

	public void PlaySingle()
	{
		mActive = true;
		mSingle = true;
		mIndex = 0;
		mDelta = 0f;
		ShowFrame();
	}

	protected void OnEnable()
	{
		mLastTime = -1f;
	}

	protected void Update()
	{
		// Real time, as the countdown after a pause runs while the game is still stopped.
		float now = Time.realtimeSinceStartup;
		float delta = mLastTime < 0f ? 0f : System.Math.Max(0f, now - mLastTime);
		mLastTime = now;
		if (!mActive) return;
		if (justFirstFrame)
		{
			mIndex = 0;
			ShowFrame();
			return;
		}
		mDelta += delta;
		float rate = 1f / FPS;
		// A looping animation holds its last frame for "wait" extra frames.
		int length = FrameCount + (mSingle ? 0 : Mathf.Max(0, wait));
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex < length) continue;
			if (mSingle)
			{
				mActive = false;
				mIndex = FrameCount - 1;
				ShowFrame();
				if (playComeEnd != null) playComeEnd();
				return;
			}
			mIndex = 0;
		}
		ShowFrame();
	}

	void ShowFrame()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mSprite != null && !string.IsNullOrEmpty(mPrefix))
			mSprite.spriteName = mPrefix + (Mathf.Min(mIndex, FrameCount - 1) + 1);
	}
}

/// <summary>Types a label out letter by letter in NGUI; here the text is shown at once.</summary>
public class TypewriterEffect : MonoBehaviour
{
}
