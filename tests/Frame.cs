using UnityEngine;
using Xunit;

// Time, the scene of boxes and the debug switch are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets up each test as a game script's frame: an empty scene, the clock at 10 s, debug off.
/// </summary>
public abstract class Frame
{
	protected Frame()
	{
		Physics.boxes.Clear();
		Time.time = 10;
		Time.deltaTime = 0.02f;
		C_dllDefine.__Debug__ = false;
	}

	// A car at the origin facing +z, at rest, with no keys held.
	protected static C_carEngine.EngineAttr car()
	{
		C_carEngine.EngineAttr engine = new C_carEngine.EngineAttr();
		C_carEngine.CarAttr attr = engine.attr;
		attr.mass = 1200;
		attr.maxSpeed = 180;	//50 m/s
		attr.handle = 1;
		attr.accTime = 10;		//acc 5 m/s^2
		attr.nitroAccTime = 3;
		attr.nitroSpeedGear1 = 20;
		attr.nitroSpeedGear2 = 40;
		attr.nitroSpeedGear3 = 60;
		attr.nitroReleaseTime = 5;
		attr.airReistcanseRatio = 0.4f;
		attr.slidingFrictionFactor = 0.8f;
		attr.unityFrictionFactor = 0.015f;
		attr.carTyreGripFactor = 1;
		attr.handBrakeFactor = 1.5f;
		C_carEngine.CarStatus status = engine.status;
		status.forward = new Vector3(0, 0, 1);
		status.upward = new Vector3(0, 1, 0);
		status.rightward = new Vector3(1, 0, 0);
		status.accStartTime = Time.time;
		status.leftStartTime = Time.time;
		status.rightStartTime = Time.time;
		return engine;
	}
}
