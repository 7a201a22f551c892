// Stand-in for 2D Toolkit's tk2dSpriteAnimator, tk2dSpriteAnimationClip and
// tk2dSpriteAnimationFrame (the plug-in is not available here). The art is missing, so a clip is a
// blank placeholder: any name plays, one frame long at the clip's rate (1/30 s), and it has event
// frames only where a caller gives them. A clip loops only if its wrapMode says so; the host may
// add clips to an animator's `clips`. The animator's Update advances the clip in scaled time,
// raises AnimationEventTriggered on each event frame it reaches and AnimationCompleted when a
// non-looping clip ends.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame {
	public bool triggerEvent;
	public string eventInfo = "";
}

[Serializable]
public class tk2dSpriteAnimationClip {
	public enum WrapMode { Loop, Once }

	public string name = "";
	public float fps = 30f;
	public tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame() };
	public WrapMode wrapMode = WrapMode.Once;

	public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
}

[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteAnimator : MonoBehaviour {
	// The clips known by name; the first is the default clip. A name not here gets a blank clip.
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	tk2dSpriteAnimationClip current;
	bool playing, paused;
	float clipTime;
	int lastStep; // the last frame step reached (counts on through loops)

	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
	public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
	public bool Playing { get { return playing; } }
	public bool Paused { get { return paused; } }

	public bool IsPlaying(string name) { return playing && current != null && current.name == name; }

	// Plays the current clip again, or the default one.
	public void Play() {
		if (current == null) {
			if (clips.Count == 0) clips.Add(new tk2dSpriteAnimationClip());
			current = clips[0];
		}
		Begin(current);
	}

	public void Play(string name) {
		tk2dSpriteAnimationClip clip = clips.Find(c => c.name == name);
		if (clip == null) {
			clip = new tk2dSpriteAnimationClip { name = name };
			clips.Add(clip);
		}
		Play(clip);
	}

	// The clip already playing goes on; any other starts from its first frame.
	public void Play(tk2dSpriteAnimationClip clip) {
		if (clip == current && playing) return;
		Begin(clip);
	}

	void Begin(tk2dSpriteAnimationClip clip) {
		current = clip;
		playing = true;
		paused = false;
		clipTime = 0f;
		lastStep = -1;
	}

	public void Stop() { playing = false; }
	public void Pause() { paused = true; }
	public void Resume() { paused = false; }

	void Update() {
		if (!playing || paused) return;
		tk2dSpriteAnimationClip clip = current;
		clipTime += Time.deltaTime;
		int n = Math.Max(clip.frames.Length, 1);
		bool loop = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop;
		int step = (int)(clipTime * clip.fps + 1e-4f);
		int last = loop ? step : Math.Min(step, n - 1);
		while (lastStep < last) {
			int f = ++lastStep % n;
			if (f < clip.frames.Length && clip.frames[f].triggerEvent && AnimationEventTriggered != null) {
				AnimationEventTriggered(this, clip, f);
				if (clip != current || !playing) return; // the handler changed the animation
			}
		}
		if (!loop && step >= n) {
			playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}
}
