// Stand-in for the toolkit's weighted random pools: an element with a weight, drawn with a given System.Random.
using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit {
	[Serializable]
	public class RandomPoolElement<T> {
		public T element;
		public float weight = 1f;
	}

	public static class RandomPoolUtils {
		// One random.NextDouble() per draw, so a seeded System.Random gives the same draws.
		// Negative weights count as 0; when every weight is 0 the draw is uniform.
		// An empty pool throws: the only caller (CoreController.DrawSection, for CreateSection) would
		// fail on a null prefab after changing its ball counts, so it stops before; a level can then
		// use at most as many sections of a kind as its pool holds.
		public static T DrawElementFromPool<TElem, T>(Random random, List<TElem> pool) where TElem : RandomPoolElement<T> {
			if (pool == null || pool.Count == 0) throw new InvalidOperationException("[RandomPoolUtils] cannot draw from an empty pool of " + typeof(T).Name);
			double total = 0;
			foreach (var e in pool) total += Math.Max(0f, e.weight);
			double r = random.NextDouble();
			if (total <= 0) return pool[Math.Min(pool.Count - 1, (int)(r * pool.Count))].element;
			r *= total;
			foreach (var e in pool) {
				double w = Math.Max(0f, e.weight);
				if (r < w) return e.element;
				r -= w;
			}
			// Rounding left r at the end: the last element with a weight.
			return pool.FindLast(e => e.weight > 0f).element;
		}
	}
}
