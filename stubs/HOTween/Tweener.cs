// Stand-in for the HOTween plug-in's tweens (the plug-in is not available here): ABSTweenComponent
// and Tweener. A tween finds each named member of its target by reflection (field or property,
// public or not) and moves it from a start to an end value (float, int, Vector2, Vector3 or
// Color) along its ease curve, after its delay, for its loops, then calls OnComplete. A tween
// whose target (an engine object) is destroyed stops silently.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core {
	public abstract class ABSTweenComponent {
		internal TweenDelegate.TweenCallback onStart, onComplete;
		internal bool complete;

		public bool isComplete { get { return complete; } }

		// Sets the callback of that kind (replacing an earlier one).
		public void ApplyCallback(CallbackType callbackType, TweenDelegate.TweenCallback callback) {
			if (callbackType == CallbackType.OnStart) onStart = callback;
			else onComplete = callback;
		}

		// Jumps to the end (not for endless loops) and calls OnComplete.
		public abstract void Complete();
		// Stops where it is, without callbacks.
		public abstract void Kill();
	}
}

namespace Holoville.HOTween {
	using Holoville.HOTween.Core;

	public class Tweener : ABSTweenComponent {
		// One member of the target with its start and end values.
		class Member {
			public FieldInfo field;
			public PropertyInfo property;
			public object from, to;
		}

		readonly object target;
		readonly float duration, delay;
		readonly EaseType ease;
		readonly int loops;
		readonly LoopType loopType;
		readonly bool isFrom;
		readonly List<Member> members = new List<Member>();
		float elapsed;
		bool started, alive = true;

		internal Tweener(object target, float duration, TweenParms p, bool isFrom) {
			this.target = target;
			this.duration = duration;
			this.isFrom = isFrom;
			delay = p.delay;
			ease = p.ease;
			loops = p.loops;
			loopType = p.loopType;
			onComplete = p.onComplete;
			foreach (KeyValuePair<string, object> prop in p.props) {
				Member m = Find(target.GetType(), prop.Key);
				Type type = m == null ? null : m.field != null ? m.field.FieldType : m.property.PropertyType;
				object value = type == null ? null : Convert(prop.Value, type);
				if (value == null) {
					Debug.LogWarning("HOTween: " + target.GetType().Name + "." + prop.Key + " can't be tweened to " + prop.Value);
					continue;
				}
				if (isFrom) {
					m.from = value;
					m.to = Get(m);
					Set(m, value);
				} else
					m.to = value;
				members.Add(m);
			}
		}

		static Member Find(Type t, string name) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, flags);
				if (f != null) return new Member { field = f };
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanRead && p.CanWrite) return new Member { property = p };
			}
			return null;
		}

		// The value as the member's type, or null if the member's type can't be tweened.
		static object Convert(object v, Type type) {
			if (type != typeof(float) && type != typeof(int) && type != typeof(Vector2) && type != typeof(Vector3) && type != typeof(Color)) return null;
			if (v != null && v.GetType() == type) return v;
			if (v is IConvertible && type.IsPrimitive) return System.Convert.ChangeType(v, type);
			return null;
		}

		object Get(Member m) { return m.field != null ? m.field.GetValue(target) : m.property.GetValue(target); }
		void Set(Member m, object v) {
			if (m.field != null) m.field.SetValue(target, v);
			else m.property.SetValue(target, v);
		}

		static object Lerp(object a, object b, float t) {
			switch (a) {
				case float x: return x + ((float)b - x) * t;
				case int i: return (int)Math.Round(i + ((int)b - i) * t);
				case Vector2 v: { var w = (Vector2)b; return new Vector2(v.x + (w.x - v.x) * t, v.y + (w.y - v.y) * t); }
				case Vector3 v: { var w = (Vector3)b; return new Vector3(v.x + (w.x - v.x) * t, v.y + (w.y - v.y) * t, v.z + (w.z - v.z) * t); }
				default: {
					Color c = (Color)a, d = (Color)b;
					return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
				}
			}
		}

		bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

		internal void Step(float seconds) {
			if (!alive) return;
			if (TargetGone) { Remove(); return; }
			elapsed += seconds;
			if (elapsed < delay) return;
			if (!started) Begin();
			if (!alive) return;
			float t = elapsed - delay;
			if (loops >= 0 && t >= duration * Math.Max(loops, 1)) { Finish(); return; }
			int cycle = duration > 0f ? (int)(t / duration) : 0;
			float f = duration > 0f ? t / duration - cycle : 1f;
			if (loopType == LoopType.Yoyo && cycle % 2 == 1) f = 1f - f;
			float e = Ease.Evaluate(ease, f);
			foreach (Member m in members) Set(m, Lerp(m.from, m.to, e));
		}

		// The delay is over: a To tween takes its start values now.
		void Begin() {
			started = true;
			if (!isFrom) foreach (Member m in members) m.from = Get(m);
			if (onStart != null) onStart();
		}

		void Finish() {
			// After an even number of yoyo loops the target is back at the start.
			bool back = loopType == LoopType.Yoyo && loops % 2 == 0;
			foreach (Member m in members) Set(m, back ? m.from : m.to);
			complete = true;
			Remove();
			if (onComplete != null) onComplete();
		}

		void Remove() {
			alive = false;
			HOTween.Remove(this);
		}

		public override void Complete() {
			if (!alive || loops < 0) return;
			if (TargetGone) { Remove(); return; }
			if (!started) Begin();
			if (alive) Finish();
		}

		public override void Kill() { Remove(); }
	}

	// The ease curves: time 0..1 to progress (0 at the start, 1 at the end, beyond for overshoot).
	static class Ease {
		const float TwoPi = (float)(2 * Math.PI);

		public static float Evaluate(EaseType type, float t) {
			switch (type) {
				case EaseType.EaseOutQuad: return 1f - (1f - t) * (1f - t);
				case EaseType.EaseOutCubic: return 1f - Pow(1f - t, 3);
				case EaseType.EaseInQuart: return Pow(t, 4);
				case EaseType.EaseInQuint: return Pow(t, 5);
				case EaseType.EaseOutQuint: return 1f - Pow(1f - t, 5);
				case EaseType.EaseInExpo: return t <= 0f ? 0f : Pow(2f, 10f * (t - 1f));
				case EaseType.EaseOutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
				case EaseType.EaseOutElastic: {
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					const float p = 0.3f, s = p / 4f;
					return Pow(2f, -10f * t) * Sin((t - s) * TwoPi / p) + 1f;
				}
				case EaseType.EaseInOutElastic: {
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					const float p = 0.45f, s = p / 4f;
					t = t * 2f - 1f;
					if (t < 0f) return -0.5f * Pow(2f, 10f * t) * Sin((t - s) * TwoPi / p);
					return 0.5f * Pow(2f, -10f * t) * Sin((t - s) * TwoPi / p) + 1f;
				}
				case EaseType.EaseInBounce: return 1f - OutBounce(1f - t);
				case EaseType.EaseOutBounce: return OutBounce(t);
				default: return t;
			}
		}

		static float OutBounce(float t) {
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		static float Pow(float x, float y) { return (float)Math.Pow(x, y); }
		static float Sin(float x) { return (float)Math.Sin(x); }
	}
}
