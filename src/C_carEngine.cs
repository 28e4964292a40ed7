/*
 * Computes a car's per-frame steering angle and the net force vector on its body from an
 * EngineAttr, which bundles live status, tuning attributes and game data. engineSteer and
 * engineForce each store the passed EngineAttr in the shared engine field first, and every private
 * helper reads that field. CarAttr speeds are treated as km/h and divided by 3.6 before comparison
 * with curSpeed. CarStatus start times measure how long an action has lasted, and several forces
 * drop to zero while the car is flying.
 */
using System;
using UnityEngine;

public class C_carEngine
{		
	private C_carEngine.EngineAttr engine = new C_carEngine.EngineAttr();
	//引擎的基本属性
	public class EngineAttr 
	{
		public C_carEngine.CarStatus status = new CarStatus();
		public C_carEngine.CarAttr attr = new CarAttr();
		public C_carEngine.GameAttr game = new GameAttr ();
	}

	//车状态属性
	public class CarStatus
	{		
		//the behavior of auto engine
		public enum ControlMode 
		{
			/// <summary>
			/// Of these modes, only gravity_auto_acc changes code paths here: engineSteer takes its
			/// steering ramp from the tilt input instead of hold time.
			/// </summary>
			touch_auto_acc = 0,					//normal mode ,auto acc and touch direct
			button_auto_acc = 1,				//auto acc and button to direct
			gravity_auto_acc = 2,				//auto acc and use gravity to direct
		}
		public enum NitroGear
		{
			/// <summary>
			/// gear0 carries no nitro bonus. getNitroSpeed returns 0 for it, and nitroAccForce
			/// applies no acceleration.
			/// </summary>
			gear0 = 0,
			gear1 = 1,
			gear2 = 2,
			gear3 = 3,
		}
		public enum SpeedGear
		{
			gear0 = 0,
			gear1 = 1,
			gear2 = 2,
			gear3 = 3,
			gear4 = 4,
			gear5 = 5,
			gearReverse = 6,
		}

		public bool isRight;			//右键事件
		public bool isLeft;				//左键事件
		public ControlMode curControlMod;
		/// <summary>
		/// In gravity mode, engineSteer uses its absolute value in place of hold time, so a tilt of
		/// 0.1 gives half the ramp (0.1/0.2).
		/// </summary>
		public float gAccInputTilt; 	//重力加速度输入 
		public bool isLeftDrift;		//左drift
		public float leftdriftStartTime;	//左键drift开始时间
		public float rightdriftStartTime;	//右键drift开始时间
		public bool isRightDrift;		//右drift
		public bool isDrift;			//漂移事件
		public float driftStartTime;	//漂移开始时间
		public bool isBrake;			//刹车事件
		public bool isHandBrake;		//手刹事件
		public bool isCrash;			//碰撞事件
		public bool isFly;				//飞行事件
		public bool isRub;				//被蹭事件
		public bool isAcc;				//加速事件
		public bool isRoll;				//翻车事件
		public float accStartTime;		//加速开始时间
		public float rightStartTime;	//右键开始时间
		public float leftStartTime;		//左键开始时间
		public float brakeStartTime;	//刹车开始时间
		public float nitroStartTime;	//氮气开始时间
		public float flyStartTime;		//飞行开始时间
		public float rubStartTime;		//被蹭开始时间
		public float rollStartTime;		//翻车开始时间
		public float crashStartTime;	//碰撞开始时间
		public Vector3 accStartSpeed;		//开始加速时的速度

		public bool isNitroACC;				//氮气加速事件
		public bool isDriftExtroNitro;		//漂移额外奖励氮气
		public float driftExtroNitroTime;	//记录当前获得氮气的时间
		public float curNitroLeft;		//当前剩余氮气量
		public NitroGear nitroGear;		//当前氮气档位
		public float curTurnAngle;		//当前转动的度数，
		public Vector3 forward;				//前向量
		public Vector3 upward;				//上向量
		public Vector3 rightward;			//右向量
		public Vector3 curSpeed;			//当前速度
		public Vector3 curPositon;			//当前的位置
		public SpeedGear speedGear;		//当前速度档位
	}

