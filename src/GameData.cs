/*
 * Global mutable state shared by the managers and the input buttons. It holds saved settings that
 * GameManager loads, run flags such as isStart and isPause that gate updates and input, speed
 * tuning values, and level progress.
 */
using UnityEngine;

public static class GameData 
{
    #region 存储的数据
    public static float distance;
    public static float sensivity;
    public static int controlType;//操作方式 0：未选择 1：重力感应 2：触碰键
    #endregion

    public static bool isStart = false;
    public static bool isPause = false;
    public static bool isRefreshTrig = false;//开始加速时刷新触发器
    public static bool isMaxSpeed = false;//开始减速时关闭特殊技能
    public static bool isRefreshRoad=false;//刷新赛道，刷新等级随机的材质
    public static bool isInvincible = false;
    /// <summary>
    /// Set and cleared by OnLeftBtn and OnRightBtn; entering one button clears the other flag.
    /// </summary>
    public static bool isLeft = false;
    public static bool isRight = false;

    #region 速度
    public static float startSpeed = 90f;//刚开始进入计时区的速度
    public static float startSpeedTargetTime = 9f;//计时区的时间
    public static float staySpeed = 10f;//游戏内当前速度
    public static float staySpeedTargetTime = 0.5f;//一开始变小时间
    /// <summary>
    /// Takes startSpeed once, when the class is first used; GameManager zeroes it at game over and
    /// on success.
    /// </summary>
    public static float speed = startSpeed;//实际速度
    #endregion

    //左右偏转，转化到轨道的角度
    public static float PcAngleSpeed = 2.0f;
    public static float PhoneAngleSpeed = 15f;

    public static float playerStartPosValue = 0f;//初始位置

    public static float maxDistance = 0f;

    public static float maxSpeedTime = 0f;//技能的持续时间
    public static int level = 1;

    public static int speedLevel = 0;//当前状态 减速 0  加速 1
    public static int maxSpeedLevel = 3;

    public static int refreshTrigCount = 1;//刷新时GOOD触发器个数  刷新道路的材质 传递给CreateLevel生成下一关卡的材质


    public static int maxLevel = 0;//已达到最高关卡,控制解锁背景
}
