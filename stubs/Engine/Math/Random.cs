// Stand-in for the engine's random numbers: Range (int max-exclusive, float inclusive), value, InitState.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		static Random() {
			// A fresh seed for each scene the host builds.
			Host.Unloading += () => { rng = new System.Random(); };
		}

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// A float in [0, 1], both ends included.
		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

		public static float Range(float minInclusive, float maxInclusive) {
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// max excluded; min when both are equal; swapped when min > max.
		public static int Range(int minInclusive, int maxExclusive) {
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive > maxExclusive) {
				int t = minInclusive;
				minInclusive = maxExclusive;
				maxExclusive = t;
			}
			return rng.Next(minInclusive, maxExclusive);
		}
	}
}
