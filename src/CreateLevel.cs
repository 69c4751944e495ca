/*
 * Builds each run's track. It picks one prebuilt Curvy spline for the current level tier, then
 * walks a relative position from near the start toward 0.99 along it. At each step it takes an
 * obstacle from a per-prefab pool and places it, either all in one loop (GenerateLevel) or one per
 * timer tick (TimerToGenerateLevel). InitCreateObstacle must run first, because it fills the road
 * table, pools, material lists and gate references that everything else reads. RandomSpline must
 * then set CurrRoadData before generation, ShowDoor or UpdateSkyBox use it. ClearLevel hands every
 * placed obstacle back to its pool.
 */
using DG.Tweening;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using FluffyUnderware.Curvy.Generator.Modules;
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class CreateLevel : MonoSingleton<CreateLevel>
{
    //随机取曲线类型初始化后的对象
    [HideInInspector] public RoadData CurrRoadData = null;

    /// <summary>
    /// Candidate 0-based pool indices (0..17) for the current level, refilled by UpdateUseObstacle;
    /// callers add 1 to get a pool key.
    /// </summary>
    private int[] useObstacle;
    //赛道关卡数据
    Dictionary<int, List<RoadData>> myRoadDatas = new Dictionary<int, List<RoadData>>();

    /// <summary>
    /// 三种等级的B曲线可选择
    /// </summary>
    int atcurvySplineIndex = 0;

    private Skybox mySkybox;
    /// <summary>
    /// Levels per track tier and per extra obstacle section: levels 0..14 use tier 0, 15..29 use
    /// tier 1, and so on.
    /// </summary>
    private readonly int levelSection = 15;


    /// <summary>
    /// Shared skin index (0..2) into the skybox, road and door lists and into each obstacle colour
    /// list.
    /// </summary>
    [HideInInspector] public int materialIndex = 0;
    GameObject doorGameObject;
    SplineController doorSplineController;
    MeshRenderer doorMeshRenderer;
    BoxCollider doorBoxCollider;
    TimerObject CreateTimer;
    TimerObject doorTimerObject;

    #region init ObjectPool
    /// <summary>
    /// Keys 1..18, one pool per obstacle prefab.
    /// </summary>
    Dictionary<int, ObjectPool> ObstaclePool = new Dictionary<int, ObjectPool>();
    /// <summary>
    /// Every obstacle placed since the last ClearLevel, kept so it can be handed back to the pool
    /// named by its poolID.
    /// </summary>
    List<Obstacle> obstacles = new List<Obstacle>();
    /// <summary>
    /// Key is Obstacle.modelType (1..3); each list holds three colour variants indexed by
    /// materialIndex.
    /// </summary>
    Dictionary<int, List<Material>> ObstacleMaterial = new Dictionary<int, List<Material>>();
    List<Material> SkyBoxMaterial = new List<Material>();
    List<Material> RoadMaterial = new List<Material>();
    List<Material> DoorMaterial = new List<Material>();
    #endregion

    #region init
    public void InitCreateObstacle()
    {
        //获取等级，用随机的曲线，适配等级
        Transform levelManagerTransform = GameObject.FindGameObjectWithTag(TagConfig.LevelManager).transform;
        // Each child of the LevelManager-tagged object becomes a tier key in myRoadDatas, with one
        // RoadData per grandchild.
        for (int i = 0; i < levelManagerTransform.childCount; i++)
        {
            List<RoadData> roadDatas = new List<RoadData>();
            for (int j = 0; j < levelManagerTransform.GetChild(i).childCount; j++)
            {
                // Each grandchild must contain a CurvySpline and a BuildVolumeMesh; the spline is
                // hidden here so that only the one RandomSpline picks is visible.
                CurvySpline curvySpline = levelManagerTransform.GetChild(i).GetChild(j).GetComponentInChildren<CurvySpline>();
                BuildVolumeMesh buildVolumeMesh = levelManagerTransform.GetChild(i).GetChild(j).GetComponentInChildren<BuildVolumeMesh>();
                curvySpline.gameObject.SetActive(false);
                RoadData roadData = new RoadData(curvySpline, buildVolumeMesh);
                roadDatas.Add(roadData);
            }
            myRoadDatas.Add(i, roadDatas);
        }

        //创建对象池
        //18种type
        for (int i = 1; i < 19; i++)
        {
            // Declared inside the loop, so each factory lambda captures its own path rather than
            // the last one.
            string obstaclePath = "Obstacles/Obstacle" + i;

            // The factory instantiates the prefab from Resources and returns its Obstacle; the
            // enable and disable handlers below are passed as the other callbacks.
            ObjectPool objectPool = new ObjectPool(
            () => { return (Object.Instantiate(Resources.Load(obstaclePath)) as GameObject).GetComponent<Obstacle>(); },
            null,
             OnObstacleEnabled,
             OnObstacleDisabled);
            ObstaclePool.Add(i, objectPool);
        }
        //创建材质动态表
        //3个skyBox 3个type 每个type3种颜色 3个door对象并对应各一个material
        for (int i = 1; i < 4; i++)
        {
            // Paths such as Materials/type2_3 mean type 2, colour 3; the skybox, road and door
            // lists get one entry per type, so they are indexed 0..2.
            string str = "Materials/type" + i;
            List<Material> list = new List<Material>();
            for (int j = 1; j < 4; j++)
            {
                string str2 = str + "_" + j;
                list.Add(Resources.Load<Material>(str2));
            }
            ObstacleMaterial.Add(i, list);

            str = "Materials/skybox" + i;
            SkyBoxMaterial.Add(Resources.Load<Material>(str));

            str = "Materials/road" + i;
            RoadMaterial.Add(Resources.Load<Material>(str));

            str = "Materials/door" + i;
            DoorMaterial.Add(Resources.Load<Material>(str));
        }

        //获取skybox材质
        mySkybox = Camera.main.GetComponent<Skybox>();

        //创建墙对象
        doorGameObject = Instantiate(Resources.Load<GameObject>("Obstacles/door"));
        // One shared gate instance, kept hidden until ShowDoor places it at the end of the current
        // track.
        doorGameObject.SetActive(false);
        doorSplineController = doorGameObject.GetComponentInChildren<SplineController>();
        doorMeshRenderer = doorGameObject.GetComponentInChildren<MeshRenderer>();
        doorBoxCollider = doorGameObject.GetComponentInChildren<BoxCollider>();
    }
    #endregion

    #region  生成关卡
    /// <summary>
    /// 随机赛道
    /// </summary>
    /// <returns></returns>
    public CurvySpline RandomSpline()
    {
        // Hides the previously chosen track before a new one is picked; on the first call
        // CurrRoadData is still null.
        if (CurrRoadData != null)
        {
            CurrRoadData.myCurvySpline.gameObject.SetActive(false);
        }
        // Integer Random.Range excludes the top, so this gives 0, 1 or 2, and every tier needs at
        // least three tracks.
        atcurvySplineIndex = Random.Range(0, 3);
        // The tier comes from the level: CurrLevel 37 gives 37/15 = 2, which is the third child
        // list.
        CurrRoadData = myRoadDatas[LevelManager.instance.CurrLevel / levelSection][atcurvySplineIndex];
        CurrRoadData.myCurvySpline.gameObject.SetActive(true);

        return CurrRoadData.myCurvySpline;
    }

    /// <summary>
    /// 计时生成关卡，每隔一段距离生成障碍物
    /// </summary>
    public void TimerToGenerateLevel(int level)
    {
        PlayerController.instance.SetPosValue(0);
        // The gate is shown from a separate timer that stops itself inside its own callback.
        doorTimerObject = TimerSystem.Start((obj) =>
        {
            ShowDoor();
            doorTimerObject.Stop();
        }, false, 2);

        int v = Random.Range(1, 4);//随机pool对应的材质
        // Integer Range excludes the top, so v = 1..3 gives 5 or 6, 11 or 12, or 17 or 18: always
        // one of the last two keys of a six-key group.
        int specialPoolID = Random.Range(6 * v - 1, 6 * v + 1);//特殊障碍物
        UpdateUseObstacle(level);//生成障碍物池
        int poolID = useObstacle[Random.Range(0, useObstacle.Length)];
        //每一关的障碍数量
        int part = level / levelSection;
        // The track gets part+3 to part+5 sections. At level 20, part is 1, giving 4..6 sections,
        // each partDistance long (0.25 with 4 sections).
        int partCount = Random.Range(part + 3, part + 6);
        float partDistance = 1f / partCount;

        // The special stretch starts on a section boundary 1 to partCount-2 sections in (0.25 or
        // 0.5 with 4 sections) and lasts one section.
        float speciallevel = Random.Range(1, partCount - 1) * partDistance;
        //List部分 左右移动随机次数
        int LeftRightRotateIndex = 1;
        // The special stretch is split into 2..5 equal slices. Spin direction flips at each slice
        // boundary, at most LeftRightRotateCount-1 times.
        int LeftRightRotateCount = Random.Range(2, 6);
        List<bool> LeftRightRotate = new List<bool>();
        for (int i = 0; i < LeftRightRotateCount; i++)
        {
            LeftRightRotate.Add(false);
        }

        //生成 障碍物
        float angleValue = 0;
        // Positions are relative (0..1). The walk starts 250 length units in, and differenceLength
        // rescales the fixed spacings by track length. On a 5000-long track, value starts at 0.05
        // and differenceLength is 1.
        float value = 250 / CurrRoadData.myCurvySpline.Length;
        int rotateDirection = Random.Range(1, 3) == 1 ? 1 : -1;
        float differenceLength = 5000 / CurrRoadData.myCurvySpline.Length;

        //切换Type 当前随机的障碍物池
        int partIndex = 1;
        List<bool> ChangePart = new List<bool>();
        for (int i = 0; i < partCount; i++)
        {
            ChangePart.Add(false);
        }
        //OneType种障碍物
        int obstacleOneTypeCount = 6;
        //生成障碍物
        CreateTimer = TimerSystem.Start((obj) =>
        {
            //切换障碍物池
            if (value > partIndex * partDistance && !ChangePart[partIndex - 1])
            {
                // Crossing the next section boundary picks a fresh regular pool, one section per
                // step.
                ChangePart[partIndex - 1] = true;
                poolID = useObstacle[Random.Range(0, useObstacle.Length)];
                partIndex++;
            }

            if (value > speciallevel && value < speciallevel + partDistance)
            {
                //超过50钱不加了
                float f = level < 15 ? 15 : level > 50 ? 50 : level;
                CreateObstacle(specialPoolID, value, angleValue += f * rotateDirection);
                // Special pieces sit 0.005 apart on a 5000-long track, about 25 length units.
                value += 0.005f * differenceLength;

                //障碍物 随机部分 角度左右变化次数  
                if (LeftRightRotateIndex < LeftRightRotateCount && value > speciallevel + (partDistance / LeftRightRotateCount) * LeftRightRotateIndex
                && !LeftRightRotate[LeftRightRotateIndex - 1])
                {
                    rotateDirection = rotateDirection * -1;
                    LeftRightRotateIndex++;
                }
            }
            else
            {
                // Regular pieces get angle -1, which InitObstacle turns into a random spin; the +1
                // turns the 0-based candidate into a pool key.
                CreateObstacle(poolID + 1, value, -1);
                // The density factor is 1 + level/40, capped at 3: level 40 gives 2, and level 80
                // or higher gives 3. A larger factor means shorter gaps.
                float f = 1f + (level / 40f) > 3f ? 3f : 1f + (level / 40f);
                // poolID % 6 maps 0..17 onto the six spacings. For poolID 9: index 3 gives 0.025;
                // at level 40 on a 5000 track the next piece is 0.0125 further along.
                float ObstacleInterval = differenceLength * (LevelConfig.ObstacleInterval[poolID % obstacleOneTypeCount] / f);
                value += ObstacleInterval;
            }
            // Stops once the walk reaches 0.99, the relative position where ShowDoor puts the
            // gate.
            if (value >= 0.99f)
            {
                CreateTimer.Stop();
            }
        }, false, 0, 0.3f, -1);
    }
    /// <summary>
    /// 生成关卡
    /// </summary>
    /// <param name="level"></param>
    public void GenerateLevel(int level)
    {
        // Same placement rules as TimerToGenerateLevel, but the gate is shown at once and every
        // obstacle is placed in this call.
        PlayerController.instance.SetPosValue(0);
        ShowDoor();

        int v = Random.Range(1, 4);//随机pool对应的材质
        int specialPoolID = Random.Range(6 * v - 1, 6 * v + 1);//特殊障碍物
        UpdateUseObstacle(level);//生成障碍物池
        int poolID = useObstacle[Random.Range(0, useObstacle.Length)];
        //每一关的障碍数量
        int part = level / levelSection;
        int partCount = Random.Range(part + 3, part + 6);
        float partDistance = 1f / partCount;

        float speciallevel = Random.Range(1, partCount - 1) * partDistance;
        //List部分 左右移动随机次数
        int LeftRightRotateIndex = 1;
        int LeftRightRotateCount = Random.Range(2, 6);
        List<bool> LeftRightRotate = new List<bool>();
        for (int i = 0; i < LeftRightRotateCount; i++)
        {
            LeftRightRotate.Add(false);
        }

        //生成 障碍物
        float angleValue = 0;
        float value = 250 / CurrRoadData.myCurvySpline.Length;
        int rotateDirection = Random.Range(1, 3) == 1 ? 1 : -1;
        float differenceLength = 5000 / CurrRoadData.myCurvySpline.Length;

        //切换Type 当前随机的障碍物池
        int partIndex = 1;
        List<bool> ChangePart = new List<bool>();
        for (int i = 0; i < partCount; i++)
        {
            ChangePart.Add(false);
        }
        //OneType种障碍物
        int obstacleOneTypeCount = 6;
        //生成障碍物
        while (value < 0.99f)
        {

            //切换障碍物池
            if (value > partIndex * partDistance && !ChangePart[partIndex - 1])
            {
                // For partIndex == partCount the threshold is 1.0, above the 0.99 loop bound, so
                // ChangePart is never indexed past its last entry.
                ChangePart[partIndex - 1] = true;
                poolID = useObstacle[Random.Range(0, useObstacle.Length)];
                partIndex++;
            }

            if (value > speciallevel && value < speciallevel + partDistance)
            {
                float f = level < 15 ? 15 : level > 50 ? 50 : level;
                CreateObstacle(specialPoolID, value, angleValue += f * rotateDirection);
                value += 0.005f * differenceLength;

                //障碍物 随机部分 角度左右变化次数  
                if (LeftRightRotateIndex < LeftRightRotateCount && value > speciallevel + (partDistance / LeftRightRotateCount) * LeftRightRotateIndex
                && !LeftRightRotate[LeftRightRotateIndex - 1])
                {
                    rotateDirection = rotateDirection * -1;
                    LeftRightRotateIndex++;
                }
            }
            else
            {
                CreateObstacle(poolID + 1, value, -1);
                float f = 1f + (level / 40f) > 3f ? 3f : 1f + (level / 40f);
                float ObstacleInterval = differenceLength * (LevelConfig.ObstacleInterval[poolID % obstacleOneTypeCount] / f);
                value += ObstacleInterval;
            }

        }

    }
    #endregion

    #region create、回收 
    void OnObstacleEnabled(object obj)
    {
        (obj as Obstacle).gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the obstacle and moves it back to the origin before it waits in the pool.
    /// </summary>
    void OnObstacleDisabled(object obj)
    {
        GameObject obj1 = (obj as Obstacle).gameObject;
        obj1.SetActive(false);
        obj1.transform.position = Vector3.zero;
    }

    private void UpdateUseObstacle(int currLevel)
    {
        // Tiers of ten levels: levels 0..9 use the first set, 10..19 the second, and 80 and up the
        // last. Repeated IDs are drawn more often.
        int v = currLevel / 10;
        if (v < 1)
        {
            useObstacle = new int[] { 0, 1, 6, 7, 12, 13 };
        }
        else if (v < 2)
        {
            useObstacle = new int[] { 1, 2, 11, 16, 7, 8, 13 };
        }
        else if (v < 3)
        {
            useObstacle = new int[] { 2, 11, 16, 8, 14, 16 };
        }
        else if (v < 4)
        {
            useObstacle = new int[] { 2, 4, 5, 8, 10, 11, 14, 16 };
        }
        else if (v < 5)
        {
            useObstacle = new int[] { 2, 3, 4, 5, 8, 10, 11, 14, 16 };
        }
        else if (v < 6)
        {
            useObstacle = new int[] { 2, 3, 4, 5, 8, 9, 10, 11, 14, 16 };
        }
        else if (v < 7)
        {
            useObstacle = new int[] { 2, 3, 3, 4, 5, 8, 9, 10, 11, 14, 16, 17 };
        }
        else if (v < 8)
        {
            useObstacle = new int[] { 2, 3, 3, 4, 5, 8, 9, 9, 10, 11, 14, 15, 15, 16, 17 };
        }
        else
        {
            useObstacle = new int[] { 2, 3, 3, 3, 4, 5, 8, 9, 9, 9, 10, 11, 14, 15, 15, 15, 16, 17 };
        }
    }

    /// <summary>
    /// Takes a pool key 1..18. The material comes from the obstacle's modelType and the current
    /// skin, and the obstacle is parented under RoadManager and recorded for ClearLevel.
    /// </summary>
    private void CreateObstacle(int poolID, float point, float angle)
    {
        Obstacle obstacle = ObstaclePool[poolID].Get() as Obstacle;
        Material material = ObstacleMaterial[obstacle.modelType][materialIndex];
        obstacle.InitObstacle(CurrRoadData.myCurvySpline, material, point, RoadManager.instance.transform, poolID, angle);
        obstacles.Add(obstacle);
    }

    public void ClearLevel()
    {
        for (int i = 0; i < obstacles.Count; i++)
        {
            // Each obstacle goes back to the pool whose key InitObstacle stored on it.
            ObstaclePool[obstacles[i].poolID].Remove(obstacles[i]);
        }
        obstacles.Clear();
        doorBoxCollider.enabled = false;
        // Stops the timed placement and the pending gate so neither comes back after clearing.
        if (CreateTimer != null)
            CreateTimer.Stop();
        if (doorTimerObject != null)
            doorTimerObject.Stop();
    }
    #endregion

    #region 气球门
    public void ShowDoor()
    {
        // Parented under RoadManager like the obstacles, and placed at 0.99, the same end point
        // the generators stop at.
        doorGameObject.transform.SetParent(RoadManager.instance.transform);
        doorGameObject.SetActive(true);
        doorBoxCollider.enabled = true;
        doorMeshRenderer.material = DoorMaterial[materialIndex];
        doorSplineController.Spline = CurrRoadData.myCurvySpline;
        doorSplineController.RelativePosition = 0.99f;
        doorSplineController.InitialPosition = 0.99f;
    }
    #endregion

    #region 换肤
    public void UpdateSkyBox()
    {
        // Wraps over the three skyboxes: 0 to 1, 1 to 2, 2 to 0. LevelManager.OnInit calls this
        // once, so the first track uses index 1.
        materialIndex++;
        materialIndex = materialIndex == SkyBoxMaterial.Count ? 0 : materialIndex;
        mySkybox.material = SkyBoxMaterial[materialIndex];
        // Only the current road's mesh is recoloured, so RandomSpline must have run before this.
        CurrRoadData.myBuildVolumeMesh.SetMaterial(0, RoadMaterial[materialIndex]);
    }
    #endregion

    #region Other
    /// <summary>
    /// Pairs a track spline with the mesh builder whose material slot 0 UpdateSkyBox recolours.
    /// </summary>
    public class RoadData
    {
        public CurvySpline myCurvySpline;
        public BuildVolumeMesh myBuildVolumeMesh;
        public RoadData(CurvySpline curvySpline, BuildVolumeMesh buildVolumeMesh)
        {
            this.myCurvySpline = curvySpline;
            this.myBuildVolumeMesh = buildVolumeMesh;
        }
    }
    #endregion
}
