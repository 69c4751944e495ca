/*
 * Places pooled objects at points along one span of a Curvy spline and keeps them in a list.
 */
using Framework;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using System.Collections.Generic;
using UnityEngine;

public class Road
{
    public float _startValue;
    public float _overValue;

    CurvySpline _spline;
    List<GameObject> roadObjectList;

    public Road()
    {
        roadObjectList = new List<GameObject>();
    }

    public Road(float startValue, float overValue, CurvySpline spline)
    {
        this._startValue = startValue;
        this._overValue = overValue;
        this._spline = spline;

        roadObjectList = new List<GameObject>();
    }
    /// <summary>
    /// 添加道路上的物体
    /// </summary>
    /// <param name="gameObject">物体的游戏对象</param>
    /// <param name="value">相对起始点的位置</param>
    /// <param name="angle">物体围绕赛道中心的旋转值</param>
    public void AddObject(GameObject gameObject, float value, float angle)
    {
        // Example: start 0.53, over 0.98 and value 0.5 give 0.53 + 0.45 × 0.5 = 0.755.
        float allValue = _overValue - _startValue;

        float valueResult = _startValue + (allValue * value);

        SplineController splineController = gameObject.GetComponent<SplineController>();

        splineController.Spline = _spline;
        // Both the initial and the current relative position are set, so a reused pooled object
        // jumps to its new spot.
        splineController.InitialPosition = valueResult;
        splineController.RelativePosition = valueResult;

        // The object needs a child named Root, whose z-rotation sets where around the track it
        // sits.
        Transform rootTransform = gameObject.transform.Find("Root");
        rootTransform.localEulerAngles = new Vector3(0, 0, angle);

        gameObject.transform.SetParent(MonoSingleton<RoadManager>.instance.transform);

        roadObjectList.Add(gameObject);
    }


}
