/*
 * Tracks level progress in PlayerPrefs and sets up the first track. OnInit asks CreateLevel for a
 * spline for the player and advances the skin; OnGameSuccess advances and records the level.
 */
using DG.Tweening;
using FluffyUnderware.Curvy;
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoSingleton<LevelManager>
{
    #region 属性
    //已通过关卡
    int currLevel;
    /// <summary>
    /// Every read reloads the saved value (default 1). Writes clamp to maxLevel, so at 89 a further
    /// increment stays at 89.
    /// </summary>
    public int CurrLevel { get { currLevel = PlayerPrefs.GetInt("CurrLevel", 1); return currLevel; } set { if (value >= maxLevel) { value = maxLevel; } currLevel = value; PlayerPrefs.SetInt("CurrLevel", currLevel); } }
    //已通过关卡 管理关卡重复
    [HideInInspector] public int maxLevel;
    //关卡赛道数据
    List<Transform> roadList;
    public int level;
    #endregion

    #region 行为
    //生成关卡赛道设置
    public void OnInit()
    {
        maxLevel = 89;
        PlayerController.instance.SetPlayerRoad(CreateLevel.instance.RandomSpline());

        //皮肤
        CreateLevel.instance.UpdateSkyBox();
    }
    //游戏开始
    public void OnGameStart()
    {
    }

    public void OnGameSuccess()
    {
        CurrLevel++;
        // GameData.maxLevel keeps the highest level ever reached, saved under its own key.
        if (CurrLevel > GameData.maxLevel)
        {
            GameData.maxLevel = CurrLevel;
            PlayerPrefs.SetInt("maxLevel", CurrLevel);
        }
    }
    #endregion

    #region Cache Comp
    private CurvySpline GetCurrRoad()
    {
        return roadList[CurrLevel].Find("Road").GetComponent<CurvySpline>();
    }
    #endregion
}
