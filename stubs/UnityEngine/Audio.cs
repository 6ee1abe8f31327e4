// Stand-in for the game engine (UnityEngine): not the engine; nothing is heard. An AudioSource
// keeps its settings and whether it plays: from Play until Stop, or until the clip's length has
// passed (at its pitch) when the clip has a length and does not loop.
using System;

namespace UnityEngine
{
	/// length in seconds; 0 when not known (a placeholder clip), and such a clip plays until stopped.
	public class AudioClip : Object
	{
		public float length;

		public AudioClip() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		bool playing, paused;
		float startAt, pausedAt, oneShotUntil = float.NegativeInfinity;

		float Elapsed { get { return (Time.time - startAt) * Math.Abs(pitch); } }

		bool Ended(AudioClip c, float elapsed) { return c != null && c.length > 0f && elapsed >= c.length; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Ended(clip, Elapsed)) playing = false;
				return playing || Time.time < oneShotUntil;
			}
		}

		public void Play()
		{
			playing = true;
			paused = false;
			startAt = Time.time;
		}

		/// Counts as playing from now; the clip starts after the delay (seconds).
		public void PlayDelayed(float delay)
		{
			Play();
			startAt = Time.time + delay;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		/// UnPause goes on from where it was paused.
		public void Pause()
		{
			if (!isPlaying || !playing) return;
			playing = false;
			paused = true;
			pausedAt = Elapsed;
		}
		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			playing = true;
			startAt = Time.time - pausedAt / Math.Max(Math.Abs(pitch), 1e-6f);
		}

		/// Plays the clip over whatever plays; it counts in isPlaying for its length.
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null && clip.length > 0f)
				oneShotUntil = Math.Max(oneShotUntil, Time.time + clip.length / Math.Max(Math.Abs(pitch), 1e-6f));
		}
	}
}