	//引擎属性
	public class CarAttr
	{
		public float mass;              //质量　
		public float maxSpeed;          //最大速度
		public float handle;            //转向
		public float accTime;           //加速时间
		public float nitroAccTime;      //氮气加速时间
		public float nitroSpeedGear1;   //氮气档位
		public float nitroSpeedGear2;   //氮气档位
		public float nitroSpeedGear3;   //氮气档位
		public float nitroReleaseTime;  //氮气释放完的时间
		public float nitroCapaMax;      //氮气最大容量
		public float airReistcanseRatio;        //空气阻力系数
		public float slidingFrictionFactor;     //滑动阻力因子
		public float unityFrictionFactor;       //动摩擦系数
		public float carTyreGripFactor;         //轮胎抓地系数
		public float handBrakeFactor;           //手刹阻力系数
	}

	//游戏参数
	public class GameAttr
	{
		public int carID;				//获取车辆ID
	}

	//引擎控制
	public float engineSteer(C_carEngine.EngineAttr attr)
	{
		engine = attr;

		float mass = engine.attr.mass;
		float speed = engine.status.curSpeed.magnitude;
		float slidingFrictionFactor = engine.attr.slidingFrictionFactor;
		float carTyreGripFactor = engine.attr.carTyreGripFactor;
		Vector3 rightward = engine.status.rightward;
		// This is the lateral friction limit, doubled for steering: 2·mass·g·slidingFriction·grip
		// when rightward is a unit vector. Negating gravity.y makes it positive when gravity
		// points down.
		Vector3 centripetalForce = rightward*mass*(-Physics.gravity.y)*slidingFrictionFactor*carTyreGripFactor*2;		//向心力
		float forceMag = centripetalForce.magnitude;

		float maxAngle = 45;
		if(forceMag <= 1f)
		{
			forceMag = 1;
		}

		// This gives the turn limit in degrees per second, F·180/(π·m·v), capped at 45. For mass
		// 1000, sliding 0.5 and grip 1, F is 9810, so at 20 m/s the limit is about 28.1. At zero
		// speed the division gives infinity, so the cap of 45 applies.
		float maxAngle_cur = forceMag*180f/(Mathf.PI*mass*speed);
		maxAngle_cur = (maxAngle_cur>maxAngle)?maxAngle:maxAngle_cur;

		bool isRight = engine.status.isRight;
		bool isLeft = engine.status.isLeft;

		float t = 0.0f;
		float leftTouchTime = Time.time - engine.status.leftStartTime;             //记录已经按下左转时间
		float rightTouchTime = Time.time - engine.status.rightStartTime;           //记录已经按下右转时间
		if(engine.status.curControlMod == C_carEngine.CarStatus.ControlMode.gravity_auto_acc )
		{
			leftTouchTime = Mathf.Abs(engine.status.gAccInputTilt);
			rightTouchTime = Mathf.Abs(engine.status.gAccInputTilt);
		}

		// t ramps linearly from 0 to 1 over the first 0.2 s of a held turn, so 0.05 s gives 0.25.
		// If both flags are set, the right branch runs last and decides t.
		if(isLeft)
		{
			t = (leftTouchTime/0.2f) >= 1?1:(leftTouchTime/0.2f);
		}
		if(isRight)
		{
			t = (rightTouchTime/0.2f) >= 1?1:(rightTouchTime/0.2f);
		}
		// Multiplying by deltaTime makes this a per-frame angle. Left turns come out negative, and
		// drifting doubles the magnitude.
		float result = Mathf.Lerp(0.0f,maxAngle_cur*Time.deltaTime,t);

		if(isLeft) {	result = -result; }

		if(engine.status.isDrift)
		{
			result = 2*result;
		}
		return result;
	}

	//引擎力计算
	public Vector3 engineForce(C_carEngine.EngineAttr attr)
	{
		Vector3 result = Vector3.zero;

		Vector3 downForce = Vector3.zero;                   //向下压力
		Vector3 upForce = Vector3.zero;                     //向上压力
		Vector3 airryForce = Vector3.zero;                  //空气阻力
		Vector3 unityForce = Vector3.zero;                  //动摩擦
		Vector3 slidingForce = Vector3.zero;                //滑动摩擦
		Vector3 motorPower = Vector3.zero;                  //发动机力
		Vector3 nitroAccforce = Vector3.zero;               //氮气加速力
		Vector3 centripetal = Vector3.zero;                 //向心力
		Vector3 brakeForce = Vector3.zero;                  //刹车力
		Vector3 handBrackForce = Vector3.zero;              //手刹力

		// This must be assigned before the helper calls below, since they all read the engine
		// field.
		engine = attr;

		downForce = downwardForce();
		upForce = upwardForce();
		airryForce = airResistanceForce();
		unityForce = unityResistanceForce();
		slidingForce = slidingResistanceForce();

		motorPower = motorForce();
		nitroAccforce = nitroAccForce();
		centripetal = centripetalForce();

		brakeForce = brackForce();
		handBrackForce = handBrakeForce();

		result = downForce + upForce + airryForce + unityForce + motorPower + nitroAccforce + centripetal + brakeForce + handBrackForce;
		return result;
	}
	//向下压力
	private Vector3 downwardForce()
	{
		Vector3 result = Vector3.zero;
		return result;
	}

