// Stand-in for Unity's engine: the Mathf members the library calls.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;

		public static float Abs(float f) { return System.Math.Abs(f); }

		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }

		// t is clamped to 0..1.
		public static float Lerp(float a, float b, float t)
		{
			t = (t < 0) ? 0 : (t > 1) ? 1 : t;
			return a + (b - a)*t;
		}
	}
}
