using UnityEngine;
using Xunit;

public class CarEngineTests : Frame
{
	private const float g = 9.81f;
	private readonly C_carEngine carEngine = new C_carEngine();
	private readonly C_carEngine.EngineAttr engine;

	// Built after Frame() has set the clock, which the car's start times read.
	public CarEngineTests()
	{
		engine = car();
	}

	[Fact]
	public void engineSteer_left_held_a_tenth_of_a_second_gives_minus_half_the_limit()
	{
		engine.status.isLeft = true;
		engine.status.leftStartTime = Time.time - 0.1f;
		engine.status.curSpeed = new Vector3(0, 0, 1);
		// Held 0.1 s is half of the 0.2 s ramp: -0.5 * 45 * 0.02 = -0.45.
		Assert.Equal(-0.5f*45*Time.deltaTime, carEngine.engineSteer(engine), 0.001f);
	}

	// Held times in seconds; tilt > 0 switches to gravity mode. Full limit is 45 * 0.02 = 0.9.
	[Theory]
	[InlineData(true, false, 0.3f, 0, false, 0, 1, -0.9f)]		//full at 0.2 s
	[InlineData(true, true, 0.3f, 0.05f, false, 0, 1, -0.225f)]	//both keys: right's time, left's sign
	[InlineData(false, true, 0, 0.1f, true, 0, 1, 0.9f)]		//drift doubles
	[InlineData(true, false, 0, 0, false, 0.1f, 1, -0.45f)]		//gravity mode: the tilt is the held time
	[InlineData(false, true, 0, 0, false, 0.2f, 1, 0.9f)]
	[InlineData(false, true, 0, 0.3f, false, 0, 40, 0.449656f)]	//at 40 m/s: 2*g*0.8*180/(PI*40) per second
	public void engineSteer_rules(bool isLeft, bool isRight, float leftHeld, float rightHeld, bool isDrift, float tilt, float speed, float expected)
	{
		C_carEngine.CarStatus status = engine.status;
		status.isLeft = isLeft;
		status.isRight = isRight;
		// Both start times are set whether or not the key is held.
		status.leftStartTime = Time.time - leftHeld;
		status.rightStartTime = Time.time - rightHeld;
		status.isDrift = isDrift;
		if(tilt > 0) {
			status.curControlMod = C_carEngine.CarStatus.ControlMode.gravity_auto_acc;
			// The status gets the tilt negated; the data gives it positive.
			status.gAccInputTilt = -tilt;
		}
		status.curSpeed = new Vector3(0, 0, speed);
		// For the last row, 2 * 9.81 * 0.8 * 180 / (PI * 40) = 22.48 degrees a second, which is
		// 0.4497 over a 0.02 s frame.
		Assert.Equal(expected, carEngine.engineSteer(engine), 0.001f);
	}

	[Fact]
	public void engineForce_at_rest_gives_mass_times_acceleration_along_forward()
	{
		Vector3 force = carEngine.engineForce(engine);
		// 5 m/s² is 180 km/h (50 m/s) reached over the 10 s acceleration time.
		Assert.Equal(1200*5, force.z, 0.01f);
		// No tolerance here: at rest nothing acts sideways or upward.
		Assert.Equal(0, force.x);
		Assert.Equal(0, force.y);
	}

	// Thrust's 1 m/s correction and speed cap: the sum is drag + friction + thrust.
	[Theory]
	[InlineData(0, 2, (1200*5 + 1200*g*0.015f*1.1f)*1.1f - 1200*g*0.015f*1.1f)]				//behind the ideal gain: friction and thrust +10%
	[InlineData(20, 2, -160 + (1200*5 + 160 + 1200*g*0.015f*0.8f)*0.9f - 1200*g*0.015f*0.8f)]	//ahead of it: friction -20%, thrust -10%
	[InlineData(50, 0, 0)]												//at the cap thrust holds speed
	[InlineData(100, 0, -(4000 + 1200*g*0.015f*0.8f)/2)]				//at twice the cap thrust is halved
	public void engineForce_thrust_correction_and_cap(float speed, float sinceAccStart, float expected)
	{
		engine.status.curSpeed = new Vector3(0, 0, speed);
		// After 2 s at 5 m/s² the ideal gain is 10 m/s, so 0 m/s is behind it and 20 m/s ahead.
		engine.status.accStartTime = Time.time - sinceAccStart;
		Assert.Equal(expected, carEngine.engineForce(engine).z, 0.01f);
	}

	// Nitro's cap is 180 + 40 km/h in gear 2, so at 55 m/s its thrust is still whole.
	[Fact]
	public void engineForce_nitro_adds_its_gear_thrust_below_its_cap()
	{
		engine.status.isNitroACC = true;
		engine.status.nitroGear = C_carEngine.CarStatus.NitroGear.gear2;
		engine.status.curSpeed = new Vector3(0, 0, 55);
		engine.status.accStartSpeed = engine.status.curSpeed;
		// Nitro adds 40 km/h (11.11 m/s) over the 3 s nitro time: 1200 * 11.11 / 3 = 4444 N.
		Assert.Equal(1200*5 + 1200*(40/3.6f)/3, carEngine.engineForce(engine).z, 0.01f);
	}

	[Fact]
	public void engineForce_cornering_pushes_toward_the_turn()
	{
		engine.status.isLeft = true;
		engine.status.curTurnAngle = 1;
		engine.status.curSpeed = new Vector3(0, 0, 5);
		float grip = 1200*g*0.8f;
		// At 5 m/s the grip of 9418 N allows about 1.8 degrees of turn a frame, so the expected
		// force is about -5236 N along x.
		float turnper = grip*360*Time.deltaTime/(2*Mathf.PI*1200*5);
		Assert.Equal(-grip/turnper, carEngine.engineForce(engine).x, 0.01f);
	}

	// Reversing at 5 m/s: drag is 25 * 0.4 = 10 along forward; with speed and start speed equal
	// friction is m*g*0.015 uncorrected. Brakes work only for z velocity in (-12.857142, 0).
	[Theory]
	[InlineData(true, false, -5, -1200*5)]
	[InlineData(false, true, -5, -1200*5)]
	[InlineData(true, true, -13, 169*0.4f + 1200*g*0.015f)]
	[InlineData(true, true, 5, -10 - 1200*g*0.015f)]
	public void engineForce_brakes_work_in_their_band(bool isBrake, bool isHandBrake, float speed, float expected)
	{
		engine.status.isBrake = isBrake;
		engine.status.isHandBrake = isHandBrake;
		engine.status.curSpeed = new Vector3(0, 0, speed);
		engine.status.accStartSpeed = engine.status.curSpeed;
		Assert.Equal(expected, carEngine.engineForce(engine).z, 0.01f);
	}

	// While flying only drag is left: no thrust, cornering or brakes.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void engineForce_flying_leaves_only_drag(bool isBrake)
	{
		C_carEngine.CarStatus status = engine.status;
		status.isFly = true;
		status.isLeft = true;
		status.curTurnAngle = 1;
		status.isBrake = isBrake;
		// The handbrake follows the brake, so the two rows cover no brakes and both brakes.
		status.isHandBrake = isBrake;
		status.curSpeed = new Vector3(0, 0, -5);
		status.accStartSpeed = status.curSpeed;
		Vector3 force = carEngine.engineForce(engine);
		Assert.Equal(0, force.x);
		// 25 * 0.4 = 10 of drag, pushing forward against the reversing car.
		Assert.Equal(10, force.z, 0.01f);
	}
}
