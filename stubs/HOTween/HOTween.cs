// Stand-in for the HOTween tween plug-in's front (the plug-in is not available here): HOTween.To
// and From, TweenParms, the ease, loop and callback enums and TweenDelegate. A tween changes the
// named fields or properties of its target over time; a hidden "HOTween" object, kept across
// scene loads and made again if it was destroyed, advances every tween each frame by the scaled
// Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween {
	public enum EaseType {
		Linear, EaseOutQuad, EaseOutCubic, EaseInQuart, EaseInQuint, EaseOutQuint, EaseInExpo, EaseOutExpo,
		EaseOutElastic, EaseInOutElastic, EaseInBounce, EaseOutBounce
	}

	public enum LoopType { Restart, Yoyo }

	public enum CallbackType { OnStart, OnComplete }

	public class TweenDelegate {
		public delegate void TweenCallback();
	}

	// What a tween does: the end values of the target's members, and its timing.
	public class TweenParms {
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal float delay;
		internal EaseType ease = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propName, object endVal) { props.Add(new KeyValuePair<string, object>(propName, endVal)); return this; }
		public TweenParms Delay(float seconds) { delay = seconds; return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		// A loop count of -1 loops for ever; Yoyo plays every second loop backwards.
		public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	public static class HOTween {
		static readonly List<Tweener> tweens = new List<Tweener>();
		static GameObject runner;

		// Tweens from the current values to the given ones (taken when the delay is over).
		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }

		// Sets the target to the given values now, then tweens back to its current ones.
		public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }

		static Tweener Add(Tweener t) {
			if (runner == null) {
				// A new world: tweens of the old one are gone with it.
				tweens.Clear();
				runner = new GameObject("HOTween");
				runner.AddComponent<HOTweenRunner>();
				Object.DontDestroyOnLoad(runner);
			}
			tweens.Add(t);
			return t;
		}

		internal static void Remove(Tweener t) { tweens.Remove(t); }

		internal static void Step(float seconds) {
			foreach (Tweener t in tweens.ToArray()) t.Step(seconds);
		}
	}
}

namespace Holoville.HOTween.Core {
	// The hidden behaviour that runs the tweens.
	internal sealed class HOTweenRunner : MonoBehaviour {
		void Update() { Holoville.HOTween.HOTween.Step(Time.deltaTime); }
	}
}
