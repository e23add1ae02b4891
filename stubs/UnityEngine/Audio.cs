// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: silent, they hold values and the playing state; own code written from the game's calls.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }

    /// <summary>isPlaying follows Play/Pause/UnPause/Stop (a clip never ends on its own).</summary>
    public class AudioSource : Behaviour
    {
        private bool m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            m_Paused = false;
            time = 0f;
        }

        /// <summary>
        /// Both delays are ignored in this stub, so playback starts at once, unlike Unity, where
        /// the clip starts only after the delay has passed.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                isPlaying = true;
                m_Paused = false;
            }
        }

        public void Stop()
        {
            isPlaying = false;
            m_Paused = false;
            time = 0f;
        }

        /// <summary>
        /// In this stub a one-shot plays nothing and leaves isPlaying and time as they were, unlike
        /// Unity, which plays the clip over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        /// <summary>
        /// This stub creates nothing, unlike Unity, which spawns a temporary object that plays the
        /// clip at that position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            EngineLoop.OnReset += () =>
            {
                volume = 1f;
                pause = false;
            };
        }

        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
