/*
 * Runs the car library outside Unity for three seconds of game time. It sets the debug switch,
 * places a road and a wall, and gives the player car its attributes and the computer car its pose.
 * Each 0.02 s frame it asks the AI for inputs, takes the steering angle and force, and integrates
 * them into heading, velocity and position.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the game's part: places the scene, advances the clock, calls the jobs each frame and
/// moves the computer car with the results, as Unity's rigidbody would.
/// </summary>
public class Program
{
	public static void Main(string[] args)
	{
		// False with no arguments; only an exact "debug" turns it on.
		C_dllDefine.__Debug__ = args.Length > 0 && args[0] == "debug";

		Physics.boxes.Add((new Vector3(-20, -1, -10), new Vector3(20, 0, 400), (int)C_dllDefine.resLayer.__roadlayer));
		// It spans x 1 to 6 and z 30 to 32, just off the car's line at x = 0.
		Physics.boxes.Add((new Vector3(1, 0, 30), new Vector3(6, 3, 32), (int)C_dllDefine.resLayer.__default));	//a wall ahead, a little to the right

		C_carEngine.EngineAttr player = new C_carEngine.EngineAttr();
		C_carEngine.CarAttr attr = player.attr;
		attr.mass = 1200;
		attr.maxSpeed = 180;		//km/h
		attr.handle = 1;
		attr.accTime = 10;
		attr.nitroAccTime = 3;
		attr.nitroSpeedGear1 = 20;
		attr.nitroSpeedGear2 = 40;
		attr.nitroSpeedGear3 = 60;
		attr.nitroReleaseTime = 5;
		attr.nitroCapaMax = 100;
		attr.airReistcanseRatio = 0.4f;
		attr.slidingFrictionFactor = 0.8f;
		attr.unityFrictionFactor = 0.015f;
		attr.carTyreGripFactor = 1;
		attr.handBrakeFactor = 1.5f;

		C_carEngine.EngineAttr ai = new C_carEngine.EngineAttr();
		C_carEngine.CarStatus status = ai.status;
		status.forward = new Vector3(0, 0, 1);
		status.upward = new Vector3(0, 1, 0);
		status.rightward = new Vector3(1, 0, 0);
		status.curPositon = Vector3.zero;	//on the road's top
		ai.game.carID = 1;

		C_aiEngine aiEngine = new C_aiEngine();
		C_carEngine carEngine = new C_carEngine();
		Time.deltaTime = 0.02f;
		// 151 frames, so t runs from 0 to 3.00 s.
		for(int frame = 0; frame <= 150; frame++) {
			Time.time = frame*Time.deltaTime;
			aiEngine.updateEngineAttr(player, ai, 5);
			float steer = carEngine.engineSteer(ai);
			Vector3 force = carEngine.engineForce(ai);

			// Forward and rightward turn by the same degrees about upward, so they stay square to
			// each other.
			Quaternion turn = Quaternion.AngleAxis(steer, status.upward);
			status.forward = turn*status.forward;
			status.rightward = turn*status.rightward;
			// Velocity changes by force/mass times dt, and the position then moves with the new
			// velocity.
			status.curSpeed = status.curSpeed + force*(Time.deltaTime/ai.attr.mass);
			status.curPositon = status.curPositon + status.curSpeed*Time.deltaTime;

			// Prints at t = 0, 0.2, … 3.0 s, which is 16 lines.
			if(frame%10 == 0) {
				Vector3 p = status.curPositon;
				Console.WriteLine(FormattableString.Invariant(
					$"t {Time.time:F2}s  pos ({p.x:F2}, {p.y:F2}, {p.z:F2})  speed {status.curSpeed.magnitude:F2} m/s  steer {steer:F2}  left {status.isLeft}  right {status.isRight}  fly {status.isFly}"));
			}
		}
	}
}
