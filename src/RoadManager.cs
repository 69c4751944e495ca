/*
 * Spawns and recycles obstacles along a looping Curvy spline. OnInit finds the spline, loads
 * prefabs, builds one object pool per RoadObjectType, spawns the refresh triggers and subscribes
 * OnRefreshRoad to REFRESH_ROAD, so it must run before OnGameStart. OnGameStart lays two segments
 * ahead of the player. Each time the player leaves a refresh trigger, PlayerTrigger broadcasts the
 * stretch just passed, and OnRefreshRoad returns the objects in it to their pools and lays a new
 * segment. allRoadObject tracks every live RoadObject so those removals can be found by position.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;

public class RoadManager : MonoSingleton<RoadManager>
{

    private CurvySpline spline;

    private List<GameObject> obstaclePrefabList; //障碍物预制件集合

    private GameObject refreshTrigPrefab; //刷新道路触发器的预制体

    /// <summary>
    /// This ends up holding the controller of the last trigger that InitRefreshTrigger spawns, so
    /// SetRefreshRoadTriggerPos moves only that one.
    /// </summary>
    private SplineController triggerPosController;//道路触发器设置位置需要

    private List<RoadObject> allRoadObject;

    private Dictionary<RoadObjectType, ObjectPool> obstaclePool;  //不同的障碍物对应的池子

    public void OnInit()
    {
        spline = GameObject.Find("Curvy Spline").GetComponent<CurvySpline>();

        LoadPrefab();

        InitObjectPool();

        InitRefreshTrigger();

        allRoadObject = new List<RoadObject>();

        // 注册监听事件
        EventSystem.Register(EventDefine.REFRESH_ROAD.GetHashCode(), OnRefreshRoad);

    }

    public void OnGameStart()
    {
        RoadObjectStruct[] roadData = RoadData.instance.GetStartRoadData();
        // Offsets are in the spline's 0–1 relative position. The two segments cover +0.03 to +0.5
        // and +0.53 to +0.98 from the start, leaving 0.03 gaps.
        AddRoad(roadData, GameData.playerStartPosValue + 0.03f, GameData.playerStartPosValue + 0.5f);

        roadData = RoadData.instance.GetRoadData();
        AddRoad(roadData, GameData.playerStartPosValue + 0.53f, GameData.playerStartPosValue + 0.98f);

        // The trigger sits where the first segment ends, so leaving it asks for the next segment.
        SetRefreshRoadTriggerPos(GameData.playerStartPosValue + 0.5f);
        Debug.Log("生成第一圈道路");
    }


    public void OnUpdate()
    {
    }

    public void OnGameOver()
    {
        obstaclePool[RoadObjectType.Speed_Up].Clear(true);
        obstaclePool[RoadObjectType.Two_Obs].Clear(true);
        obstaclePool[RoadObjectType.Three_Obs].Clear(true);
        obstaclePool[RoadObjectType.Four_Obs].Clear(true);
        // A new list drops the references to pooled objects, so later refreshes do not scan them.
        allRoadObject = new List<RoadObject>();
        GameData.isRefreshTrig = true;
    }


    private void OnRefreshRoad(object msg)
    {
        // values[0] is the previous refresh position and values[1] the player's current one, as
        // sent by PlayerTrigger.
        float[] values = (float[])msg;
        float startValue = values[0];
        float overValue = values[1];

        List<RoadObject> removeObject = new List<RoadObject>();

        // The player crossed the loop's 0/1 seam, so the passed stretch is split in two. For
        // example, start 0.8 and over 0.3 remove objects in (0.8, 1) and (0, 0.3).
        if (overValue < startValue)
        {
            float a = startValue;
            float b = 1.0f;
            foreach (RoadObject t in allRoadObject)
            {
                float posValue = t.GetPos();
                // The bounds are exclusive, so an object exactly on either end is kept.
                if (posValue > a && posValue < b)
                {
                    t.Remove();
                    removeObject.Add(t);
                }
            }

            a = 0;
            b = overValue;
            foreach (RoadObject t in allRoadObject)
            {
                float posValue = t.GetPos();
                if (posValue > a && posValue < b)
                {
                    t.Remove();
                    removeObject.Add(t);
                }
            }

        }
        else
        {
            foreach (RoadObject t in allRoadObject)
            {
                float posValue = t.GetPos();
                if (posValue > startValue && posValue < overValue)
                {
                    t.Remove();
                    removeObject.Add(t);
                }
            }
        }

        // Removal from allRoadObject waits until here because a list cannot be changed while
        // foreach is enumerating it.
        for (int i = 0, count = removeObject.Count; i < count; i++)
        {
            allRoadObject.Remove(removeObject[i]);
        }


        RoadObjectStruct[] roadData = RoadData.instance.GetRoadData();
        // The new segment starts just past the previous refresh position and spans 0.49 of the
        // loop.
        AddRoad(roadData, startValue + 0.01f, startValue + 0.5f);

        // The trigger is moved half a loop past the player's current position.
        SetRefreshRoadTriggerPos(overValue + 0.5f);
    }

    //多加个0.01为了防止误差
    private void AddRoad(RoadObjectStruct[] roadData,float startValue,float overValue)
    {
        // Each entry takes an object from the pool for its type and lets Road place it. Its
        // RoadObject is then given that pool so it can return itself later.
        Road road = new Road(startValue, overValue, spline);
        int count = roadData.Length;
        RoadObject[] roadObjects = new RoadObject[count];
        for (int i = 0; i < count; i++)
        {
            GameObject roadObj = obstaclePool[roadData[i]._type].Get() as GameObject;
            road.AddObject(roadObj, roadData[i]._posValue, roadData[i]._angle);
            roadObjects[i] = roadObj.GetComponent<RoadObject>();
            roadObjects[i].Init(roadData[i], obstaclePool[roadData[i]._type]);
            allRoadObject.Add(roadObjects[i]);
        }
    }
    /// <summary>
    /// 将预制体加载出来并存起来
    /// </summary>
    private void LoadPrefab()
    {
        obstaclePrefabList = new List<GameObject>();
        // List order matters: the construct hooks read index 0 for speed-ups and indices 1 to 3
        // for the two-, three- and four-obstacle prefabs.
        obstaclePrefabList.Add(Resources.Load("SpeedUp") as GameObject);
        obstaclePrefabList.Add(Resources.Load("Obstacle/Obstacle2") as GameObject);
        obstaclePrefabList.Add(Resources.Load("Obstacle/Obstacle3") as GameObject);
        obstaclePrefabList.Add(Resources.Load("Obstacle/Obstacle4") as GameObject);
        refreshTrigPrefab = Resources.Load("RefreshTrigger") as GameObject;
    }
    /// <summary>
    /// 初始化对象池
    /// </summary>
    private void InitObjectPool()
    {
        // There is one pool per RoadObjectType, and AddRoad looks up the pool by each layout
        // entry's type.
        obstaclePool = new Dictionary<RoadObjectType, ObjectPool>();
        //初始化障碍物池子 生命周期委托
        ObjectPool pool = new ObjectPool(OnObstacle2Contruct, OnObstacleDestroy, OnObstacleEnabled, OnObstacleDisabled);
        obstaclePool.Add(RoadObjectType.Two_Obs, pool);

        pool = new ObjectPool(OnObstacle3Contruct, OnObstacleDestroy, OnObstacleEnabled, OnObstacleDisabled);
        obstaclePool.Add(RoadObjectType.Three_Obs, pool);

        pool = new ObjectPool(OnObstacle4Contruct, OnObstacleDestroy, OnObstacleEnabled, OnObstacleDisabled);
        obstaclePool.Add(RoadObjectType.Four_Obs, pool);

        pool = new ObjectPool(OnSpeedUpContruct, OnObstacleDestroy, OnObstacleEnabled, OnObstacleDisabled);
        obstaclePool.Add(RoadObjectType.Speed_Up, pool);
    }

    /// <summary>
    /// 设置道路触发器的位置
    /// </summary>
    private void SetRefreshRoadTriggerPos(float value)
    {
        // Does nothing until InitRefreshTrigger has set a controller, or if it spawned none.
        if (triggerPosController != null)
        {
            triggerPosController.RelativePosition = value;
            Debug.Log("设置道路触发器位置:" + triggerPosController.RelativePosition);
        }
    }

    private void InitRefreshTrigger()
    {
        // Triggers are spread evenly: with four, they start at 0, 0.25, 0.5 and 0.75.
        float offsetPos = 1.0f / GameData.refreshTrigCount;
        for (int i = 0; i < GameData.refreshTrigCount; i++)
        {
            GameObject trigger = GameObject.Instantiate<GameObject>(refreshTrigPrefab, Vector3.zero, Quaternion.identity);
            trigger.transform.SetParent(transform);

            SplineController controller = trigger.GetComponent<SplineController>();
            triggerPosController = controller;
            controller.Spline = spline;
            controller.InitialPosition = i * offsetPos;
            // The RefreshTrigger component is looked up on a child named trigger, which the prefab
            // must contain.
            trigger.transform.Find("trigger").GetComponent<RefreshTrigger>().tag = i;
        }
    }

    #region 对象池钩子
    private object OnObstacle2Contruct()
    {
        GameObject obstacle = GameObject.Instantiate<GameObject>(obstaclePrefabList[1], Vector3.zero, Quaternion.identity);
        obstacle.transform.SetParent(transform);
        return obstacle;
    }

    private object OnObstacle3Contruct()
    {
        GameObject obstacle = GameObject.Instantiate<GameObject>(obstaclePrefabList[2], Vector3.zero, Quaternion.identity);
        obstacle.transform.SetParent(transform);
        return obstacle;
    }

    private object OnObstacle4Contruct()
    {
        GameObject obstacle = GameObject.Instantiate<GameObject>(obstaclePrefabList[3], Vector3.zero, Quaternion.identity);
        obstacle.transform.SetParent(transform);
        return obstacle;
    }

    private object OnSpeedUpContruct()
    {
        GameObject obstacle = GameObject.Instantiate<GameObject>(obstaclePrefabList[0], Vector3.zero, Quaternion.identity);
        obstacle.transform.SetParent(transform);
        return obstacle;
    }

    /// <summary>
    /// All four pools share these destroy, enable and disable hooks. Enabling and disabling only
    /// toggle the GameObject's active state.
    /// </summary>
    void OnObstacleDestroy(object obstacle)
    {
        GameObject.Destroy(obstacle as GameObject);
    }

    void OnObstacleEnabled(object obstacle)
    {
        (obstacle as GameObject).SetActive(true);
    }

    void OnObstacleDisabled(object obstacle)
    {
        (obstacle as GameObject).SetActive(false);
    }
    #endregion
}