	private Vector3 upwardForce()
	{
		Vector3 result = Vector3.zero;
		return result;
	}

	//空气阻力
	private Vector3 airResistanceForce()
	{
		Vector3 result = Vector3.zero;
		Vector3 curForward = engine.status.forward;
		float curSpeed = engine.status.curSpeed.magnitude;
		float airReistcanseRatio = engine.attr.airReistcanseRatio;

		// Direction uses the world z of curSpeed, not speed along forward. Above -0.1 the drag
		// opposes forward; otherwise it pushes along forward. Magnitude is v²·ratio, so 30 m/s
		// with ratio 0.4 gives 360.
		if(engine.status.curSpeed.z > -0.1f) {
			result = -curForward * curSpeed * curSpeed * airReistcanseRatio;
		} else {
			result = curForward * curSpeed * curSpeed * airReistcanseRatio;
		}
		return result;
	}

	//动摩擦
	private Vector3 unityResistanceForce()
	{
		Vector3 result = Vector3.zero;
		Vector3 curForward = engine.status.forward;
		float unityFrictionFactor = engine.attr.unityFrictionFactor;

		if(engine.status.curSpeed.z > -0.1f) {
			// The base magnitude is mass·g·unityFrictionFactor, oriented by the same z test as air
			// drag.
			result = -curForward * engine.attr.mass *(-Physics.gravity.y)*unityFrictionFactor;
		} else {
			result = curForward * engine.attr.mass *(-Physics.gravity.y)*unityFrictionFactor;
		}
		// acc is the constant acceleration that reaches maxSpeed in accTime, so 180 km/h over 10 s
		// gives 50/10 = 5 m/s².
		float accTime = engine.attr.accTime;
		float acc = engine.attr.maxSpeed/3.6f/accTime;
		Vector3 curSpeed_v3 = engine.status.curSpeed;
		float startTime = engine.status.accStartTime;
		Vector3 startSpeed = engine.status.accStartSpeed;
		float tolerance = 1.0f;
		float curTime = Time.time - startTime;		
		float speedGain =curSpeed_v3.magnitude- startSpeed.magnitude;
		// Friction grows 10% when the speed gained since accStartTime lags acc·elapsed by at least
		// 1 m/s, and drops to 80% when ahead. After 2 s the expected gain is 10, so a gain of 8
		// gives ×1.1 while 9.5 leaves it unchanged.
		if(Math.Abs(speedGain - curTime*acc) >= tolerance)
		{			
			if(speedGain < curTime*acc) {
				result *= 1.1f;
			} else{
				result *= 0.8f; 
			}
		} 
		bool isFly = engine.status.isFly;
		if(isFly) {
			result = Vector3.zero;
		}
		return result;
	}

	//滑动摩擦力
	private Vector3 slidingResistanceForce()
	{
		Vector3 result = Vector3.zero;
		bool isFly = engine.status.isFly;
		if(isFly) {
			result = Vector3.zero;
		}
		return result;
	}

	//通过档位选定的车辆速度
	private float getNitroSpeed(C_carEngine.CarStatus.NitroGear gear)
	{
		// Returns the bonus top speed in km/h for gears 1 to 3; any other gear gives 0.
		float result = 0;
		switch(gear) {
			case C_carEngine.CarStatus.NitroGear.gear1:
			result = engine.attr.nitroSpeedGear1;
			break;
			case C_carEngine.CarStatus.NitroGear.gear2:
			result = engine.attr.nitroSpeedGear2;
			break;
			case C_carEngine.CarStatus.NitroGear.gear3:
			result = engine.attr.nitroSpeedGear3;
			break;
		}
		return result;
	}

