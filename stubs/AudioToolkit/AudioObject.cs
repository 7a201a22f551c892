// Stand-in for Audio Toolkit's AudioObject (the plug-in is not available here): one playing sound,
// on its own GameObject. Nothing is heard: it counts down its length in Time.deltaTime and then
// stops, which destroys it. Music loops until stopped or faded out.
using UnityEngine;

public class AudioObject : MonoBehaviour {
	// How long a sound plays here, in seconds (there are no clips to take a length from).
	public const float sound_length = 1f;

	public string audioID;
	public float volume = 1f;
	public bool loop;
	float remaining;
	bool paused;
	bool stopped;

	// Called by AudioController when it starts the sound.
	internal void Begin(string id, float volume, float delay, bool loop) {
		audioID = id;
		this.volume = volume;
		this.loop = loop;
		remaining = delay + sound_length;
	}

	void Update() {
		if (stopped || paused || loop)
			return;
		remaining -= Time.deltaTime;
		if (remaining <= 0f)
			Stop();
	}

	public bool IsPlaying() {
		return !stopped && !paused;
	}

	public void Pause() {
		paused = true;
	}

	public void Unpause() {
		paused = false;
	}

	public void Stop() {
		if (stopped)
			return;
		stopped = true;
		Destroy(gameObject);
	}

	// Stops after fadeOutLength seconds (a loop stops looping).
	public void FadeOut(float fadeOutLength) {
		remaining = loop ? fadeOutLength : System.Math.Min(remaining, fadeOutLength);
		loop = false;
	}
}
