// Stand-in for spine-csharp's skeleton model (Skeleton, SkeletonData, Bone, Slot, attachments, timelines); own code written from the game's calls.
// The art's timings (animation durations, event keys, when a bounding box shows, the boxes' sizes) come from the data
// file Resources/Spine.json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Spine
{
    /// <summary>A list whose backing array the callers read directly (Items).</summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                System.Array.Resize(ref Items, Count == 0 ? 4 : Count * 2);
            }
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public interface IUpdatable
    {
        void Update();
    }

    public interface Timeline
    {
    }

    public abstract class CurveTimeline : Timeline
    {
        /// <summary>Curves are not loaded: every segment is linear.</summary>
        public float GetCurvePercent(int frameIndex, float percent)
        {
            return percent < 0 ? 0 : (percent > 1 ? 1 : percent);
        }
    }

    public class TranslateTimeline : CurveTimeline
    {
        public int BoneIndex { get; set; }
        public float[] Frames { get; set; } = new float[0];
    }

    public class AttachmentTimeline : Timeline
    {
        public int SlotIndex { get; set; }
        public float[] Frames { get; set; } = new float[0];
        public string[] AttachmentNames { get; set; } = new string[0];
    }

    /// <summary>An animation: a name, a duration, its event keys and the time spans in which a slot shows its box.</summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
        public ExposedList<Timeline> Timelines { get; } = new ExposedList<Timeline>();
        internal readonly List<Event> Events = new List<Event>();
        internal readonly Dictionary<string, float[]> Shown = new Dictionary<string, float[]>();
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
    }

    public abstract class Attachment
    {
        protected Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class BoundingBoxAttachment : Attachment
    {
        public BoundingBoxAttachment(string name) : base(name)
        {
        }

        /// <summary>Width and height of the box, centred on its bone.</summary>
        internal float[] Size = { 1f, 1f };
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class BoneData
    {
        public BoneData(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
    }

    /// <summary>A bone: pose values are held; world values stay at the skeleton origin (playback is inert).</summary>
    public class Bone : IUpdatable
    {
        public Bone(BoneData data)
        {
            Data = data;
        }

        public BoneData Data { get; private set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float WorldX { get; set; }
        public float WorldY { get; set; }
        public float WorldRotationX { get; set; }

        public void Update()
        {
        }
    }

    public class Slot
    {
        public Slot(string name, Bone bone)
        {
            Name = name;
            Bone = bone;
        }

        public string Name { get; private set; }
        public Bone Bone { get; private set; }
        public Attachment Attachment { get; set; }
        internal Dictionary<string, Attachment> attachments = new Dictionary<string, Attachment>();
        internal Attachment setup;
    }

    /// <summary>
    /// Skeleton data: every animation name exists. Its duration (else "duration", 1 s), its event keys and the spans in
    /// which a slot shows its bounding box come from Resources/Spine.json's "animations" entry of that name (a name
    /// with a weapon suffix, "attack@dagger", falls back to the entry before the '@'); "boxes" sizes the boxes.
    /// </summary>
    public class SkeletonData
    {
        /// <summary>Bones every skeleton has (the game looks up the weapon bones); other names are created on lookup.</summary>
        public static readonly string[] DefaultBones = { "root", "Weapon_", "Weapon_2" };

        private static JObject s_art;
        private static string s_artPath;

        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public float Width { get; set; }
        public float Height { get; set; }

        internal static JObject Art
        {
            get
            {
                string path = Path.Combine(UnityEngine.EngineLoop.ResourcesPath, "Spine.json");
                if (s_art == null || s_artPath != path)
                {
                    s_artPath = path;
                    s_art = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return s_art;
            }
        }

        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                return null;
            }
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                JToken data = Art["animations"]?[animationName] ?? Art["animations"]?[animationName.Split('@')[0]];
                animation = new Animation(animationName, (float?)data?["duration"] ?? (float?)Art["duration"] ?? 1f);
                foreach (JProperty e in (data?["events"] as JObject)?.Properties() ?? new JProperty[0])
                {
                    animation.Events.Add(new Event((float)e.Value, new EventData(e.Name)));
                }
                foreach (JProperty shown in (data?["show"] as JObject)?.Properties() ?? new JProperty[0])
                {
                    animation.Shown[shown.Name] = shown.Value.ToObject<float[]>();
                }
                animations[animationName] = animation;
            }
            return animation;
        }
    }

    /// <summary>
    /// A skeleton: bones, slots (hitBox shows its bounding box, attackBox holds one hidden), skin, flip and colour.
    /// </summary>
    public class Skeleton
    {
        private readonly List<Bone> bones = new List<Bone>();

        internal object Owner;

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (string name in SkeletonData.DefaultBones)
            {
                AddBone(name);
            }
            AddBoxSlot("hitBox", true);
            AddBoxSlot("attackBox", false);
            Skin = new Skin("default");
        }

        public SkeletonData Data { get; private set; }
        public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();
        public ExposedList<IUpdatable> UpdateCacheList { get; } = new ExposedList<IUpdatable>();
        public Bone RootBone { get { return bones[0]; } }
        public Skin Skin { get; set; }
        public bool FlipX { get; set; }
        public float R { get; set; } = 1;
        public float G { get; set; } = 1;
        public float B { get; set; } = 1;
        public float A { get; set; } = 1;

        private Bone AddBone(string name)
        {
            Bone bone = new Bone(new BoneData(bones.Count, name));
            bones.Add(bone);
            UpdateCacheList.Add(bone);
            return bone;
        }

        private void AddBoxSlot(string name, bool shown)
        {
            Slot slot = new Slot(name, RootBone);
            BoundingBoxAttachment box = new BoundingBoxAttachment(name);
            box.Size = SkeletonData.Art["boxes"]?[name]?.ToObject<float[]>() ?? box.Size;
            slot.attachments[name] = box;
            slot.Attachment = shown ? box : null;
            slot.setup = slot.Attachment;
            Slots.Add(slot);
        }

        /// <summary>Shows each slot's box as the animation keys it at this time (the setup pose where it keys nothing).</summary>
        internal void Apply(Animation animation, float time)
        {
            foreach (Slot slot in Slots)
            {
                float[] span;
                if (animation != null && animation.Shown.TryGetValue(slot.Name, out span))
                {
                    slot.Attachment = time >= span[0] && time <= span[1] ? slot.attachments[slot.Name] : null;
                }
                else
                {
                    slot.Attachment = slot.setup;
                }
            }
        }

        /// <summary>Any bone name is found: a bone not yet known is added under the root.</summary>
        public Bone FindBone(string boneName)
        {
            if (string.IsNullOrEmpty(boneName))
            {
                return null;
            }
            foreach (Bone bone in bones)
            {
                if (bone.Data.Name == boneName)
                {
                    return bone;
                }
            }
            return AddBone(boneName);
        }

        public int FindBoneIndex(string boneName)
        {
            Bone bone = FindBone(boneName);
            return bone == null ? -1 : bone.Data.Index;
        }

        public int FindSlotIndex(string slotName)
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                if (Slots.Items[i].Name == slotName)
                {
                    return i;
                }
            }
            return -1;
        }

        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (slotIndex < 0 || slotIndex >= Slots.Count)
            {
                return null;
            }
            Attachment attachment;
            Slots.Items[slotIndex].attachments.TryGetValue(attachmentName, out attachment);
            return attachment;
        }

        public void SetSkin(string skinName)
        {
            Skin = new Skin(skinName);
        }
    }
}
