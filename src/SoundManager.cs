/*
 * Plays sound effects and music from a fixed set of clips, reusing SoundObject instances through
 * an object pool. InitSoundManager loads the clips and the on/off settings, and must run before
 * Play. Play takes a pooled object, starts the clip and, for non-looping clips, stops it after the
 * clip's length. Stopping fires onStopEvent, which OnSoundStop uses to put the object back in the
 * pool.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{
    public readonly string Sound_Click = "click";
    public readonly string levelSelect = "levelSelect";

    public readonly string Speed_Up = "Speed_Up";
    public readonly string Collision_Obs = "collisionObs";
    public readonly string unstoppable = "unstoppable";
    public readonly string passDoor = "passDoor";
    public readonly string levelChange = "levelChange";

    public readonly string BGM = "bgm";

    SoundObject bgmSoundObject;

    public bool isOpenMusic;
    public bool isOpenSound;

    Dictionary<string, AudioClip> AllAudioClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// The hooks are static because a field initializer cannot reference instance members; they
    /// reach the instance through MonoSingleton.
    /// </summary>
    ObjectPool m_SoundPool = new ObjectPool(OnSoundConstruct, OnSoundDestroy, OnSoundEnabled, OnSoundDisabled);
    
    
    public void InitSoundManager()
    {            
        AllAudioClips.Add(Sound_Click, Resources.Load<AudioClip>("Music/click"));
        AllAudioClips.Add(Speed_Up, Resources.Load<AudioClip>("Music/Speed_Up"));
        AllAudioClips.Add(Collision_Obs, Resources.Load<AudioClip>("Music/collisionObs"));
        AllAudioClips.Add(unstoppable, Resources.Load<AudioClip>("Music/unstoppable"));
        AllAudioClips.Add(BGM, Resources.Load<AudioClip>("Music/bgm"));
        AllAudioClips.Add(levelSelect, Resources.Load<AudioClip>("Music/levelSelect"));
        AllAudioClips.Add(passDoor, Resources.Load<AudioClip>("Music/passDoor"));
        AllAudioClips.Add(levelChange, Resources.Load<AudioClip>("Music/levelChange"));

        // Both settings default to on when no value has been saved.
        isOpenSound = PlayerPrefs.GetInt("isOpenSound",1)==1;
        isOpenMusic = PlayerPrefs.GetInt("isOpenMusic", 1) == 1;
        //播放背景音乐
        if (isOpenMusic)
            Play(BGM, 1, 0.5f,true);          
    }

    public void Play(string name, int type = 0, float volume = 1f, bool loop = false)
    {

        // Type 0 is gated by the sound setting and type 1 by the music setting; any other value
        // always plays.
        if (type == 0 && !isOpenSound)
            return;
        if (type == 1 && !isOpenMusic)
            return;
        //用对象池池子存起来,播放完的话停了再回收掉
        SoundObject soundObject = MonoSingleton<SoundManager>.instance.m_SoundPool.Get() as SoundObject;
        if (name == BGM)
            bgmSoundObject = soundObject;
        // A name with no loaded clip throws here.
        soundObject.Play(AllAudioClips[name], volume, loop);
        //不是背景音乐,也不是循环音乐的话会计时算时间播放音乐
        if (!loop)
        {
            TimerObject timerObject = null;
            timerObject = TimerSystem.Start((object obj) =>
            {
                soundObject.Stop(false);
                timerObject.Stop(false);
            }, false,AllAudioClips[name].length);
        }
    }

    public void StopBGM()
    {
        // BGM must have been played first, because only Play sets bgmSoundObject.
        bgmSoundObject.Stop(false);
    }

    static object OnSoundConstruct()
    {
        GameObject go = new GameObject();
        go.transform.SetParent(MonoSingleton<SoundManager>.instance.transform, false);
        return go.AddComponent<SoundObject>();
    }

    static void OnSoundDestroy(object obj)
    {
        (obj as SoundObject).Stop(true);
    }

    /// <summary>
    /// Subscribes the return-to-pool handler each time an object is handed out.
    /// </summary>
    static void OnSoundEnabled(object obj)
    {
        (obj as SoundObject).onStopEvent += OnSoundStop;
    }

    static void OnSoundDisabled(object obj)
    {

    }

    static void OnSoundStop(SoundObject soundObject)
    {
        MonoSingleton<SoundManager>.instance.m_SoundPool.Remove(soundObject);
    }
}
