/*
 * Drives the player along a Curvy spline and owns its speed, the camera roll and the short
 * invincibility window. OnInit must run first, because it caches the camera root, camera and
 * SplineController that the other methods use. Speed changes go through SlowSpeedChange, which
 * keeps a single DOTween tween on SplineController.Speed. Game events such as start, hit, pause
 * and continue chain these tweens between GameData.staySpeed and GameData.startSpeed. OnUpdate
 * rolls the camera from input each frame and, while isCheckSpeed is set, shows the max-speed UI as
 * speed crosses three thresholds.
 */
using FluffyUnderware.Curvy.Controllers;
using Framework;
using DG.Tweening;
using UnityEngine;

public class PlayerController : MonoSingleton<PlayerController>
{
    private float unstoppableTime = 2.0f;                           //无敌时间

    private float partSpeed = (GameData.startSpeed - GameData.staySpeed)/3; //速度分割成的每块大小
    private bool[] partBool = new bool[3];                                  //判断速度的某个阶段有没有被达到
    private int partIndex = 0;                                              //判断第几阶段

    private Transform cameraRoot;
    private Camera camera;

    [HideInInspector] public SplineController splineController;             //样条线控制器

    public float pos;                                                       //角色移动距离

    [HideInInspector] public bool isCheckSpeed;                             //是否需要判断速度                                                   



    private float pauseSpeed;
    private Tweener speedChangeTweener;

    public void OnInit()
    {
        cameraRoot = transform.Find("CamereRoot");
        camera = cameraRoot.Find("Main Camera").GetComponent<Camera>();

        splineController = GetComponent<SplineController>();
        splineController.InitialPosition = GameData.playerStartPosValue;
        SetSpeed(GameData.staySpeed);
    }

    public void OnUpdate()
    {
        pos = splineController.Length; //角色移动距离

        //PC控制
        if (Input.GetKey(KeyCode.A))
        {
            // Keyboard keys apply whatever controlType is set to. Each one rolls the camera root
            // about its z-axis by a fixed step per frame.
            cameraRoot.eulerAngles += Vector3.forward * GameData.PcAngleSpeed * GameData.sensivity;
        }
        if (Input.GetKey(KeyCode.D))
        {
            cameraRoot.eulerAngles += Vector3.back * GameData.PcAngleSpeed * GameData.sensivity;
        }
        //手机重力控制
        if (GameData.controlType==1)
        {
            // A positive acceleration.x is subtracted, so tilting that way rolls the same way as
            // D.
            cameraRoot.eulerAngles -= Vector3.forward * Input.acceleration.x * GameData.PhoneAngleSpeed * GameData.sensivity;
        }
        //手机按钮控制
        else if (GameData.controlType == 2)
        {
            // OnGameOver and OnGameSuccess clear isLeft and isRight, so a held button stops
            // rolling the camera after the run ends.
            if(GameData.isLeft)
            cameraRoot.eulerAngles += Vector3.forward * GameData.PcAngleSpeed * GameData.sensivity;
            if(GameData.isRight)
            cameraRoot.eulerAngles += Vector3.back * GameData.PcAngleSpeed * GameData.sensivity;
        }

        if (isCheckSpeed)
            CheckSpeed();
    }

    //检查速度特效
    void CheckSpeed()
    {
        // Example with staySpeed 10 and startSpeed 40: partSpeed is 10, so the thresholds are 20,
        // 30 and 40, and the +2 margin fires them above 18, 28 and 38. partIndex is clamped at 2
        // and partBool[2] stays true, so nothing fires after the third threshold until
        // ResetSpeedValue.
        if (splineController.Speed+2 > GameData.staySpeed + (partIndex + 1) * partSpeed && !partBool[partIndex])
        {
            partBool[partIndex] = true;
            partIndex++;
            partIndex = partIndex > 2 ? 2 : partIndex;
            MonoSingleton<UIManager>.instance.ShowMaxSpeedUI();
        }
    }


    //退出无敌特效
    public void ExitUnstoppable()
    {
        MonoSingleton<UIManager>.instance.OnFadeUnstoppableImages();
        // The flag is set at once, and the timer below clears it after unstoppableTime seconds.
        GameData.isInvincible = true;

        // The variable is declared before it is assigned so the callback can stop its own timer
        // through the captured variable.
        TimerObject timerObject =null;
        timerObject = TimerSystem.Start( (obj) =>
         {
             MonoSingleton<UIManager>.instance.HideUnstoppable();
             GameData.isInvincible = false;
             timerObject.Stop(false);        
         }, false,unstoppableTime );  
    }