	//发动机动力计算
	private Vector3 motorForce()
	{
		Vector3 result = Vector3.zero;
		Vector3 curForward = engine.status.forward;
		Vector3 curSpeed = engine.status.curSpeed;
		float mass = engine.attr.mass;
		float accTime = engine.attr.accTime;
		float acc = engine.attr.maxSpeed/3.6f/accTime;
		bool bkFlag = engine.status.isBrake||engine.status.isHandBrake;
		bool ntFlag = engine.status.isNitroACC || engine.status.isDriftExtroNitro;
		Vector3 unityForce = unityResistanceForce();
		Vector3 airryForce = airResistanceForce();

		float accStartTime = engine.status.accStartTime;
		Vector3 accStartSpeed = engine.status.accStartSpeed;
		float tolerance = 1.0f;
		C_carEngine.CarStatus.NitroGear gear = engine.status.nitroGear;
		float nitroSpeed = getNitroSpeed(gear);
		// Either brake flag removes motor force entirely. Otherwise subtracting the opposing air
		// and friction vectors adds them back, so once those resistances act the car keeps a net
		// mass·acc along forward.
		if(!bkFlag) {
			//没有刹车，模拟汽车本应达到的加速度
			result = mass * acc * curForward + -airryForce + -unityForce;

			if(C_dllDefine.__Debug__) {
				switch(engine.game.carID) {
					case 0:
					break;
					case 1:
					break;
					case 2:
					break;
					case 3:
					break;
					case 4:
					break;
					case 5:
					break;
				}
			}

			float passTime = Time.time - accStartTime;		
			float speedGain =curSpeed.magnitude- accStartSpeed.magnitude;
			// This uses the same 1 m/s test as the friction correction, but a car ahead of
			// schedule keeps 90% here rather than 80%.
			if(Math.Abs(speedGain - passTime*acc) >= tolerance)
			{			
				if(speedGain < passTime*acc) {
					result *= 1.1f;
				} else{
					result *=0.9f; 
				}
			} 

			// At the cap, motor force only balances resistance. With nitro the cap is maxSpeed
			// plus the gear bonus, converted to m/s.
			if(ntFlag) {
				if(curSpeed.magnitude >= (engine.attr.maxSpeed + nitroSpeed)/3.6) {
					result = -airryForce + -unityForce;
				}
			} else {
				if(curSpeed.magnitude >= engine.attr.maxSpeed/3.6) {
					result = -airryForce + -unityForce;
					float mag = result.magnitude;
					// Above maxSpeed without nitro, the balancing force is scaled by cap/speed and
					// pointed along forward. A 50 m/s cap at 55 m/s keeps about 91%, so drag
					// gradually slows the car.
					result = Mathf.Lerp(0, mag, engine.attr.maxSpeed/3.6f / (curSpeed.magnitude)) * curForward;
				}
			}
		} else {
			//有刹车或者手刹
			result = Vector3.zero;
		}
		bool isFly = engine.status.isFly;
		if(isFly) {
			result = Vector3.zero;
		}
		return result;
	}

	//氮气加速力
	private Vector3 nitroAccForce()
	{
		Vector3 result = Vector3.zero;
		Vector3 curForward = engine.status.forward;
		Vector3 curSpeed = engine.status.curSpeed;
		float mass = engine.attr.mass;
		float nitroAcc = 0.0f;          //氮气加速度
		bool isNitro = engine.status.isNitroACC || engine.status.isDriftExtroNitro;
		// Nitro acceleration reaches the gear bonus in nitroAccTime, so 36 km/h over 2 s gives
		// 10/2 = 5 m/s². The force is removed once speed reaches maxSpeed plus that bonus.
		if(isNitro) {
			C_carEngine.CarStatus.NitroGear gear = engine.status.nitroGear;
			switch(gear) {
				case C_carEngine.CarStatus.NitroGear.gear1:
				nitroAcc = (engine.attr.nitroSpeedGear1/3.6f)/engine.attr.nitroAccTime;
				break;
				case C_carEngine.CarStatus.NitroGear.gear2:
				nitroAcc = (engine.attr.nitroSpeedGear2/3.6f)/engine.attr.nitroAccTime;
				break;
				case C_carEngine.CarStatus.NitroGear.gear3:
				nitroAcc = (engine.attr.nitroSpeedGear3/3.6f)/engine.attr.nitroAccTime;
				break;
			}
			result = mass*nitroAcc*curForward;

			//满足一定速度后继续增加氮气会达到最大值
			if(curSpeed.magnitude >= (engine.attr.maxSpeed + getNitroSpeed(gear))/3.6) {
				result = Vector3.zero;
			}
		}
		return result;
	}

