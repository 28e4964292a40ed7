/*
 * Produces per-frame driving input for an AI car and applies it to that car's engine state.
 * updateEngineAttr is the entry point and runs three steps in order. First it derives the AI car's
 * attributes from a main car, scaled by a factor. Next it casts physics rays from the AI car to
 * fill a fresh AiInput. Last it copies that input into the car's CarStatus and updates the timing
 * and throttle fields. All writes land in the coActor objects passed in, because CarAttr and
 * CarStatus are classes.
 */
using UnityEngine;

public class C_aiEngine {
	/// <summary>
	/// The same object as the caller's coActor, not a copy.
	/// </summary>
	public C_carEngine.EngineAttr aiEngine;
	public AiInput aiInput;//ai 操作输入
	/// <summary>
	/// These are base lengths. getAiEyeRange multiplies each one by the difficulty level's integer
	/// value.
	/// </summary>
	public const float fwdRayLength = 20.0f;     //前向射线长度
	public const float rwdRayLength = 5.0f;     //右向射线长度
	public const float uwdRayLength = 5.0f;     //上向射线长度


	/// <summary>
	/// updateCarEngineStatus copies these flags one-to-one into CarStatus, except isAcc, which it
	/// recomputes through the isAcc method instead.
	/// </summary>
	public class AiInput {
		public bool isRight;			
		public bool isLeft;			
		public bool isBrake;			
		public bool isDrift;			
		public bool isCrash;			
		public bool isFly;			
		public bool isAcc;			
		public bool isRoll;
		public float turnAngle;
	}

	public class AiEyesRange {
		public float forward;
		public float backward;
		public float rightward;
		public float leftward;
		public float upward;
		public float downward;
	}

	/// <summary>
	/// Nitro counts as on only while more than 6 units remain, so exactly 6.0 already reads as off.
	/// </summary>
	private bool isNitroAcc(float nitroLeft) {
		return nitroLeft > 6.0f;
	}

