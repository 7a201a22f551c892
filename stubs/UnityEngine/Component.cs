// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and Transform (the engine is not
// available here), with the yield instructions coroutines wait on and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return (object)go == null ? null : go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// This only compares strings, so a tag that is not defined gives false here, unlike Unity,
		/// which throws for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) { return go.tag == t; }

		// Unity 4 shortcuts to a sibling component.
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;

		// OnEnable/OnDisable follow the flag on a woken behaviour of an active object.
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && (object)go != null && go.Live)
					World.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		// Runs the routine at once up to its first yield; the frame loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
	}

	// Position, z rotation and scale relative to the parent; enough for a 2D world.
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lpos, leuler, lscale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return Normalize(leuler); } set { leuler = value; } }
		public Vector3 eulerAngles {
			get { return Normalize(WorldEuler); }
			set { leuler = (object)parentT == null ? value : value - parentT.WorldEuler; }
		}
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
		public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { leuler = value.eulerAngles; } }
		public Vector3 lossyScale { get { return (object)parentT == null ? lscale : Mul(parentT.lossyScale, lscale); } }
		public Vector3 position {
			get { return (object)parentT == null ? lpos : parentT.TransformPoint(lpos); }
			set { lpos = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		/// <summary>
		/// World angles are the local angles summed up the parent chain. This matches Unity only
		/// while every rotation in the chain is about z alone.
		/// </summary>
		internal Vector3 WorldEuler { get { return (object)parentT == null ? leuler : parentT.WorldEuler + leuler; } }

		// From this transform's space to the world, and back.
		public Vector3 TransformPoint(Vector3 p) {
			// Only the z angle turns the point here. Unity also applies x and y rotation, so
			// results differ once those angles are not zero.
			Vector3 v = lpos + RotateZ(Mul(lscale, p), leuler.z);
			return (object)parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 w) {
			Vector3 p = (object)parentT == null ? w : parentT.InverseTransformPoint(w);
			return Div(RotateZ(p - lpos, -leuler.z), lscale);
		}

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return parentT; }
			set {
				Transform p = IsNull(value) ? null : value;
				if ((object)p == (object)parentT) return;
				Vector3 wp = position, we = WorldEuler, ws = lossyScale;
				World.ChangeActivation(go, () => {
					if ((object)parentT != null) parentT.children.Remove(this);
					parentT = p;
					if ((object)p != null) p.children.Add(this);
					lscale = (object)p == null ? ws : Div(ws, p.lossyScale);
					leuler = (object)p == null ? we : we - p.WorldEuler;
					position = wp;
					// Placed under an asset (a prefab), the object becomes part of it.
					if ((object)p != null && p.go.isAsset && !go.isAsset) World.MakeAsset(go);
				});
			}
		}
		public Transform root { get { Transform t = this; while ((object)t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A child by name, or a path "a/b" below this transform; inactive ones too.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		internal static Vector3 Normalize(Vector3 e) { return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
		static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }
		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
		static Vector3 RotateZ(Vector3 v, float degrees) {
			if (degrees == 0f) return v;
			double r = degrees * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A scene load; done once the scene is built.
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal bool done;
		internal int frame; // the frame it last ran in
	}

	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	// Adding the component first adds the ones it needs.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type[] types;
		public RequireComponent(Type type) { types = new[] { type }; }
		public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
	}
}
