// The stand-in engine's one world (not the engine's API): the scene's objects, registered
// prefabs and scenes, pending destroys, coroutines, and the frame loop that drives the
// behaviours' messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class World {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<AsyncOperation, string>> asyncLoads = new List<KeyValuePair<AsyncOperation, string>>();
		static List<MonoBehaviour> deferred; // while a scene is built, Awake waits for the builder to finish
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		internal static List<GameObject> Subtree(GameObject root) {
			var list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform c in list[i].transform.children) list.Add(c.go);
			return list;
		}

		internal static void MakeAsset(GameObject root) {
			foreach (GameObject g in Subtree(root)) { g.isAsset = true; objects.Remove(g); }
		}

		// Runs change, then wakes or disables the behaviours of objects whose liveness changed.
		internal static void ChangeActivation(GameObject root, Action change) {
			List<GameObject> all = Subtree(root);
			var was = new bool[all.Count];
			for (int i = 0; i < all.Count; i++) was[i] = all[i].Live;
			change();
			for (int i = 0; i < all.Count; i++) {
				bool now = all[i].Live;
				if (was[i] && !now) Deactivate(all[i]);
				else if (!was[i] && now)
					foreach (Component c in all[i].components.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
			}
		}

		static void Deactivate(GameObject g) {
			foreach (Coroutine co in coroutines) if ((object)co.owner.go == g) co.done = true;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable");
		}

		// Awake (once), then OnEnable if enabled.
		internal static void Wake(MonoBehaviour mb) {
			if (deferred != null) { deferred.Add(mb); return; }
			WakeAll(new List<MonoBehaviour> { mb });
		}

		internal static void WakeAll(List<MonoBehaviour> list) {
			var seen = new HashSet<MonoBehaviour>();
			foreach (MonoBehaviour mb in list) {
				if (!seen.Add(mb) || mb.destroyed || !mb.go.Live) continue;
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				if (mb.enabled && !mb.destroyed && mb.go.Live) Call(mb, "OnEnable");
			}
		}

		// The engine's message methods may be private and live on a base class.
		static MethodInfo Lookup(Type type, string name) {
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			methods[(type, name)] = m;
			return m;
		}

		internal static object Call(MonoBehaviour mb, string name) {
			MethodInfo m = Lookup(mb.GetType(), name);
			return m == null ? null : Invoke(m, mb, null);
		}

		// As the engine does, an exception in a script is logged and the frame goes on.
		static object Invoke(MethodInfo m, object target, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// SendMessage to one behaviour: a one-parameter method gets the value, a method without
		// parameters is called without it.
		internal static bool Send(MonoBehaviour mb, string name, object value) {
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					int n = m.GetParameters().Length;
					if (n == 0) none = m;
					else if (n == 1 && (one == null || value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) one = m;
				}
				if (one != null && (none == null || value != null && one.GetParameters()[0].ParameterType.IsInstanceOfType(value))) {
					Type p = one.GetParameters()[0].ParameterType;
					Invoke(one, mb, new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) });
					return true;
				}
				if (none != null) { Invoke(none, mb, null); return true; }
			}
			return false;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.go.Live) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co) {
			object y;
			co.frame = Time.frameCount;
			try {
				if (!co.routine.MoveNext()) { co.done = true; return; }
				y = co.routine.Current;
			} catch (Exception e) {
				Debug.LogException(e);
				co.done = true;
				return;
			}
			if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
			else if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested);
			co.wait = y;
		}

		static bool Ready(Coroutine co) {
			switch (co.wait) {
				case WaitForSeconds w: return Time.time >= co.until;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				case Coroutine c: return c.done;
				default: return true; // null and anything else: the next frame
			}
		}

		/// <summary>
		/// Only Start, Update and LateUpdate are sent each frame here, with coroutines resumed
		/// between Update and LateUpdate. FixedUpdate is never called in this stub, unlike Unity,
		/// which calls it on its fixed time step.
		/// </summary>
		internal static void Frame(float seconds) {
			Input.BeginFrame();
			Time.unscaledDeltaTime = seconds;
			// deltaTime is not capped here, unlike Unity, where Time.maximumDeltaTime bounds it.
			// So a single frame of 2 seconds at timeScale 1 adds the full 2 to Time.time, and any
			// WaitForSeconds that falls due within it resumes in that frame.
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += seconds;
			Time.frameCount++;

			// Behaviours made during this frame wait for the next one.
			var all = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				if (g.Live) foreach (Component c in g.components) if (c is MonoBehaviour mb) all.Add(mb);
			foreach (MonoBehaviour mb in all)
				if (!mb.started && Runs(mb)) {
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
				}
			foreach (MonoBehaviour mb in all) if (mb.started && Runs(mb)) Call(mb, "Update");

			foreach (Coroutine co in coroutines.ToArray()) {
				// One that already ran this frame (started during it) waits for the next.
				if (co.done || co.frame == Time.frameCount) continue;
				if (co.owner.destroyed || !co.owner.go.Live) co.done = true;
				else if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);

			foreach (MonoBehaviour mb in all) if (mb.started && Runs(mb)) Call(mb, "LateUpdate");

			var loads = asyncLoads.ToArray();
			asyncLoads.Clear();
			foreach (var load in loads) {
				LoadLevel(load.Value);
				load.Key.isDone = true;
				load.Key.progress = 1f;
			}

			// Destroys whose time has come; OnDestroy may ask for more.
			for (int pass = 0; pass < 10; pass++) {
				var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) break;
				pendingDestroys.RemoveAll(p => p.Value <= Time.time);
				foreach (var p in due) DestroyNow(p.Key);
			}
			PlayerPrefs.Flush();
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.awoken && mb.go.Live; }

		// OnDisable, then OnDestroy, then the object (and its children) is gone.
		internal static void DestroyNow(Object o) {
			if (Object.IsNull(o)) return;
			if (o is GameObject g) {
				List<GameObject> all = Subtree(g);
				foreach (GameObject x in all) if (x.Live) Deactivate(x);
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				foreach (GameObject x in all) {
					x.destroyed = true;
					foreach (Component c in x.components) c.destroyed = true;
					objects.Remove(x);
				}
				Transform p = g.transform.parentT;
				if ((object)p != null) p.children.Remove(g.transform);
			} else if (o is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) {
					foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
					if (mb.awoken && mb.enabled && mb.go.Live) Call(mb, "OnDisable");
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			} else o.destroyed = true;
		}

		// Drops every root not kept by DontDestroyOnLoad, then builds the named scene; Awake and
		// OnEnable of the new objects run once the builder is done.
		internal static void LoadLevel(string name) {
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build)) {
				Debug.LogError("Scene '" + name + "' is not registered");
				return;
			}
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && (object)g.transform.parentT == null && !g.keep) DestroyNow(g);
			Application.loadedLevelName = name;
			List<MonoBehaviour> outer = deferred, mine = new List<MonoBehaviour>();
			deferred = mine;
			try { build(); } finally { deferred = outer; }
			WakeAll(mine);
		}

		// Active scene objects (the GameObjects themselves or their components) of that type.
		internal static List<Object> FindAll(Type type, bool firstOnly) {
			var list = new List<Object>();
			foreach (GameObject g in objects) {
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				else foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
				if (firstOnly && list.Count > 0) break;
			}
			return list;
		}

		internal static Type TypeByName(string name) {
			Type found;
			if (typesByName.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) typesByName[name] = found;
			return found;
		}

		internal static void Reset() {
			for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && (object)g.transform.parentT == null) DestroyNow(g);
			foreach (GameObject g in objects) g.destroyed = true;
			objects.Clear();
			foreach (GameObject p in prefabs.Values)
				foreach (GameObject g in Subtree(p)) {
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
			prefabs.Clear();
			scenes.Clear();
			texts.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			asyncLoads.Clear();
			deferred = null;
		}
	}
}
