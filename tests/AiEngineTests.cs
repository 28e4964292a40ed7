using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AiEngineTests : Frame
{
	private readonly C_aiEngine aiEngine = new C_aiEngine();
	private readonly C_carEngine.EngineAttr player;
	private readonly C_carEngine.EngineAttr ai;

	// Built after Frame() has set the clock, which the cars' start times read. The road's top is
	// at the cars' height.
	public AiEngineTests()
	{
		player = car();
		ai = car();
		Physics.boxes.Add((new Vector3(-50, -1, -50), new Vector3(50, 0, 50), (int)C_dllDefine.resLayer.__roadlayer));
	}

	// A box 10 to 12 ahead, 1 high, between minX and maxX; the +15 degree ray crosses x = 2.68 there.
	private static void wall(float minX, float maxX, int layer = 0)
	{
		Physics.boxes.Add((new Vector3(minX, 0, 10), new Vector3(maxX, 1, 12), layer));
	}

	[Fact]
	public void updateCarEngineAttr_scales_by_factor_and_copies_the_rest()
	{
		C_carEngine.CarAttr attr = new C_carEngine.CarAttr();
		aiEngine.updateCarEngineAttr(player.attr, attr, 5);
		Assert.Equal(180*1.3f, attr.maxSpeed, 0.001f);
		Assert.Equal(1.15f, attr.handle, 0.001f);
		Assert.Equal(10*0.55f, attr.accTime, 0.001f);
		Assert.Equal(3*1.3f, attr.nitroAccTime, 0.001f);
		attr.maxSpeed = player.attr.maxSpeed;
		attr.handle = player.attr.handle;
		attr.accTime = player.attr.accTime;
		attr.nitroAccTime = player.attr.nitroAccTime;
		Assert.Equivalent(player.attr, attr, true);
	}

	// A hit on the +15 degree ray turns left, on the -15 degree ray right, on both left; the
	// car's own head and body collider layers are not seen.
	[Theory]
	[InlineData(2, 4, 0, true, false)]
	[InlineData(-4, -2, 0, false, true)]
	[InlineData(-4, 4, 0, true, false)]
	[InlineData(2, 4, (int)C_dllDefine.resLayer.__carHeadCollider, false, false)]
	[InlineData(2, 4, (int)C_dllDefine.resLayer.__carBodyCollider, false, false)]
	public void updateAiEngineStatus_turns_away_from_what_its_rays_hit(float minX, float maxX, int layer, bool isLeft, bool isRight)
	{
		wall(minX, maxX, layer);
		aiEngine.updateAiEngineStatus(ai);
		Assert.Equal(isLeft, aiEngine.aiInput.isLeft);
		Assert.Equal(isRight, aiEngine.aiInput.isRight);
	}

	// The ray down starts 0.2 above the car and is 5 long: ground closer than 0.5 is grounded,
	// farther or out of its reach is flying.
	[Theory]
	[InlineData(0, false)]
	[InlineData(0.4f, true)]
	[InlineData(10, true)]
	public void updateAiEngineStatus_flies_with_no_ground_close_below(float height, bool isFly)
	{
		ai.status.curPositon = new Vector3(0, height, 0);
		aiEngine.updateAiEngineStatus(ai);
		Assert.Equal(isFly, aiEngine.aiInput.isFly);
	}

	[Theory]
	[InlineData(false, false, 10, true)]
	[InlineData(true, false, 10, false)]
	[InlineData(false, true, 10, false)]
	[InlineData(false, false, 51, false)]	//over 180 km/h = 50 m/s
	public void isAcc_throttles_unless_braking_flying_or_over_the_cap(bool isBrake, bool isFly, float speed, bool expected)
	{
		ai.status.curSpeed = new Vector3(0, 0, speed);
		Assert.Equal(expected, aiEngine.isAcc(ai, isBrake, false, isFly));
	}

	[Theory]
	[InlineData(7, true)]
	[InlineData(6, false)]
	public void updateEngineAttr_writes_the_ai_input_into_its_status(float nitroLeft, bool isNitroACC)
	{
		wall(2, 4);
		C_carEngine.CarStatus status = ai.status;
		status.curNitroLeft = nitroLeft;
		status.nitroGear = C_carEngine.CarStatus.NitroGear.gear2;
		aiEngine.updateEngineAttr(player, ai, 5);
		Assert.Equal(180*1.3f, ai.attr.maxSpeed, 0.001f);
		Assert.True(status.isLeft);
		Assert.False(status.isRight);
		Assert.Equal(isNitroACC, status.isNitroACC);
		Assert.True(status.isAcc);
		Assert.Equal(C_carEngine.CarStatus.NitroGear.gear0, status.nitroGear);
	}

	// Start times are refreshed each frame while the action is off and kept while it is held, so
	// the steering ramps from the frame the wall came into sight.
	[Fact]
	public void updateEngineAttr_start_times_count_from_when_an_action_began()
	{
		C_carEngine.CarStatus status = ai.status;
		status.accStartTime = 0;
		status.leftStartTime = 0;
		aiEngine.updateEngineAttr(player, ai, 5);
		wall(2, 4);
		Time.time = 10.1f;
		aiEngine.updateEngineAttr(player, ai, 5);
		Assert.Equal(10, status.accStartTime);
		Assert.Equal(10, status.leftStartTime);
		Assert.Equal(10.1f, status.rightStartTime);
		Assert.Equal(10.1f, status.brakeStartTime);
		Assert.Equal(-0.5f*45*Time.deltaTime, new C_carEngine().engineSteer(ai), 0.001f);
	}

	[Theory]
	[InlineData(true, 11, 9)]	//car 11 draws three more
	[InlineData(true, 1, 6)]
	[InlineData(false, 11, 0)]
	public void debug_switch_draws_the_rays(bool debug, int carID, int lines)
	{
		C_dllDefine.__Debug__ = debug;
		ai.game.carID = carID;
		wall(2, 4);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			aiEngine.updateAiEngineStatus(ai);
		} finally {
			Console.SetOut(console);
		}
		string[] drawn = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(lines, drawn.Length);
		Assert.Equal(debug ? 1 : 0, Array.FindAll(drawn, line => line.EndsWith("red")).Length);
	}
}
