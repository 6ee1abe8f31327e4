// Stand-in for the game engine (UnityEngine): not the engine; particle effects draw nothing and
// keep whether they play, their settings and how many particles were emitted (they are not
// simulated: emitted particles stay until Clear).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;
		int count;
		public bool loop = true;
		public float startSpeed = 5f;

		public bool isPlaying { get { return playing; } }
		public int particleCount { get { return count; } }

		/// With children, as the engine does by default.
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			playing = true;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			playing = false;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false;
		}

		/// Emits count particles at once (playing or not).
		public void Emit(int count) { this.count += count; }

		/// Removes all particles.
		public void Clear() { count = 0; }
	}

	/// The legacy emitter: particles per second between minEmission and maxEmission while emit is on.
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;
	}
}
