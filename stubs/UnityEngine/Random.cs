// Stand-in for the game engine (UnityEngine): not the engine; random numbers from a seeded
// System.Random so that runs repeat (EngineHost.Reset reseeds it).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(EngineHost.DefaultSeed);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		/// 0..1, both ends included.
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		/// Float range: max included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// Int range: max excluded (min when max <= min).
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
	}
}
