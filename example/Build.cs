using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Makes blank placeholder objects from lines "path|tokens". The path runs from the root with '/'
/// between names (an empty path is the root itself; a trailing '+' makes one more of that name);
/// missing parents are made as plain objects. Tokens, space separated:
///   TypeName          adds that component (T = tk2dTextMesh, S = tk2dSprite)
///   #Tag              sets the tag
///   $text_id          a text the game translates: tk2dTextMesh tagged UI_Text with that text_ID
///   @Handler          a button: tk2dUIItem sending Handler to the default target
///   @Target:Handler   the same, sent to the object at Target
///   field=value       sets that public field of the object's latest component that has it; a
///                     GameObject or component field takes the path or name of an object made here
///   pos=x,y           local position
///   off               made inactive once everything is built
/// </summary>
public static class Build {
	/// <summary>
	/// Builds the lines under root (null: scene roots) and returns the objects by path and by name.
	/// </summary>
	public static Dictionary<string, GameObject> Objects(GameObject root, string target, IEnumerable<string> lines) {
		var made = new Dictionary<string, GameObject>();
		if (root != null) made[""] = root;
		var links = new List<Action>();
		var off = new List<GameObject>();
		foreach (string line in lines) {
			string[] parts = line.Split('|');
			GameObject go = Make(root, parts[0], made);
			if (parts.Length < 2) continue;
			foreach (string token in Expand(parts[1], target)) {
				if (token == "off") off.Add(go);
				else if (token[0] == '#') go.tag = token.Substring(1);
				else if (token.StartsWith("pos=")) {
					string[] xy = token.Substring(4).Split(',');
					go.transform.localPosition = new Vector3(Num(xy[0]), Num(xy[1]), 0f);
				} else if (token.Contains("=")) Set(go, token, made, links);
				else if (go.GetComponent(TypeOf(token)) == null) Editor_Defaults(go.AddComponent(TypeOf(token)));
			}
		}
		foreach (Action link in links) link();
		foreach (GameObject go in off) go.SetActive(false);
		return made;
	}

	static IEnumerable<string> Expand(string tokens, string target) {
		foreach (string token in tokens.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
			if (token[0] == '$') {
				yield return "T";
				yield return "#UI_Text";
				yield return "text_ID=" + token.Substring(1);
			} else if (token[0] == '@') {
				string[] th = token.Substring(1).Split(':');
				yield return "tk2dUIItem";
				yield return "SendMessageOnClickMethodName=" + th[th.Length - 1];
				yield return "sendMessageTarget=" + (th.Length > 1 ? th[0] : target);
			} else yield return token;
		}
	}

	static GameObject Make(GameObject root, string path, Dictionary<string, GameObject> made) {
		GameObject go;
		if (path == "") return root;
		// A trailing '+' makes another object of that name beside any made before.
		bool another = path.EndsWith("+");
		if (another) path = path.Substring(0, path.Length - 1);
		else if (made.TryGetValue(path, out go)) return go;
		int cut = path.LastIndexOf('/');
		GameObject parent = cut < 0 ? root : Make(root, path.Substring(0, cut), made);
		go = new GameObject(path.Substring(cut + 1));
		// Parented first: under a prefab the object becomes part of the asset.
		if (parent != null) go.transform.parent = parent.transform;
		made[path] = go;
		if (!made.ContainsKey(go.name)) made[go.name] = go;
		return go;
	}

	public static Type TypeOf(string name) {
		if (name == "T") return typeof(tk2dTextMesh);
		if (name == "S") return typeof(tk2dSprite);
		Type t = typeof(Game_Manager).Assembly.GetType(name) ?? typeof(tk2dTextMesh).Assembly.GetType(name)
			?? typeof(GameObject).Assembly.GetType("UnityEngine." + name);
		if (t == null) throw new ArgumentException("no component type " + name);
		return t;
	}

	// As the editor saves a component: its serialised strings, lists and arrays are empty, not null.
	static void Editor_Defaults(Component c) {
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.GetValue(c) != null || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(c, string.Empty);
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
			}
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// The latest component that has the field gets the value; object references are linked once
	// everything is made.
	static void Set(GameObject go, string token, Dictionary<string, GameObject> made, List<Action> links) {
		int eq = token.IndexOf('=');
		string name = token.Substring(0, eq), value = token.Substring(eq + 1);
		Component[] all = go.GetComponents<Component>();
		for (int i = all.Length - 1; i >= 0; i--) {
			Component c = all[i];
			FieldInfo f = c.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (f == null) continue;
			Type ft = f.FieldType;
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
				links.Add(() => {
					GameObject o = made[value];
					f.SetValue(c, ft == typeof(GameObject) ? (object)o : o.GetComponent(ft));
				});
			else if (ft.IsEnum) f.SetValue(c, Enum.Parse(ft, value));
			else if (ft == typeof(string)) f.SetValue(c, value);
			else f.SetValue(c, Convert.ChangeType(value, ft, CultureInfo.InvariantCulture));
			return;
		}
		throw new ArgumentException(go.name + " has no field " + name);
	}
}
