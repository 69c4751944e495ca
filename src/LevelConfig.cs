/*
 * Gap table per obstacle type, read as ObstacleInterval[poolID % 6] during generation.
 */
using UnityEngine;


public class LevelConfig
{
    /// <summary>
    /// 特殊障碍物密度分配，每4%为2个左右为0.02f长度 = 11秒
    /// 相同条件下，相对密度越大的障碍物，出现的频率越高，两个障碍物相隔的距离越近
    /// </summary>
    public static float[] ObstacleInterval = new float[] { 0.01f, 0.01f, 0.015f, 0.025f, 0.018f, 0.018f };
}
