/*
 * Positions one pooled obstacle on a track. On first use InitObstacle caches the transform, spline
 * controller, "Root" child and renderers. On every use it applies the material, pool key, spin and
 * relative start point.
 */
using DG.Tweening;
using FluffyUnderware.Curvy.Controllers;
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    #region 属性
    public int poolID { get; set; }
    SplineController splineController;
    Transform myTransform;
    Transform rotateTransform;
    public int modelType;

    List<MeshRenderer> myMeshRenderers = new List<MeshRenderer>();
    #endregion

    #region 行为
    public void InitObstacle(FluffyUnderware.Curvy.CurvySpline curvySpline, Material material, float initPoint, Transform parent, int poolID, float angle = -1)
    {
        if (null == myTransform)
        {
            myTransform = transform;
        }
        if (null == splineController)
        {
            splineController = myTransform.GetComponent<SplineController>();//路径控制器
        }
        if (null == rotateTransform)
        {
            rotateTransform = myTransform.Find("Root");
        }

        // Filled only once, since pooled instances keep their children between uses.
        if (myMeshRenderers.Count == 0)
        {
            var temp = myTransform.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0, c = temp.Length; i < c; i++)
            {
                myMeshRenderers.Add(temp[i]);
            }
        }

        for (int i = 0; i < myMeshRenderers.Count; i++)
        {
            myMeshRenderers[i].material = material;
        }

        this.poolID = poolID;
        // An angle of -1 means random: integer Range gives 0..359 degrees about Z on the Root
        // child. Any other value is used as given.
        rotateTransform.localEulerAngles = new Vector3(0, 0, angle == -1 ? Random.Range(0, 360) : angle);
        splineController.Spline = curvySpline;
        // Both positions are set to the same relative point 0..1 along the new spline.
        splineController.RelativePosition = initPoint;
        splineController.InitialPosition = initPoint;
        myTransform.SetParent(parent);
    }
    #endregion
}
