// Stand-in for Unity's engine: gravity, and ray casts against a scene of axis-aligned boxes that the caller places.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public float distance;
	}

	public static class Physics
	{
		public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		// The scene: each box by its min and max corner, on a layer from 0 to 31.
		public static readonly List<(Vector3 min, Vector3 max, int layer)> boxes = new List<(Vector3 min, Vector3 max, int layer)>();

		// Nearest hit within maxDistance on a box whose layer bit is in layerMask; a box the ray
		// starts inside is not hit. On a miss hitInfo is default.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool result = false;
			Vector3 dir = direction*(1/direction.magnitude);
			foreach (var box in boxes) {
				if ((layerMask & (1 << box.layer)) == 0) {
					continue;
				}
				float near = float.NegativeInfinity;
				float far = float.PositiveInfinity;
				if (!slab(origin.x, dir.x, box.min.x, box.max.x, ref near, ref far)
					|| !slab(origin.y, dir.y, box.min.y, box.max.y, ref near, ref far)
					|| !slab(origin.z, dir.z, box.min.z, box.max.z, ref near, ref far)) {
					continue;
				}
				if (near > 0 && near <= far && near <= maxDistance && (!result || near < hitInfo.distance)) {
					hitInfo.distance = near;
					result = true;
				}
			}
			return result;
		}

		// Narrows [near, far] to where the ray lies between lo and hi on one axis; false when it never does.
		private static bool slab(float o, float d, float lo, float hi, ref float near, ref float far)
		{
			if (d == 0) {
				return o >= lo && o <= hi;
			}
			float t1 = (lo - o)/d;
			float t2 = (hi - o)/d;
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
			return true;
		}
	}
}