	//获取转弯时的向心力
	private Vector3 getCurCentripetalForce()
	{
		float mass = engine.attr.mass;
		float slidingFrictionFactor = engine.attr.slidingFrictionFactor;
		float carTyreGripFactor = engine.attr.carTyreGripFactor;
		Vector3 rightward = engine.status.rightward;
		Vector3 centripetal = Vector3.zero;
		float curTurn = Mathf.Abs(engine.status.curTurnAngle);
		Vector3 result = Vector3.zero;
		Vector3 speed = engine.status.curSpeed;
		// Lateral friction points toward the turn: -rightward for left and rightward for right. If
		// both flags are set, right wins.
		if(engine.status.isLeft)
		{		
			centripetal = -rightward*mass*(-Physics.gravity.y)*slidingFrictionFactor*carTyreGripFactor;
		}
		if(engine.status.isRight)
		{
			centripetal = rightward*mass*(-Physics.gravity.y)*slidingFrictionFactor*carTyreGripFactor;
		}
		float forceMag = Mathf.Sqrt(Vector3.Dot(centripetal, centripetal));        //求出向心力
		// This is the largest turn the force allows this frame, F/(m·v) rad/s converted to degrees
		// over deltaTime. F 4905, mass 1000, 20 m/s and deltaTime 0.02 give about 0.28°. A
		// curTurnAngle of 0.14 then gets half the force, and anything above 0.28 gets the full
		// force.
		float turnper = (forceMag*360f*Time.deltaTime)/(2*Mathf.PI*mass*(speed.magnitude));     //向心力计算出的转弯最大度数
		if(curTurn <= turnper) {
			result = (curTurn/turnper)*centripetal;
		} else {
			result = centripetal;
		}
		return result;
	}
	//向心力计算
	private Vector3 centripetalForce()
	{
		Vector3 result = Vector3.zero;

		bool isRight = engine.status.isRight;
		bool isLeft = engine.status.isLeft;
		if(isRight || isLeft) {
			result = getCurCentripetalForce();
		}
		bool isFly = engine.status.isFly;
		if(isFly) {
			result = Vector3.zero;
		}
		return result;
	}

	//手刹阻力计算
	private Vector3 handBrakeForce()
	{
		Vector3 result = Vector3.zero;
		Vector3 curForward = engine.status.forward;
		Vector3 curSpeed = engine.status.curSpeed;
		float mass = engine.attr.mass;
		bool isHandBrake = engine.status.isHandBrake;
		float slidingFrictionFactor = engine.attr.slidingFrictionFactor;
		float handBrakeFactor = engine.attr.handBrakeFactor;
		float accTime = engine.attr.accTime;
		float acc = engine.attr.maxSpeed/3.6f/accTime;
		Vector3 unityForce = unityResistanceForce();
		Vector3 airryForce = airResistanceForce();
		if(isHandBrake)
		{	
			result = -curForward * (mass*(-Physics.gravity.y)) * slidingFrictionFactor * handBrakeFactor;
			// The handbrake acts only when curSpeed.z is strictly between -12.857142 and 0. There
			// it equals mass·acc plus both resistance magnitudes against forward; otherwise it is
			// zero.
			if(curSpeed.z > -12.857142f&& curSpeed.z<0)
			{
				result = (mass * acc + unityForce.magnitude + airryForce.magnitude)*-curForward	;
			}
			else
			{	
				result=Vector3.zero;
			}

		}
		else
			result=Vector3.zero;
		bool isFly = engine.status.isFly;
		if(isFly) {
			result = Vector3.zero;
		}
		return result;
	}

	//计算刹车阻力
	private Vector3 brackForce()
	{
		Vector3 result = Vector3.zero;
		Vector3 curForward = engine.status.forward;
		Vector3 curSpeed = engine.status.curSpeed;
		float mass = engine.attr.mass;
		bool isBrake = engine.status.isBrake;
		float slidingFrictionFactor = engine.attr.slidingFrictionFactor;
		float carTyreGripFactor = engine.attr.carTyreGripFactor;
		float accTime = engine.attr.accTime;
		float acc = engine.attr.maxSpeed/3.6f/accTime;
		Vector3 unityForce = unityResistanceForce();
		Vector3 airryForce = airResistanceForce();
		if(isBrake) {
			result = -curForward * (mass*(-Physics.gravity.y)) * slidingFrictionFactor * carTyreGripFactor;
			// Braking follows the same rule as the handbrake. It applies only for curSpeed.z
			// strictly between -12.857142 and 0, with magnitude mass·acc plus both resistance
			// magnitudes along -forward.
			if(curSpeed.z > -12.857142f && curSpeed.z < 0)
			{
				result = (mass * acc + unityForce.magnitude + airryForce.magnitude)*-curForward;
			}
			else
			{	
				result=Vector3.zero;
			}
		}
		else
		{
			result=Vector3.zero;			
		}
		bool isFly = engine.status.isFly;
		if(isFly) {
			result = Vector3.zero;
		}
		return result;
	}
}
