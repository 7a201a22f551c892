// Stand-in for the engine's renderer-side types (the engine is not available here): nothing is
// drawn or heard, so Camera, Renderer, Collider, ParticleSystem, audio, textures and WWW only
// hold their values (a camera maps screen and world points, a particle system counts time).
using System;
using System.IO;

namespace UnityEngine {
	// An orthographic camera looking down z: the screen's centre is the camera's position, and
	// orthographicSize is half the screen height in world units (by default one unit a pixel).
	public class Camera : Behaviour {
		[SerializeField] float size;

		public float orthographicSize { get { return size > 0f ? size : Screen.height / 2f; } set { size = value; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float u = 2f * orthographicSize / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - pixelWidth / 2f) * u, c.y + (p.y - pixelHeight / 2f) * u, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) {
			float u = 2f * orthographicSize / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / u + pixelWidth / 2f, (w.y - c.y) / u + pixelHeight / 2f, w.z - c.z);
		}
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider { }

	// Plays from its creation (play on awake): it emits emissionRate particles a second for
	// duration seconds (forever when looping), each living startLifetime seconds.
	public class ParticleSystem : Component {
		public float duration = 5f;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		[SerializeField] bool looping = true;
		[SerializeField] bool emission = true;
		bool playing = true;
		float emitStart = Time.time, emitStop = float.PositiveInfinity;

		public bool loop {
			get { return looping; }
			set {
				// Stopping the loop lets the current cycle finish.
				if (looping && !value && duration > 0f && Time.time > emitStart)
					emitStart += (float)Math.Floor((Time.time - emitStart) / duration) * duration;
				looping = value;
			}
		}
		public bool enableEmission {
			get { return emission; }
			set {
				if (emission && !value) emitStop = Math.Min(EmitEnd, Time.time);
				else if (!emission && value) { emitStart = Time.time; emitStop = float.PositiveInfinity; }
				emission = value;
			}
		}
		float EmitEnd { get { return Math.Min(emitStop, looping ? float.PositiveInfinity : emitStart + duration); } }

		public int particleCount {
			get {
				if (!playing) return 0;
				float now = Time.time;
				float overlap = Math.Min(now, EmitEnd) - Math.Max(emitStart, now - startLifetime);
				return overlap > 0f ? (int)(overlap * emissionRate) : 0;
			}
		}
		public bool isPlaying { get { return IsAlive(); } }
		public bool IsAlive() { return playing && (Time.time < EmitEnd || particleCount > 0); }
		public void Play() { playing = true; emitStart = Time.time; emitStop = float.PositiveInfinity; }
		// Stops and clears the particles.
		public void Stop() { playing = false; }
	}

	public class AudioSource : Behaviour { }
	public class AudioClip : Object { }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		readonly Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void Apply() { }
	}

	public class TextAsset : Object {
		public string text { get; private set; }
		internal TextAsset(string name, string text) { this.name = name; this.text = text; }
		public override string ToString() { return text; }
	}

	// Only file:// urls can be read here; the read is done at once.
	public class WWW {
		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW(string url) {
			this.url = url;
			const string scheme = "file://";
			if (!url.StartsWith(scheme)) error = "Cannot connect to destination host";
			else {
				string path = url.Substring(scheme.Length);
				if (File.Exists(path)) bytes = File.ReadAllBytes(path);
				else error = "Couldn't open file " + path;
			}
			isDone = true;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}
}
