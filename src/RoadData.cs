/*
 * Builds a fixed catalogue of obstacle layouts once in OnInit and hands out a random one for each
 * request. Start layouts hold seven objects of one obstacle type. Regular layouts hold ten or
 * twelve, and some of them mix in speed-ups. Each entry's position is j/count along a segment, and
 * its angle is rolled when OnInit runs, so every reuse of a layout keeps the same angles.
 * RoadManager maps these 0–1 positions onto a stretch of spline when it builds a road.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
using FluffyUnderware.Curvy;

public class RoadData : Singleton<RoadData>
{
    //初始赛道预制体的数据
    private List<RoadObjectStruct[]> startRoadPrefabList = new List<RoadObjectStruct[]>();
    //赛道预制体数据
    private List<RoadObjectStruct[]> roadPrefabList = new List<RoadObjectStruct[]>();

    public void OnInit()
    {
        int roadObjectCount = 7;
        RoadObjectStruct[] roadPrefab;
        float posValue;
        //初始赛道
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        // With seven objects the positions are 0, 1/7 … 6/7 (about 0.857). None reaches 1, which
        // leaves a gap before the segment's end.
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            // Unity's float Random.Range includes both ends, so the angle lies from 0 to 360
            // degrees.
            roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Two_Obs, j * posValue, Random.Range(0, 360f));
        }
        startRoadPrefabList.Add(roadPrefab);
        //--
        roadObjectCount = 7;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Three_Obs, j * posValue, Random.Range(0, 360f));
        }
        startRoadPrefabList.Add(roadPrefab);
        //--
        roadObjectCount = 7;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Four_Obs, j * posValue, Random.Range(0, 360f));
        }
        startRoadPrefabList.Add(roadPrefab);

        //---障碍密度1---
        roadObjectCount = 10;
        // The ten objects sit at 0, 0.1 … 0.9.
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Two_Obs, j * posValue, Random.Range(0, 360f));
        }
        roadPrefabList.Add(roadPrefab);
        //--

        roadObjectCount = 10;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Three_Obs, j * posValue, Random.Range(0, 360f));
        }
        roadPrefabList.Add(roadPrefab);

        //--

        roadObjectCount = 10;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Four_Obs, j * posValue, Random.Range(0, 360f));
        }
        roadPrefabList.Add(roadPrefab);

        ///---障碍密度2--
        roadObjectCount = 12;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            // Indices 3, 6 and 9 of twelve put speed-ups at 0.25, 0.5 and 0.75.
            if (j == 3 || j == 6 || j == 9)
            {
                roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Speed_Up, j * posValue, Random.Range(0, 360f));
            }
            else
            {
                roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Four_Obs, j * posValue, Random.Range(0, 360f));
            }
        }
        roadPrefabList.Add(roadPrefab);
        //--
        roadObjectCount = 12;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            if (j == 3 || j == 6 || j == 9)
            {
                roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Speed_Up, j * posValue, Random.Range(0, 360f));
            }
            else
            {
                roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Three_Obs, j * posValue, Random.Range(0, 360f));
            }
        }
        roadPrefabList.Add(roadPrefab);
        //--
        roadObjectCount = 12;
        roadPrefab = new RoadObjectStruct[roadObjectCount];
        posValue = 1.0f / roadObjectCount;
        for (int j = 0; j < roadObjectCount; j++)
        {
            // j == 7 places a speed-up at 7/12, about 0.583; the other entries are two-obstacle
            // objects.
            if (j == 7 || j == 13)
            {
                roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Speed_Up, j * posValue, Random.Range(0, 360f));
            }
            else
            {
                roadPrefab[j] = new RoadObjectStruct(RoadObjectType.Two_Obs, j * posValue, Random.Range(0, 360f));
            }
        }
        roadPrefabList.Add(roadPrefab);
    }

    /// <summary>
    /// 得到初始赛道物体数据
    /// </summary>
    /// <returns></returns>
    public RoadObjectStruct[] GetStartRoadData()
    {
        // Integer Random.Range excludes its maximum, so any index from 0 to Count − 1 can be
        // chosen. The same array is returned on every pick, so callers must not change it.
        return startRoadPrefabList[Random.Range(0, startRoadPrefabList.Count)];
    }
    /// <summary>
    /// 得到赛道物体数据
    /// </summary>
    /// <returns></returns>
    public RoadObjectStruct[] GetRoadData()
    {
        // Uses the same pick rule as GetStartRoadData, over the regular layouts.
        return roadPrefabList[Random.Range(0, roadPrefabList.Count)];
    }
}


/// <summary>
/// One layout entry holds an object type, a position from 0 to 1 within its segment, and a roll
/// angle in degrees. Because it is a struct, it is copied into each RoadObject.Init.
/// </summary>
public struct RoadObjectStruct
{
    public RoadObjectType _type;
    public float _posValue;
    public float _angle;

    public RoadObjectStruct(RoadObjectType type, float posValue, float angle)
    {
        this._type = type;
        this._posValue = posValue;
        this._angle = angle;
    }
}

/// <summary>
/// Each value is a key in RoadManager's pool dictionary; a value with no pool there fails in
/// AddRoad.
/// </summary>
public enum RoadObjectType
{
    Two_Obs,
    Three_Obs,
    Four_Obs,
    Speed_Up
}
