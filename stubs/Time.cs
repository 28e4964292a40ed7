// Stand-in for Unity's engine: the clock, which the caller sets each frame in place of the engine's frame loop.
namespace UnityEngine
{
	public static class Time
	{
		public static float time;		//seconds since the start
		public static float deltaTime;	//seconds this frame lasts
	}
}
