// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip and enums): shows nothing, but prepares, starts and reaches the loop point on the frame loop; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }

    public class VideoClip : Object
    {
        /// <summary>Seconds (0 for a blank clip; the player then plays its default length).</summary>
        public double length { get; set; }
        /// <summary>
        /// Unity's VideoClip reads its length, frame rate, size and path from the imported file and
        /// exposes them read-only; in this stub they are settable, the frame rate starts at 30 and
        /// frameCount is computed from length times frame rate.
        /// </summary>
        public double frameRate { get; set; } = 30.0;
        public ulong frameCount { get { return (ulong)Math.Round(length * frameRate); } }
        public uint width { get; set; }
        public uint height { get; set; }
        public string originalPath { get; set; }
    }

    /// <summary>
    /// Prepare completes on the next frame (prepareCompleted). Play starts on the next frame (started), time then
    /// advances with Time.deltaTime, and when it reaches the clip's length (DefaultLength seconds when there is no
    /// clip or the clip has no length) loopPointReached is raised: a looping player starts over, another stops.
    /// Setting frame (e.g. to clip.frameCount) jumps there.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>Seconds a player without a clip length plays for.</summary>
        public static double DefaultLength = 1.0;

        private static readonly List<VideoPlayer> s_active = new List<VideoPlayer>();

        static VideoPlayer()
        {
            EngineLoop.OnUpdate += UpdateAll;
            EngineLoop.OnReset += () => { lock (s_active) s_active.Clear(); };
        }

        private bool m_PreparePending;
        private bool m_StartPending;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;

        public VideoSource source { get; set; }
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        /// <summary>
        /// Unity starts playback on its own when playOnAwake is true; this stub keeps the flag but
        /// ignores it, so nothing plays until Play is called.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public double time { get; set; }

        public double length
        {
            get
            {
                double l = clip != null ? clip.length : 0.0;
                return l > 0.0 ? l : DefaultLength;
            }
        }

        public float frameRate
        {
            get { return clip != null && clip.frameRate > 0.0 ? (float)clip.frameRate : 30f; }
        }

        public ulong frameCount { get { return (ulong)Math.Round(length * frameRate); } }

        public long frame
        {
            get { return (long)(time * frameRate); }
            set { time = value / (double)frameRate; }
        }

        public void Prepare()
        {
            if (isPrepared) return;
            m_PreparePending = true;
            Track();
        }

        public void Play()
        {
            if (isPlaying) return;
            if (isPaused)
            {
                isPaused = false;
                isPlaying = true;
                return;
            }
            if (!isPrepared) m_PreparePending = true;
            m_StartPending = true;
            isPlaying = true;
            Track();
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            isPaused = true;
        }

        public void Stop()
        {
            isPlaying = false;
            isPaused = false;
            isPrepared = false;
            m_PreparePending = false;
            m_StartPending = false;
            time = 0.0;
            lock (s_active) s_active.Remove(this);
        }

        private void Track()
        {
            lock (s_active)
            {
                if (!s_active.Contains(this)) s_active.Add(this);
            }
        }

        private static void UpdateAll()
        {
            VideoPlayer[] players;
            lock (s_active) players = s_active.ToArray();
            foreach (VideoPlayer p in players)
            {
                if (p == null)
                {
                    lock (s_active) s_active.Remove(p);
                    continue;
                }
                p.Step();
            }
        }

        private void Step()
        {
            if (m_PreparePending)
            {
                m_PreparePending = false;
                isPrepared = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!isPlaying) return;
            if (m_StartPending)
            {
                m_StartPending = false;
                started?.Invoke(this);
                return;
            }
            time += Time.deltaTime * playbackSpeed;
            if (time >= length)
            {
                if (isLooping)
                {
                    time = 0.0;
                }
                else
                {
                    time = length;
                    isPlaying = false;
                    lock (s_active) s_active.Remove(this);
                }
                loopPointReached?.Invoke(this);
            }
        }
    }
}
