using System;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// Plays one clip on its AudioSource.
    /// </summary>
    public class SoundObject : MonoBehaviour
    {
        /// <summary>
        /// Raised once by the next Stop; the subscribers are dropped after it.
        /// </summary>
        public event Action<SoundObject> onStopEvent;
        private AudioSource audioSource;

        public void Play(AudioClip clip, float volume, bool loop)
        {
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.loop = loop;
            audioSource.Play();
        }

        /// <summary>
        /// Stops the sound and raises onStopEvent; with destroy the GameObject goes too.
        /// </summary>
        public void Stop(bool destroy)
        {
            audioSource.Stop();
            Action<SoundObject> stopEvent = onStopEvent;
            onStopEvent = null;
            if (stopEvent != null)
            {
                stopEvent(this);
            }
            if (destroy)
            {
                Destroy(gameObject);
            }
        }
    }
}
