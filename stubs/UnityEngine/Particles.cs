// Stand-in for the game engine (UnityEngine): not the engine; particle effects draw nothing and
// keep their settings and how many particles were emitted (they are not simulated: emitted
// particles stay until Clear).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		int count;
		public bool loop = true;
		public float startSpeed = 5f;

		public int particleCount { get { return count; } }

		public void Play() { }
		public void Stop() { }

		/// Emits count particles at once (playing or not).
		public void Emit(int count) { this.count += count; }

		/// Removes all particles.
		public void Clear() { count = 0; }
	}

	/// The legacy emitter: particles per second up to maxEmission.
	public class ParticleEmitter : Component
	{
		public float maxEmission = 50f;
	}
}
