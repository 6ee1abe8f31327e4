// Stand-in for the game engine (UnityEngine): not the engine; legacy Animation keeps which clips
// play and their times. A state's time is worked out when read, from Time.time and its
// speed since it was last set; a clip that plays once stops (time back to 0) at its end.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// length in seconds; a clip made here (no asset) lasts 2 s at 30 frames per second.
	public class AnimationClip : Object
	{
		public float length = 2f;
		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip() { }
	}

	public class AnimationState
	{
		AnimationClip clipValue;
		bool enabledValue;
		float timeValue, speedValue = 1f, stamp;
		public WrapMode wrapMode;

		internal AnimationState(AnimationClip clip)
		{
			clipValue = clip;
			wrapMode = clip.wrapMode;
		}

		public AnimationClip clip { get { return clipValue; } }
		public float length { get { return clipValue.length; } }

		/// Brings time up to Time.time; a once-only clip stops when it runs past either end.
		void Advance()
		{
			float now = Time.time;
			if (enabledValue)
			{
				timeValue += (now - stamp) * speedValue;
				bool once = wrapMode == WrapMode.Default || wrapMode == WrapMode.Once;
				if (once && length > 0f && (timeValue >= length || timeValue < 0f))
				{
					enabledValue = false;
					timeValue = 0f;
				}
				else if (wrapMode == WrapMode.ClampForever)
				{
					timeValue = Math.Max(0f, Math.Min(length, timeValue));
				}
			}
			stamp = now;
		}

		public float time
		{
			get { Advance(); return timeValue; }
			set { Advance(); timeValue = value; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
		public float speed
		{
			get { return speedValue; }
			set { Advance(); speedValue = value; }
		}
		public bool enabled
		{
			get { Advance(); return enabledValue; }
			set { Advance(); enabledValue = value; }
		}

		/// Starts from the beginning unless it is already playing.
		internal void Start()
		{
			Advance();
			if (!enabledValue) timeValue = 0f;
			enabledValue = true;
		}

		internal void Halt()
		{
			Advance();
			enabledValue = false;
			timeValue = 0f;
		}
	}

	/// Looking up a clip name that was never added makes a state for it with a 2 s clip of that
	/// name (there are no animation assets here).
	public class Animation : Behaviour
	{
		// The added clips are fields (an Instantiate copy gets them); the play state is each
		// component's own, so it lives outside the fields.
		string[] clipNames = new string[0];
		AnimationClip[] clips = new AnimationClip[0];
		static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> live = new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();
		public WrapMode wrapMode = WrapMode.Default;

		Dictionary<string, AnimationState> states
		{
			get
			{
				return live.GetValue(this, a =>
				{
					Dictionary<string, AnimationState> d = new Dictionary<string, AnimationState>();
					for (int i = 0; i < a.clips.Length; i++) d[a.clipNames[i]] = new AnimationState(a.clips[i]);
					return d;
				});
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			int n = clips.Length;
			Array.Resize(ref clips, n + 1);
			Array.Resize(ref clipNames, n + 1);
			clips[n] = clip;
			clipNames[n] = newName;
			states[newName] = new AnimationState(clip);
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
				{
					AnimationClip c = new AnimationClip();
					c.name = name;
					c.wrapMode = wrapMode;
					s = new AnimationState(c);
					states[name] = s;
				}
				return s;
			}
		}

		public bool IsPlaying(string name) { return this[name].enabled; }

		/// Stops the others; the named one plays on if it is already playing, else from its start.
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			foreach (AnimationState s in states.Values)
				if (s != target) s.Halt();
			target.Start();
			return true;
		}

		/// As Play: the fade is not modelled, the others stop at once.
		public void CrossFade(string animation) { Play(animation); }

		/// Plays the named state if targetWeight is above 0, else stops it, leaving the others.
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (targetWeight > 0f) s.Start();
			else s.Halt();
		}

		public void Stop(string name) { this[name].Halt(); }
	}
}
