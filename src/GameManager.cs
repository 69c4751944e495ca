/*
 * Boots the game and reacts to its lifecycle events. OnInit loads saved settings into GameData,
 * initialises the player, level and UI in that order, and registers handlers keyed by each
 * EventDefine value's hash code. The handlers flip GameData's run flags and forward each phase to
 * PlayerController, LevelManager, UIManager and CreateLevel. OnUpdate drives the player and UI
 * only while a run is started and not paused.
 */
using Framework;
using UnityEngine;

public class GameManager : MonoSingleton<GameManager>
{
    public void OnInit()
    {
        GameData.maxDistance = PlayerPrefs.GetFloat("maxDistance");
        //初始敏感度
        if (PlayerPrefs.GetFloat("Sensivity") == 0)
        {
            // PlayerPrefs.GetFloat returns 0 for a missing key, so a first launch and a stored 0
            // both set sensitivity to 1.
            PlayerPrefs.SetFloat("Sensivity", 1f);
            GameData.sensivity = PlayerPrefs.GetFloat("Sensivity");
        }

        #region 初始化游戏数据
        GameData.distance = PlayerPrefs.GetFloat("Distance");
        GameData.sensivity = PlayerPrefs.GetFloat("Sensivity");
        GameData.controlType = PlayerPrefs.GetInt("ControlType");
        GameData.maxLevel = PlayerPrefs.GetInt("maxLevel", 0);
        #endregion

        // The player is set up first, then LevelManager, which picks a track and passes it to the
        // player.
        PlayerController.instance.OnInit();
        //生成第一张地图，赛道属性，初始背景
        LevelManager.instance.OnInit();

        //初始化UI启动界面
        UIManager.instance.Init();

        #region 注册事件监听
      
        EventSystem.Register(EventDefine.GAME_START.GetHashCode(), OnGameStart);
        EventSystem.Register(EventDefine.GAME_LEVELUP.GetHashCode(), OnGameLevelUp);
        EventSystem.Register(EventDefine.GAME_PAUSE.GetHashCode(), OnGamePause);
        EventSystem.Register(EventDefine.GAME_CONTINUE.GetHashCode(), OnGameContinue);
        EventSystem.Register(EventDefine.GAME_OVER.GetHashCode(), OnGameOver);
        EventSystem.Register(EventDefine.GAME_SUCCESS.GetHashCode(), OnGameSuccess);
        #endregion
    }

    public void OnUpdate()
    {
        if (!GameData.isPause && GameData.isStart)
        {
            //角度偏移
            PlayerController.instance.OnUpdate();
            UIManager.instance.OnUpdate();
        }
    }

    void OnGameStart(object msg)
    {
        LevelManager.instance.OnGameStart();//生成赛道

        PlayerController.instance.OnGameStart();

        // The UI takes the saved level; obstacles then appear one per timer tick while the run is
        // already active.
        UIManager.instance.currLevel = LevelManager.instance.CurrLevel;
        //开始计时生成
        CreateLevel.instance.TimerToGenerateLevel(LevelManager.instance.CurrLevel);
        GameData.isStart = true;
        GameData.isMaxSpeed = false;
        GameData.speedLevel = 0;

        GameData.distance = 0;
    }

    void OnGamePause(object msg)
    {
        PlayerController.instance.OnGamePause();
        GameData.isPause = true;
    }

    void OnGameContinue(object msg)
    {
        PlayerController.instance.OnGameContinue();
        GameData.isPause = false;
    }

    void OnGameLevelUp(object msg)
    {
        GameData.level++;//关卡+1
    }

    void OnGameOver(object msg)
    {
        SaveMaxDistance();
        PlayerPrefs.SetFloat("Distance", GameData.distance);
        GameData.distance = 0;
        GameData.isStart = false;
        GameData.isPause = false;
        GameData.speedLevel = 1;

        GameData.maxSpeedTime = 0;
        GameData.speed = 0;
        UIManager.instance.OnGameOver();
        PlayerController.instance.OnGameOver();
    }

    /// <summary>
    /// Same reset as OnGameOver, after which LevelManager advances and saves the level.
    /// </summary>
    void OnGameSuccess(object msg)
    {
        SaveMaxDistance();
        PlayerPrefs.SetFloat("Distance", GameData.distance);
        GameData.distance = 0;
        GameData.isStart = false;
        GameData.isPause = false;
        GameData.speedLevel = 1;

        GameData.maxSpeedTime = 0;
        GameData.speed = 0;

        PlayerController.instance.OnGameSuccess();
        LevelManager.instance.OnGameSuccess();
        UIManager.instance.OnGameSuccess();
    }

    public void OnDestroy()
    {
    }

    void SaveMaxDistance()
    {
        // Holds this run's distance only until the comparison. With 120 stored, a run of 150 saves
        // 150 and a run of 90 keeps 120; both cases then reload the stored best.
        GameData.maxDistance = GameData.distance;
        float currDistance = PlayerPrefs.GetFloat("maxDistance");
        if (currDistance < GameData.maxDistance)
        {
            PlayerPrefs.SetFloat("maxDistance", GameData.distance);
            PlayerPrefs.Save();
        }
        GameData.maxDistance = PlayerPrefs.GetFloat("maxDistance");
    }
}
