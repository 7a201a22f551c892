// Stand-in for UnityEngine.GameObject (the engine is not available here): name, tag, active
// state, components, SendMessage and the static Find calls over the live scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal bool active = true, isAsset, keep;
		internal readonly List<Component> components = new List<Component>();
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		// An asset object is neither in the scene nor woken.
		internal GameObject(string name, bool asset) {
			this.name = name;
			isAsset = asset;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!asset) World.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) { return tag == t; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && ((object)tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
		// In the scene, not destroyed and active: its behaviours get messages.
		internal bool Live { get { return !destroyed && !isAsset && activeInHierarchy; } }

		public void SetActive(bool value) {
			if (active == value) return;
			World.ChangeActivation(this, () => active = value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in r.types)
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && Live) World.Wake(mb);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		// By class name, as written in the scripts.
		public Component GetComponent(string type) {
			Type t = World.TypeByName(type);
			return t == null ? null : GetComponent(t);
		}
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T x) list.Add(x);
			return list.ToArray();
		}

		// Depth first over this object and its children; only active objects are searched.
		public Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in tr.children.ToArray()) {
				c = child.go.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var list = new List<T>();
			foreach (GameObject g in World.Subtree(this))
				if (includeInactive || g.activeInHierarchy)
					foreach (Component c in g.components) if (!c.destroyed && c is T x) list.Add(x);
			return list.ToArray();
		}
		public T GetComponentInParent<T>() {
			for (Transform t = tr; (object)t != null; t = t.parentT) {
				if (!t.go.activeInHierarchy) continue;
				Component c = t.go.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		// Calls the method (public or not) on every behaviour of an active object; a method
		// without parameters is called without the value.
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool found = false;
			if (Live)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && World.Send(mb, methodName, value)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// By name, or by a path "a/b" ("/a/b" from a root); active scene objects only.
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = (rooted ? name.Substring(1) : name).Split('/');
			foreach (GameObject g in World.objects) {
				if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.tr;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) {
					t = t.parentT;
					ok = (object)t != null && t.name == parts[i];
				}
				if (ok && (!rooted || (object)t.parentT == null)) return g;
			}
			return null;
		}

		/// <summary>
		/// Any tag is accepted here: a tag that no live active object carries gives an empty array,
		/// unlike Unity, which throws for a tag not defined in the tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			foreach (GameObject g in World.objects) if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
		/// <summary>
		/// Like FindGameObjectsWithTag, an unknown tag gives null here, where Unity throws for a
		/// tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
	}
}
