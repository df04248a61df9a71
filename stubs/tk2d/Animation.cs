// Stand-in for 2D Toolkit 2.x sprite animation (tk2dSpriteAnimation, tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame, tk2dSpriteAnimator); not 2D Toolkit's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Once;
	public tk2dSpriteAnimationFrame[] frames;
}

/// <summary>
/// An animation library asset. Libraries are blank here: GetClipByName makes a missing clip on
/// demand (DefaultFrames frames, played once); GetClipIdByName only finds clips that exist, so
/// whoever builds a prefab lists the clips (with their wrap mode and events) it must have.
/// </summary>
public class tk2dSpriteAnimation : UnityEngine.Object
{
	public const int DefaultFrames = 4;

	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

	public int GetClipIdByName(string name)
	{
		return clips.FindIndex(c => c != null && c.name == name);
	}

	public tk2dSpriteAnimationClip GetClipById(int id)
	{
		return id >= 0 && id < clips.Count ? clips[id] : null;
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		int id = GetClipIdByName(name);
		if (id >= 0) return clips[id];
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = name, frames = new tk2dSpriteAnimationFrame[DefaultFrames] };
		for (int i = 0; i < DefaultFrames; ++i) clip.frames[i] = new tk2dSpriteAnimationFrame();
		clips.Add(clip);
		return clip;
	}
}

/// <summary>
/// Plays clips of its library over time (scaled time). Frames with triggerEvent call
/// AnimationEventTriggered with the frame index; a Once clip calls AnimationCompleted after its
/// last frame.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int lastFrame;
	bool playing;

	/// <summary>The library; one is made (blank) when none was assigned.</summary>
	public tk2dSpriteAnimation Library
	{
		get { if (library == null) library = new tk2dSpriteAnimation(); return library; }
		set { library = value; }
	}

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public int GetClipIdByName(string name)
	{
		return Library.GetClipIdByName(name);
	}

	/// <summary>Plays the current clip again, or the default clip: the first one, else one named "default".</summary>
	public void Play()
	{
		tk2dSpriteAnimationClip clip = currentClip != null ? currentClip : Library.GetClipById(0);
		Play(clip != null ? clip : Library.GetClipByName("default"));
	}

	public void Play(string name)
	{
		Play(Library.GetClipByName(name));
	}

	/// <summary>Starts clip from its first frame.</summary>
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null) return;
		currentClip = clip;
		clipTime = 0f;
		lastFrame = -1;
		playing = true;
		ShowFrame(clip, 0);
	}

	public void Stop()
	{
		playing = false;
	}

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	protected void Update()
	{
		if (!playing || currentClip == null) return;
		tk2dSpriteAnimationClip clip = currentClip;
		int count = clip.frames != null ? clip.frames.Length : 0;
		clipTime += Time.deltaTime * clip.fps;
		int target = (int)clipTime;
		bool ended = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && target >= count;
		if (ended) target = count - 1;
		// Each frame entered is shown and fires its event; a callback may start another clip.
		while (lastFrame < target)
		{
			++lastFrame;
			if (count == 0) break;
			int index = lastFrame % count;
			ShowFrame(clip, index);
			if (clip.frames[index] != null && clip.frames[index].triggerEvent && AnimationEventTriggered != null)
				AnimationEventTriggered(this, clip, index);
			if (currentClip != clip || !playing) return;
		}
		if (ended)
		{
			playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}

	void ShowFrame(tk2dSpriteAnimationClip clip, int index)
	{
		if (clip.frames == null || index >= clip.frames.Length || clip.frames[index] == null) return;
		tk2dSpriteAnimationFrame frame = clip.frames[index];
		tk2dBaseSprite sprite = Sprite;
		if (frame.spriteCollection != null && sprite != null) sprite.SetSprite(frame.spriteCollection, frame.spriteId);
	}
}
