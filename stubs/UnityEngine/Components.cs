// Stand-in for Unity's engine (UnityEngine): the camera, render, collider, audio and animator
// components the game's scripts use, holding state only, and the Android player's Java bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
    }

    public class Material : Object
    {
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Plays nothing aloud: it keeps what it would play and whether it is playing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>
    /// A trigger plays the clip the host gave it: each event goes out by SendMessage to this
    /// GameObject when the clip reaches its time.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>
        /// Host only: the events of the clip each trigger plays, in time order.
        /// </summary>
        public Dictionary<string, AnimationEvent[]> clips = new Dictionary<string, AnimationEvent[]>();
        private AnimationEvent[] playing;
        private float time;

        public void SetTrigger(string name)
        {
            clips.TryGetValue(name, out playing);
            time = 0;
        }

        void Update()
        {
            if (playing == null)
            {
                return;
            }
            AnimationEvent[] clip = playing;
            float from = time;
            time += Time.deltaTime;
            if (time > clip[clip.Length - 1].time)
            {
                playing = null;
            }
            foreach (AnimationEvent animationEvent in clip)
            {
                if (animationEvent.time >= from && animationEvent.time < time)
                {
                    gameObject.SendMessage(animationEvent.functionName);
                }
            }
        }
    }

    /// <summary>
    /// Stand-in for the Android player's Java bridge: a call prints one line naming the class and
    /// method, and does nothing else.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        /// <summary>
        /// A static object field reads as an object of the same class.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            return (T)new AndroidJavaObject(className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("Android call: " + className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
