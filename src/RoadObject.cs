/*
 * Lets a placed road object report its spline position and return itself to the pool it came from.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;

public class RoadObject : MonoBehaviour
{
    private RoadObjectStruct _roadObjectStruct;
    private ObjectPool _objectPool;

    SplineController splineController;

    /// <summary>
    /// Must be called before Remove or GetPos, which use the pool and controller cached here.
    /// </summary>
    public void Init(RoadObjectStruct roadObjectStruct,ObjectPool objectPool)
    {
        this._roadObjectStruct = roadObjectStruct;
        this._objectPool = objectPool;

        splineController = GetComponent<SplineController>();
    }

    public void Remove()
    {
        if (_objectPool != null)
        {
            _objectPool.Remove(gameObject);
        }
        else
        {
            Debug.LogError("对象池引用没有赋值");
        }
    }

    public float GetPos()
    {
        return splineController.RelativePosition;
    }
}
