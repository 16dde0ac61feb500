// Engine stand-in: Unity's Random (one shared System.Random; InitState reseeds it for repeatable runs).
using System;

namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// [0,1] inclusive, as Unity.
		public static float value { get { return rng.Next(16777217) / 16777216f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }

		public static Vector2 insideUnitCircle {
			get {
				double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
			}
		}
	}
}
