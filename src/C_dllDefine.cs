using UnityEngine;

/// <summary>
/// Global switch for the debug rays and debug-only branches in the AI and car engine code.
/// </summary>
public class C_dllDefine 
{
	public static bool __Debug__ = false; //调试开关

	//难度等级定义
	public enum difficultyLevel
	{
		none = 0,//没有难度
		easy = 1,//简单模式
		hard = 2,//困难模式
		master = 3,//大师难度
		godLike = 4,//神级别的
	}

	/// <summary>
	/// Values are Unity layer indices, so they must stay within 0 to 31.
	/// </summary>
	public enum resLayer
	{
		__default = 0,
		__miniMap = 8,          //小地图
		__3DCar = 9,
		__roadlayer = 12,
		__New_minimap = 13, 	//新小地图
		__tutorial = 14,        //教程
		__minigame = 15,        //小游戏
		__Side = 16,            //side人物
		__carHeadCollider = 17, //车顶collider
		__carBodyCollider = 18, //车身collider
	}
}
