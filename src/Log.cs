using UnityEngine;

public class Log {
	// Set 'false' to disable logging
	private const bool logging_active = false;

	public static void Message(string msg, Object context = null) {
	#if !UNITY_ANDROID || UNITY_EDITOR
		if(logging_active == true)
			Debug.Log(msg, context);
	#endif
	}

	public static void Warning(string msg, Object context = null) {
	#if !UNITY_ANDROID || UNITY_EDITOR
		if(logging_active == true)
			Debug.LogWarning(msg, context);
	#endif
	}

	public static void Error(string msg, Object context = null) {
	#if !UNITY_ANDROID || UNITY_EDITOR
		if(logging_active == true)
			Debug.LogError(msg, context);
	#endif
	}
}
