// Stand-in for Audio Toolkit's AudioController (the plug-in is not available here). The host puts
// one in the world; the game calls its static API, which works on that instance. It keeps each
// category's volume (default 1) and the current music; Play starts an AudioObject that plays for
// a moment and stops. Nothing is heard. With no controller in the world, Play/PlayMusic return
// null, GetCategoryVolume answers 1 and the other calls do nothing.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController> {
	Dictionary<string, float> category_volumes = new Dictionary<string, float>();
	AudioObject music;

	AudioObject Start_Sound(string id, Transform parent, float volume, float delay, bool loop) {
		GameObject go = new GameObject("AudioObject " + id);
		// Sounds follow the given transform, else live under the controller.
		go.transform.parent = parent != null ? parent : transform;
		AudioObject ao = go.AddComponent<AudioObject>();
		ao.Begin(id, volume, delay, loop);
		return ao;
	}

	public static AudioObject Play(string audioID) {
		return Play(audioID, null, 1f, 0f);
	}

	public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay = 0f) {
		AudioController ac = Instance;
		if (ac == null)
			return null;
		return ac.Start_Sound(audioID, parentObj, volume, delay, false);
	}

	// Starts a music (it loops), stopping the one that was playing.
	public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f) {
		AudioController ac = Instance;
		if (ac == null)
			return null;
		StopMusic();
		ac.music = ac.Start_Sound(audioID, null, volume, delay, true);
		return ac.music;
	}

	public static AudioObject GetCurrentMusic() {
		AudioController ac = Instance;
		if (ac == null || ac.music == null)
			return null;
		return ac.music;
	}

	public static bool StopMusic() {
		AudioObject m = GetCurrentMusic();
		if (m == null)
			return false;
		m.Stop();
		Instance.music = null;
		return true;
	}

	public static bool PauseMusic() {
		AudioObject m = GetCurrentMusic();
		if (m == null)
			return false;
		m.Pause();
		return true;
	}

	public static bool UnpauseMusic() {
		AudioObject m = GetCurrentMusic();
		if (m == null)
			return false;
		m.Unpause();
		return true;
	}

	public static void SetCategoryVolume(string name, float volume) {
		AudioController ac = Instance;
		if (ac != null)
			ac.category_volumes[name] = volume;
	}

	public static float GetCategoryVolume(string name) {
		AudioController ac = Instance;
		float v;
		if (ac != null && ac.category_volumes.TryGetValue(name, out v))
			return v;
		return 1f;
	}
}
