// Stand-in for Unity's engine: no renderer, so a debug ray is written to the console as one line.
namespace UnityEngine
{
	public struct Color
	{
		internal string name;

		public static Color green { get { return new Color { name = "green" }; } }
		public static Color red { get { return new Color { name = "red" }; } }
	}

	public static class Debug
	{
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
			System.Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"DrawRay start ({0:F2}, {1:F2}, {2:F2}) dir ({3:F2}, {4:F2}, {5:F2}) {6}",
				start.x, start.y, start.z, dir.x, dir.y, dir.z, color.name));
		}
	}
}
