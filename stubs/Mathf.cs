// A stand-in for the game engine's maths and random helpers (not the engine itself).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		/// <summary>
		/// Always the smallest denormal float here; on platforms that flush denormals to zero, the
		/// engine uses the smallest normal float instead.
		/// </summary>
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}

		// A 2-D gradient (improved Perlin) noise, about 0..1, with a fixed permutation.
		static int[] s_Perm;
		/// <summary>
		/// The values come from this stub's own seeded permutation and need not match the engine's
		/// noise for the same x and y.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			if (s_Perm == null)
			{
				int[] p = new int[512];
				System.Random random = new System.Random(1301);
				for (int i = 0; i < 256; i++) p[i] = i;
				for (int i = 255; i > 0; i--) { int j = random.Next(i + 1); int t = p[i]; p[i] = p[j]; p[j] = t; }
				for (int i = 0; i < 256; i++) p[i + 256] = p[i];
				s_Perm = p;
			}
			int[] perm = s_Perm;
			float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y);
			int xi = (int)fx & 255, yi = (int)fy & 255;
			float xf = x - fx, yf = y - fy;
			float u = Fade(xf), v = Fade(yf);
			int a = perm[xi] + yi, b = perm[xi + 1] + yi;
			float n0 = Grad(perm[a], xf, yf) + (Grad(perm[b], xf - 1f, yf) - Grad(perm[a], xf, yf)) * u;
			float n1 = Grad(perm[a + 1], xf, yf - 1f) + (Grad(perm[b + 1], xf - 1f, yf - 1f) - Grad(perm[a + 1], xf, yf - 1f)) * u;
			return (n0 + (n1 - n0) * v + 1f) * 0.5f;
		}
		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }
		static float Grad(int hash, float x, float y)
		{
			switch (hash & 3) { case 0: return x + y; case 1: return -x + y; case 2: return x - y; default: return -x - y; }
		}
	}

	public static class Random
	{
		static System.Random s_Random = new System.Random();

		public static float value { get { return (float)s_Random.NextDouble(); } }
		public static int Range(int min, int max)
		{
			if (min < max) return min + s_Random.Next(max - min);
			return min == max ? min : max + 1 + s_Random.Next(min - max);
		}
		/// <summary>
		/// NextDouble stays below 1, so max is never returned and Random.value never reaches 1,
		/// whereas the engine's float Range and value include their upper end.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * (float)s_Random.NextDouble(); }
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					if (v.sqrMagnitude > 1E-06f) return v.normalized;
				}
			}
		}
	}
}
