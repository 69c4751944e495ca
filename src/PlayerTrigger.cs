/*
 * Reacts to the player's collider entering obstacles and the finish, and to it leaving refresh
 * triggers, but only while GameData.isStart is set and isPause is not. Each reaction calls into
 * PlayerController, CreateLevel, SoundManager or the event system.
 */
using FluffyUnderware.Curvy.Controllers;
using Framework;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        //判断是否开始且游戏没有暂停
        if (GameData.isStart && !GameData.isPause )
        {
            if (other.tag == "Obstacle")
            {
                MonoSingleton<SoundManager>.instance.Play(MonoSingleton<SoundManager>.instance.Collision_Obs,0,1.0f);
                MonoSingleton<PlayerController>.instance.CameraShake();
                // Any obstacle hit stops the max-speed check; OneChanceDeal turns it back on after
                // the slowdown.
                MonoSingleton<PlayerController>.instance.isCheckSpeed = false;
                MonoSingleton<UIManager>.instance.HideMaxSpeedUI(false);
                               

                //无敌的时候直接进入下一轮
                if (GameData.isInvincible)
                {
                    // While invincible, a hit costs nothing beyond the slowdown and
                    // re-acceleration.
                    MonoSingleton<PlayerController>.instance.OneChanceDeal();
                    return;
                }
                //在最大速度碰撞障碍的时候
                if (GameData.isMaxSpeed)
                {
                    // A hit at full speed is survived and grants a fresh invincibility window; at
                    // any lower speed the run ends.
                    MonoSingleton<PlayerController>.instance.ExitUnstoppable();
                    MonoSingleton<PlayerController>.instance.OneChanceDeal();
                }
                else
                {
                    MonoSingleton<PlayerController>.instance.FailDealWith();
                }
            }

            if (other.tag=="Over")
            {
                MonoSingleton<SoundManager>.instance.Play(MonoSingleton<SoundManager>.instance.passDoor,0,1.0f);
                MonoSingleton<CreateLevel>.instance.ClearLevel();
                MonoSingleton<PlayerController>.instance.isCheckSpeed = false;
                EventSystem.Broadcast(EventDefine.GAME_SUCCESS.GetHashCode());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(GameData.isStart && !GameData.isPause)
        {
            if(other.tag == "RefreshTrigger")     
            {
                // These are captured before playerStartPosValue is overwritten. Element 0 is the
                // previous refresh position and element 1 the current one, which
                // RoadManager.OnRefreshRoad reads as its range.
                float[] values = { GameData.playerStartPosValue, MonoSingleton<PlayerController>.instance.GetRelativePosition() };

                EventSystem.Broadcast(EventDefine.REFRESH_ROAD.GetHashCode(), values);  
                GameData.playerStartPosValue = MonoSingleton<PlayerController>.instance.GetRelativePosition();
            }
        }
    }

    private void NoInvincible()
    {
        GameData.isInvincible = false;
    }
}
