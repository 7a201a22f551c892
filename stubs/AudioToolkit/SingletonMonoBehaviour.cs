// Stand-in for Audio Toolkit's SingletonMonoBehaviour<T> (the plug-in is not available here):
// Instance is the T found in the world (the one the host created), or null when there is none.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T Instance {
		get {
			// A destroyed instance compares equal to null, so a new world is searched again.
			if (instance == null)
				instance = FindObjectOfType(typeof(T)) as T;
			return instance;
		}
	}
}