	//逻辑功能
	public void updateAiEngineStatus(C_carEngine.EngineAttr engine) {
		// A new instance each call, so every flag is false and turnAngle is zero unless set below.
		aiInput = new AiInput();
		C_carEngine.CarStatus carStatus = engine.status;
		Vector3 fwd = carStatus.forward;
		Vector3 up = carStatus.upward;
		Vector3 startPos = carStatus.curPositon;
		// Lifts the ray origin 0.2 units so the downward ray measures the gap from slightly above
		// the car's reference point.
		startPos.y += 0.2f;
		// With easy (value 1), range.forward is 20 and range.rightward is 5.
		C_dllDefine.difficultyLevel lvl = C_dllDefine.difficultyLevel.easy;
		AiEyesRange range = getAiEyeRange(lvl);

		#region temporary variables
		float leftDist = 10000f;
		float rightDist = 10000f;
		// Masks out only layers 17 and 18 (car head and body colliders) as ~((1<<17)|(1<<18)), so
		// rays ignore car colliders and hit everything else.
		int layerMask = ~((1 << (int)C_dllDefine.resLayer.__carHeadCollider) | (1 << (int)C_dllDefine.resLayer.__carBodyCollider));     // 游戏自定义的layer

		//射线定义， ok stand for object was detected
		bool midRayOk = false;
		bool leftRayOk = false;
		bool rightRayOk = false;
		bool uwdRayOk = false;
		bool dwdRayOk = false;
		bool bwdRayOk = false;

		float leftAngle = 0;        //向左转动角度
		float rightAngle = 0;       //向右转动角度，
		float upAngle = 0;          //向上转动角度，
		float downAngle = 0;        //向下转动角度，

		float rightDistanceAdj = 0;         //向右偏移，1m 为单位
		float leftDistanceAdj = 0;          //向左偏移，1m 为单位

		float fwdRayLen = range.forward;	//前方射线长度
		float rigRayLen = range.rightward;	//右方射线长度
		#endregion

		#region for debug
		if (C_dllDefine.__Debug__) {
			#region for draw usefull debug info
			if (engine.game.carID == 11) {		
				Debug.DrawRay( startPos, Quaternion.AngleAxis(0,up)* fwd * fwdRayLen,Color.green);
				Debug.DrawRay( startPos, Quaternion.AngleAxis(15,up)*fwd*fwdRayLen,Color.green);
				Debug.DrawRay( startPos, Quaternion.AngleAxis(-15,up)* fwd * fwdRayLen,Color.green);
			}		
			#endregion

			#region draw intersted points useless now
			switch (engine.game.carID) {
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
			#endregion
		}
		#endregion

		bool layer_left = false;
		bool layer_right_a = false;
		bool layer_right_b = false;

		bool layer_right = false;
		bool layer_left_a = false;
		bool layer_left_b = false;

		bool isFly = false;

		RaycastHit hitInfo;

		int carID = engine.game.carID;

		//all ray cast
		bool midRoadRayCast = Physics.Raycast(startPos,Quaternion.AngleAxis(0 ,up)* fwd,out hitInfo,fwdRayLen,layerMask);
		// In Unity's left-handed frame a positive angle about the up axis turns right. So this
		// +15° ray looks ahead-right and the -15° ray looks ahead-left, each reaching fwdRayLen.
		bool leftRoadRayCast = Physics.Raycast(startPos,Quaternion.AngleAxis(15 ,up)*fwd,out hitInfo,fwdRayLen,layerMask);
		bool rightRoadRayCast = Physics.Raycast(startPos,Quaternion.AngleAxis(-15,up)* fwd,out hitInfo,fwdRayLen,layerMask);

		bool leftRoadRayCast_a = false;
		bool rightRoadRayCast_a = false;

		// The downward ray decides flying: a ground hit closer than 0.5 units means grounded. With
		// no hit, the car counts as flying.
		bool downRoadRayCast = Physics.Raycast(startPos,- up,out hitInfo,rigRayLen,layerMask);
		if(downRoadRayCast && hitInfo.distance < 0.5f) {
			isFly = false;
		} else {
			isFly = true;
		}

		if(C_dllDefine.__Debug__) {
			Debug.DrawRay(startPos,Quaternion.AngleAxis(0,up) * fwd * fwdRayLen , Color.green);
			Debug.DrawRay(startPos,Quaternion.AngleAxis(15,up) * fwd * fwdRayLen , Color.green);
			Debug.DrawRay(startPos,Quaternion.AngleAxis(-15,up) * fwd * fwdRayLen , Color.green);
			Debug.DrawRay(startPos,Quaternion.AngleAxis(90,up) * fwd * rigRayLen * (carID*0.2f), Color.green);
			Debug.DrawRay(startPos,Quaternion.AngleAxis(-90,up) * fwd * rigRayLen * (carID*0.2f), Color.green);
		}

		// A hit on the ahead-right ray leads to isLeft, steering away from the obstacle, and the
		// ahead-left ray mirrors this into isRight.
		if(leftRoadRayCast || leftRoadRayCast_a) {
			layer_left = true;
		}
		if(rightRoadRayCast || rightRoadRayCast_a) {
			layer_right = true;
		}

		#region for debug
		if(C_dllDefine.__Debug__) {
			if(midRoadRayCast) {
				Debug.DrawRay(startPos,Quaternion.AngleAxis(0,up)*fwd*fwdRayLen,Color.red);
			}
			if(leftRoadRayCast) {
				Debug.DrawRay(startPos,Quaternion.AngleAxis(15,up)*fwd*fwdRayLen,Color.red);
			}
			if(rightRoadRayCast) {
				Debug.DrawRay(startPos,Quaternion.AngleAxis(-15,up)*fwd*fwdRayLen, Color.red);
			}
		}
		#endregion

		if(layer_left || layer_right_a || layer_right_b) {
			aiInput.isLeft = true;
		}
		if(layer_right || layer_left_a || layer_left_b) {
			aiInput.isRight = true;
		}
		// When both turns are requested, right wins only if rightDist exceeds leftDist by more
		// than 0.5. Any smaller gap, including a tie, picks left.
		if(aiInput.isRight && aiInput.isLeft ) {
			if((rightDist-leftDist) >0.5f){
				aiInput.isRight = true;
				aiInput.isLeft = false;
			}else {
				aiInput.isRight = false;
				aiInput.isLeft = true;
			}
		}
		if(isFly) {
			aiInput.isFly = true;
		}else {
			aiInput.isFly = false;

		}
		bool layerIsTrue = false;
		// turnAngle becomes the sum of all angle and offset terms only when at least one of the
		// six ray flags is set, and zero otherwise.
		if(leftRayOk || dwdRayOk || midRayOk || uwdRayOk || rightRayOk || bwdRayOk){
			layerIsTrue = true;		
		} else {
			layerIsTrue =false;
		}
		if(layerIsTrue) {
			aiInput.turnAngle = (leftAngle) + (rightAngle)+ (upAngle) + (downAngle) + (rightDistanceAdj) + leftDistanceAdj;
		} else {
			aiInput.turnAngle = 0;
		}
	}

	//根据难度获取ai视野范围
	private C_aiEngine.AiEyesRange getAiEyeRange(C_dllDefine.difficultyLevel lvl) {
		// The enum value is the multiplier. none (0) gives zero-length rays, easy (1) gives 20/5/5
		// and hard (2) gives 40/10/10 for forward, sideways and vertical.
		float r = (int)lvl;
		C_aiEngine.AiEyesRange range = new C_aiEngine.AiEyesRange();
		range.forward = C_aiEngine.fwdRayLength * r;
		range.backward = C_aiEngine.fwdRayLength * r;
		range.rightward = C_aiEngine.rwdRayLength * r;
		range.leftward = C_aiEngine.rwdRayLength * r;
		range.upward = C_aiEngine.uwdRayLength * r;
		range.downward = C_aiEngine.uwdRayLength * r;
		return range;
	}

	//根据人物 计算 ai 车辆属性
	public void updateCarEngineAttr(C_carEngine.CarAttr mainActor,C_carEngine.CarAttr coActor,float factor) {

		// aiActor refers to coActor's attribute object, so writes land there; mActor is only read.
		C_carEngine.CarAttr mActor = mainActor;
		C_carEngine.CarAttr aiActor = coActor;

		aiActor.mass = mActor.mass;																//mass
		// Four attributes scale with factor, each weighted by 0.6: maxSpeed by 1+0.06·factor,
		// handle by 1+0.03·factor, accTime by 1−0.09·factor and nitroAccTime by 1+0.06·factor.
		// With factor 2, maxSpeed grows 12% and accTime drops to 82%. accTime stays positive only
		// while factor is below about 11.1, and a negative factor weakens the AI car.
		aiActor.maxSpeed = mActor.maxSpeed * (1 + factor * 0.1f*0.6f);     //最大速度
		aiActor.handle = mActor.handle * (1 + factor*0.05f*0.6f);        //转向
		aiActor.accTime = mActor.accTime * (1 - factor*0.15f*0.6f);      //加速时间
		aiActor.nitroAccTime = mActor.nitroAccTime * (1 + factor*0.1f*0.6f); //氮气加速时间
		// Resetting factor to 1 copies the remaining attributes from the main car unchanged.
		factor = 1f;
		aiActor.nitroSpeedGear1 = mActor.nitroSpeedGear1 * factor;
		aiActor.nitroSpeedGear2 = mActor.nitroSpeedGear2 * factor;
		aiActor.nitroSpeedGear3 = mActor.nitroSpeedGear3 * factor;
		aiActor.nitroReleaseTime = mActor.nitroReleaseTime * factor;
		aiActor.airReistcanseRatio = mActor.airReistcanseRatio * factor;
		aiActor.slidingFrictionFactor = mActor.slidingFrictionFactor * factor;
		aiActor.unityFrictionFactor = mActor.unityFrictionFactor * factor;
		aiActor.carTyreGripFactor = mActor.carTyreGripFactor * factor;
		aiActor.handBrakeFactor = mActor.handBrakeFactor * factor;
	}

	//逻辑功能
	private C_carEngine.CarStatus updateCarEngineStatus(C_carEngine.EngineAttr coActorEngine) {
		// This is the engine's own CarStatus object, so each assignment below changes the AI car
		// directly, and the return value is that same reference.
		C_carEngine.CarStatus carStatus = coActorEngine.status;

		//更新操作
		carStatus.isRight = aiInput.isRight;
		carStatus.isLeft = aiInput.isLeft;
		carStatus.isBrake = aiInput.isBrake;
		carStatus.isDrift = aiInput.isDrift;
		carStatus.isCrash = aiInput.isCrash;
		carStatus.isFly = aiInput.isFly;
		carStatus.isRoll = aiInput.isRoll;

		carStatus.curTurnAngle = aiInput.turnAngle;

		carStatus.isNitroACC = isNitroAcc(carStatus.curNitroLeft);

		// These refresh on every update while not accelerating, before isAcc is recomputed. Once
		// throttle turns on they freeze at its start, giving C_carEngine the baseline for expected
		// speed gain.
		if(!carStatus.isAcc) {
			carStatus.accStartTime = Time.time;
			carStatus.accStartSpeed = carStatus.curSpeed;
		}
		carStatus.isAcc = isAcc(coActorEngine,carStatus.isBrake,carStatus.isNitroACC,carStatus.isFly);

		// Each start time tracks Time.time while its flag is false and stops once the flag turns
		// true. Time.time minus it then gives how long the action has lasted, which engineSteer
		// uses for left and right.
		if(!carStatus.isRight) {
			carStatus.rightStartTime = Time.time;
		}
		if(!carStatus.isLeft) {
			carStatus.leftStartTime = Time.time;
		}
		if(!carStatus.isBrake) {
			carStatus.brakeStartTime = Time.time;
		}
		if(!carStatus.isNitroACC) {
			carStatus.nitroStartTime = Time.time;
		}
		if(!carStatus.isFly) {
			carStatus.flyStartTime = Time.time;
		}
		if(!carStatus.isDrift) {
			carStatus.driftStartTime = Time.time;
		}
		if(!carStatus.isRoll) {
			carStatus.rollStartTime = Time.time;
		}
		if(!carStatus.isCrash) {
			carStatus.crashStartTime = Time.time;
		}
		carStatus.nitroGear = C_carEngine.CarStatus.NitroGear.gear0;
		carStatus.speedGear = C_carEngine.CarStatus.SpeedGear.gear0;
		return carStatus;
	}

	//计算油门时的匀加速度运动
	public bool isAcc(C_carEngine.EngineAttr coActorEngine,bool isBrake,bool isNitro,bool isFly) {
		bool result = true;
		float nitroSpeed = 0;
		C_carEngine.CarStatus.NitroGear gear = C_carEngine.CarStatus.NitroGear.gear0;

		switch(gear) {
			case C_carEngine.CarStatus.NitroGear.gear1:
			nitroSpeed = coActorEngine.attr.nitroSpeedGear1;
			break;
			case C_carEngine.CarStatus.NitroGear.gear2:
			nitroSpeed = coActorEngine.attr.nitroSpeedGear2;
			break;
			case C_carEngine.CarStatus.NitroGear.gear3:
			nitroSpeed = coActorEngine.attr.nitroSpeedGear3;
			break;
		}

		if(isBrake) {
			result = false;
		}
		if(isNitro) {
			// The cap is in m/s: maxSpeed is treated as km/h and divided by 3.6. So maxSpeed 180
			// gives a 50 m/s cap, and a car at 50.1 m/s stops accelerating. With nitro, nitroSpeed
			// is added before converting.
			if(coActorEngine.status.curSpeed.magnitude > (coActorEngine.attr.maxSpeed+nitroSpeed) /3.6) {
				result = false;
			}
		} else {
			if(coActorEngine.status.curSpeed.magnitude > coActorEngine.attr.maxSpeed/3.6) {
				result = false;
			}
		}
		if(isFly) {
			result = false;
		}
		return result;
	}

	/**
	 *   生成ai车辆的引擎属性 参考主车辆计算ai车辆属性
	 *　 传参数是车辆的公共属性　
	 **/
	public void updateEngineAttr(C_carEngine.EngineAttr mainActor,C_carEngine.EngineAttr coActor,float factor) {
		aiEngine = coActor;
		updateCarEngineAttr(mainActor.attr, aiEngine.attr, factor);						//根据主车辆刷新基本的数据
		// This must run before updateCarEngineStatus, which reads the aiInput this call creates
		// and would find it null on a first run otherwise.
		updateAiEngineStatus(aiEngine);													//根据物理引擎 有根据ai的输入对物理引擎的状态参数进行更新
		updateCarEngineStatus(aiEngine);												//更新ai 引擎的状态，方便物理引擎的计算
	}
}
