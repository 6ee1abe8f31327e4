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
		bool playing;
		float startAt;

		float Elapsed { get { return (Time.time - startAt) * Math.Abs(pitch); } }

		bool Ended(AudioClip c, float elapsed) { return c != null && c.length > 0f && elapsed >= c.length; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Ended(clip, Elapsed)) playing = false;
				return playing;
			}
		}

		public void Play()
		{
			playing = true;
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
		}
	}
}
