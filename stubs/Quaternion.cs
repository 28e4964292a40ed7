// Stand-in for Unity's engine: a rotation by an angle about an axis.
namespace UnityEngine
{
	public struct Quaternion
	{
		private Vector3 axis;	//unit length
		private float radians;

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Quaternion result = new Quaternion();
			result.axis = axis*(1/axis.magnitude);
			result.radians = angle*Mathf.PI/180f;
			return result;
		}

		// Rodrigues' rotation: v cos + (k x v) sin + k (k . v)(1 - cos).
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 k = q.axis;
			float cos = (float)System.Math.Cos(q.radians);
			float sin = (float)System.Math.Sin(q.radians);
			Vector3 cross = new Vector3(k.y*v.z - k.z*v.y, k.z*v.x - k.x*v.z, k.x*v.y - k.y*v.x);
			return v*cos + cross*sin + k*(Vector3.Dot(k, v)*(1 - cos));
		}
	}
}
