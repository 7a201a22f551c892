// Stand-in for UnityEngine.Object (the engine is not available here): the base of every engine
// object, with the engine's null rules (a destroyed object equals null and converts to false),
// Instantiate (copies an object tree with its components' serialised fields), Destroy,
// DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object x, Object y) {
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }

		// Destroyed at the end of the frame (or once the delay has passed).
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!IsNull(obj)) World.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		// A root object survives scene loads; on a child it does nothing.
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component c) go = c.gameObject;
			if (!IsNull(go) && (object)go.transform.parent == null) go.keep = true;
		}

		// Active scene objects only, no assets.
		public static Object FindObjectOfType(Type type) {
			List<Object> all = World.FindAll(type, true);
			return all.Count > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		// The array's element type is the type asked for, so "as T[]" works.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> all = World.FindAll(type, false);
			Object[] result = (Object[])Array.CreateInstance(type, all.Count);
			all.CopyTo(result);
			return result;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// Copies the object tree of original (a GameObject, or a component's GameObject), then
		// wakes the copy. Returns the copy of original itself.
		static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component oc) src = oc.gameObject;
			if ((object)src == null) {
				Object c = (Object)original.MemberwiseClone();
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.lpos = position ?? src.transform.position;
			t.leuler = rotation.HasValue ? rotation.Value.eulerAngles : src.transform.eulerAngles;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);

			// The whole tree is built: it joins the scene, then Awake/OnEnable run.
			var woken = new List<MonoBehaviour>();
			foreach (GameObject g in World.Subtree(copy)) {
				g.isAsset = false;
				World.objects.Add(g);
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is MonoBehaviour mb) woken.Add(mb);
			}
			World.WakeAll(woken);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(s.name, true);
			map[s] = g;
			map[s.transform] = g.transform;
			g.tag = s.tag;
			g.active = s.active;
			Transform st = s.transform, t = g.transform;
			t.lpos = st.lpos; t.leuler = st.leuler; t.lscale = st.lscale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in s.components) {
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray()) CopyTree(child.gameObject, t, map);
			return g;
		}

		// Copies the fields the engine serialises: public or [SerializeField], not static,
		// readonly or [NonSerialized], on every class from the object's own down to Component.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0) {
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					object v;
					if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out v)) f.SetValue(to, v);
				}
			}
		}

		// False: the field is not one the engine would copy, the constructor's value stays.
		static bool TryCopy(object v, Type t, Dictionary<Object, Object> map, int depth, out object result) {
			result = v;
			if (typeof(Object).IsAssignableFrom(t)) {
				Object o;
				if (v != null && map.TryGetValue((Object)v, out o)) result = o;
				return true;
			}
			if (t.IsValueType || t == typeof(string)) return true;
			if (v == null || depth > 7) return false;
			if (t.IsArray && t.GetArrayRank() == 1) {
				Type e = t.GetElementType();
				if (!Serialisable(e)) return false;
				var a = (Array)v;
				Array n = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++) {
					object x;
					if (TryCopy(a.GetValue(i), e, map, depth + 1, out x)) n.SetValue(x, i);
				}
				result = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type e = t.GetGenericArguments()[0];
				if (!Serialisable(e)) return false;
				var n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) {
					object x;
					n.Add(TryCopy(item, e, map, depth + 1, out x) ? x : null);
				}
				result = n;
				return true;
			}
			if (PlainSerialisable(t)) {
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, depth + 1);
				result = n;
				return true;
			}
			return false;
		}

		static bool Serialisable(Type e) {
			return typeof(Object).IsAssignableFrom(e) || e.IsValueType || e == typeof(string) || PlainSerialisable(e);
		}

		// A [Serializable] class of the game's own (not a framework collection or a delegate).
		static bool PlainSerialisable(Type t) {
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& !(t.Namespace ?? "").StartsWith("System");
		}
	}
}