    //1次处理
    public void OneChanceDeal()
    {
        // isMaxSpeed stays false during the ramp, so a hit while not invincible before the second
        // tween completes goes to FailDealWith in PlayerTrigger.
        GameData.isMaxSpeed = false;
        GameData.isStart = true;
        SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, () => 
        {
            isCheckSpeed = true;
            // This runs only after the slowdown to staySpeed has completed.
            SlowSpeedChange(GameData.startSpeed, GameData.startSpeedTargetTime,()=> 
            {
                GameData.isMaxSpeed = true;
            });
        });
    }
    //短的无敌处理
    public void ShortUnstoppable()
    {
        MonoSingleton<UIManager>.instance.ShowUnstoppable();
        ExitUnstoppable();
    }
    //失败处理
    public void FailDealWith()
    {
        MonoSingleton<UIManager>.instance.Shine();
        MonoSingleton<CreateLevel>.instance.ClearLevel();
        // GAME_OVER is broadcast only once the slowdown finishes. If another SlowSpeedChange
        // starts first, this callback is lost with the killed tween.
        SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, () => 
        {
            EventSystem.Broadcast(EventDefine.GAME_OVER.GetHashCode());
        });
    }

    //重置速度阶段标志
    public void ResetSpeedValue()
    {
        partBool = new bool[3];
        partIndex = 0;
    }


    public void OnGameStart()
    {
        //一开始的无敌阶段
        ExitUnstoppable();

        SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, () => 
        {
            SlowSpeedChange(GameData.startSpeed, GameData.startSpeedTargetTime, () =>
            {
                GameData.isMaxSpeed = true; //进入最大速度
            });       
        });

        // This is read straight away, before the tweens have moved the player, so it records the
        // current position as the first refresh reference.
        GameData.playerStartPosValue = GetRelativePosition();
        isCheckSpeed = true;
    }

    public void OnGamePause()
    {
        MonoSingleton<UIManager>.instance.HideMaxSpeedUI(true);
        // Killing the tween stops it writing Speed while paused, and its OnComplete callback is
        // not called.
        if (speedChangeTweener != null)
            speedChangeTweener.Kill();

        pauseSpeed = splineController.Speed;
        SetSpeed(0);
    }

    public void OnGameContinue()
    {
        MonoSingleton<UIManager>.instance.OnContinueUI();
        SetSpeed(pauseSpeed);
        // The duration is scaled by the speed still to gain: startSpeed 40, pauseSpeed 10 and
        // startSpeedTargetTime 3 give 3 × 30/40 = 2.25 s.
        SlowSpeedChange(GameData.startSpeed, GameData.startSpeedTargetTime * ((GameData.startSpeed - pauseSpeed) / GameData.startSpeed),()=> {
            GameData.isMaxSpeed = true;
        } );
    }
    public void OnGameOver()
    {
        GameData.isLeft = false;
        GameData.isRight = false;
    }

    public void OnGameSuccess()
    {
        SlowSpeedChange(GameData.staySpeed, GameData.staySpeedTargetTime, null);
        GameData.isLeft = false;
        GameData.isRight = false;
    }

    private void SetSpeed(float speed)
    {
        splineController.Speed = speed;
    }

    public void SetPosValue(float posValue)
    {
        splineController.RelativePosition = posValue;
    }

    public float GetRelativePosition()
    {
        return splineController.RelativePosition;
    }

    public void SlowSpeedChange(float changeSpeed,float duration = 1,System.Action speedChangeComplete = null)
    {
        // GameData.speed holds the target at once, not the current tweened speed.
        GameData.speed = changeSpeed;

        // Only one tween drives Speed at a time. DOTween's Kill skips OnComplete by default, so
        // any pending callback chain from an earlier call is dropped.
        if (speedChangeTweener != null)
            speedChangeTweener.Kill();

        speedChangeTweener = DOTween.To(() => splineController.Speed, value => splineController.Speed = value, changeSpeed, duration).SetAutoKill();
        speedChangeTweener.SetEase(Ease.Linear);

        if (speedChangeComplete!=null)
        speedChangeTweener.OnComplete(()=> { speedChangeComplete(); });      
    }

    private void Invincible()//无敌
    {
        GameData.isInvincible = true;

     
    }

    private void NoInvincible()
    {
        GameData.isInvincible = false;
    }

    public void SetPlayerRoad(FluffyUnderware.Curvy.CurvySpline spline)
    {
        splineController.Spline = spline;
    }

    //摄像机抖动
    public void CameraShake()
    {
        // DOTween shake with a 0.5 s duration, strength 0.5, vibrato 50 and randomness 90.
        camera.DOShakePosition(0.5f, 0.5f, 50, 90);
    }
}
