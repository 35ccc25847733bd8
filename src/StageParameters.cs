using UnityEngine;
/// <summary>
/// Tuning for a single stage. It is serializable so the values can be loaded from data rather than
/// set in code.
/// </summary>
[System.Serializable]
public class StageParameters {
	//每关参数

	//每关的最长时间，到时候结算，最后根据数量，显示奖励
	public int timer;
	/// <summary>
	/// Range from 0 to 1; a value of 0 changes how a touch is treated.
	/// </summary>
	public float targetSize; //Decimal number between o and 1, set to 0 will have a on touch
	/// <summary>
	/// A value of -1 picks the reverse direction at random.
	/// </summary>
	public int shotReverse; //Number indecate the reverse direction in shot area, set to -1 to have a random
	public bool startInCW;//开始的随机方向 0：CW，1：CCW
	/// <summary>
	/// Measured from the end of the first turn, so that first turn is not included in this count.
	/// </summary>
	public float reverseTime;//1转之后反转几次，初始设定2-3转，固定时间，不需要包含一转反转
	public float speedSwitchTime;//快升慢(或慢升快)
	public float rotateSpeedMin;
	public float rotateSpeedMax;
	/// <summary>
	/// Gap in degrees, kept between 8 and 30.
	/// </summary>
	public int space;//Space area degree 8-30，从360除以空白区面积，一定是8-30度的空白区
	public int staticKnifeCount; //初始在靶子上的刀数
	public int knifeLeft;	//玩家可抛出的刀数
	public float shotTimeLength;//投掷，根据当前恢复条件的alpha值计算
	public int coinPlace; //硬币分布，最后的X个需要奖励打击
	/// <summary>
	/// 0 means no runs of coins, 1 means runs of 2 to 3, and 2 means runs of 4 to 5.
	/// </summary>
	public int coinStack; //连续出现，0：不会，1：2to3，2：4to5
}
