// Stand-in for spine-csharp's AnimationState and TrackEntry (tracks, time, completion callbacks); own code written from the game's calls.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }
    }

    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        internal float trackLast;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        /// <summary>Animation time of the last update; -1 before the first.</summary>
        public float AnimationLast { get; set; } = -1;
        /// <summary>
        /// Stored but never read by Update here; in spine-csharp, a track whose time passes
        /// TrackEnd is cleared.
        /// </summary>
        public float TrackEnd { get; set; } = float.MaxValue;
        public float TimeScale { get; set; } = 1;
    }

    /// <summary>
    /// Tracks of entries. Update(delta) advances their time; an event key the time passes raises Event, then a track
    /// whose time crosses the animation's duration raises Complete (once per loop when looping; once when not, and
    /// then stays on its last frame until replaced or cleared, as Spine does).
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; private set; }
        public float TimeScale { get; set; } = 1;

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new System.ArgumentException("Animation not found: " + animationName, "animationName");
            }
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry { Animation = animation, TrackIndex = trackIndex, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            // Only empties the slot and raises nothing, whereas spine-csharp's ClearTrack reports
            // the removed entry through its End event.
            if (trackIndex >= 0 && trackIndex < tracks.Count)
            {
                tracks[trackIndex] = null;
            }
        }

        /// <summary>Advances every track by delta seconds (times this state's and the entry's TimeScale), then raises the completions.</summary>
        public void Update(float delta)
        {
            List<TrackEntry> completed = null;
            List<KeyValuePair<TrackEntry, Event>> fired = null;
            foreach (TrackEntry entry in tracks.ToArray())
            {
                if (entry == null)
                {
                    continue;
                }
                entry.trackLast = entry.TrackTime;
                if (entry.TrackTime < float.MaxValue)
                {
                    entry.TrackTime += delta * TimeScale * entry.TimeScale;
                }
                float duration = entry.Animation.Duration;
                float end = entry.Loop ? entry.TrackTime : System.Math.Min(entry.TrackTime, duration);
                for (int loop = duration > 0 ? (int)(entry.trackLast / duration) : 0; duration > 0 && loop * duration <= end; loop++)
                {
                    foreach (Event e in entry.Animation.Events)
                    {
                        float at = loop * duration + e.Time;
                        if (at > entry.trackLast && at <= end)
                        {
                            (fired ?? (fired = new List<KeyValuePair<TrackEntry, Event>>())).Add(new KeyValuePair<TrackEntry, Event>(entry, e));
                        }
                    }
                }
                bool complete;
                if (entry.Loop)
                {
                    complete = duration <= 0
                        || System.Math.Floor((double)entry.TrackTime / duration) > System.Math.Floor((double)entry.trackLast / duration)
                        || (entry.AnimationLast < 0 && entry.TrackTime >= duration);
                    entry.AnimationLast = duration <= 0 ? 0 : (float)((double)entry.TrackTime % duration);
                }
                else
                {
                    complete = entry.TrackTime >= duration && entry.AnimationLast < duration;
                    entry.AnimationLast = entry.TrackTime < duration ? entry.TrackTime : duration;
                }
                if (complete)
                {
                    (completed ?? (completed = new List<TrackEntry>())).Add(entry);
                }
            }
            // Event and Complete are raised from Update itself, since there is no Apply here;
            // spine-csharp queues them and raises them when Apply(skeleton) runs.
            for (int i = 0; fired != null && i < fired.Count; i++)
            {
                if (Event != null && GetCurrent(fired[i].Key.TrackIndex) == fired[i].Key)
                {
                    Event(fired[i].Key, fired[i].Value);
                }
            }
            if (completed != null && Complete != null)
            {
                foreach (TrackEntry entry in completed)
                {
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                }
            }
        }
    }
}
