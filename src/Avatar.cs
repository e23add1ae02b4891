/*
 * Drives a Spine SkeletonAnimation for one character: it plays animations on tracks, turns the
 * root bone's translation into movement of this transform, keeps child transforms on bones, and
 * switches PolygonCollider2D hit and attack boxes built from bounding-box attachments. Initialize
 * must run before anything else, because it hooks the Spine Complete, Event, UpdateLocal and
 * UpdateComplete callbacks and creates the root-motion tracker. Spine events and completions are
 * queued during the update and dispatched at the end of OnSkelUpdateComplete, after bones, root
 * motion and colliders have been updated. Play on track 0 restarts the root-motion and collider
 * trackers. Stop, or the completion of a non-looping track 0, applies the remaining motion and
 * halts them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;
using Animation = Spine.Animation;
using Bone = Spine.Bone;
using BoundingBoxAttachment = Spine.BoundingBoxAttachment;
using Attachment = Spine.Attachment;
using AttachmentTimeline = Spine.AttachmentTimeline;
using Skeleton = Spine.Skeleton;
using Slot = Spine.Slot;
using TrackEntry = Spine.TrackEntry;
using TranslateTimeline = Spine.TranslateTimeline;
using UpdateBonesDelegate = Spine.Unity.UpdateBonesDelegate;

public class Avatar : MonoBehaviour
{
    /// <summary>
    /// Snapshot of either a Spine event or a track completion, tagged with its track index; a
    /// completion record leaves name, strArg and the numeric fields at their defaults.
    /// </summary>
    public class Event
    {
        public readonly int layer;
        public readonly string name;
        public readonly string strArg;
        public readonly int intArg;
        public readonly float floatArg;
        public readonly bool isCompleteEvent;

        internal Event(int layer)
        {
            this.layer = layer;
            isCompleteEvent = true;
        }

        /// <summary>
        /// Copies the event's name and payload when the event fires, so the record can be
        /// dispatched later from the queue.
        /// </summary>
        internal Event(int layer, Spine.Event e)
        {
            this.layer = layer;
            isCompleteEvent = false;
            name = e.Data.Name;
            strArg = e.String;
            intArg = e.Int;
            floatArg = e.Float;
        }
    }

    /// <summary>
    /// Keeps a transform at a bone's position and scale; rotation is not copied.
    /// </summary>
    private class BoneFollow
    {
        public readonly Bone bone;
        public readonly Transform trans;
        private Skeleton skeleton;

        public BoneFollow(Bone bone, Skeleton skeleton, Transform trans)
        {
            this.bone = bone;
            this.skeleton = skeleton;
            this.trans = trans;
        }

        /// <summary>
        /// WorldX/WorldY are in skeleton space and are written as local position; this is correct
        /// because GetOrCreateBone parents the transform under the skeleton's transform. z is kept
        /// as is.
        /// </summary>
        public void Follow()
        {
            Vector3 localPos = trans.localPosition;
            localPos.x = bone.WorldX;
            localPos.y = bone.WorldY;
            trans.localPosition = localPos;
            // Negates the x scale while the skeleton is flipped, so objects attached under this
            // transform mirror with the bone.
            float flip = skeleton.FlipX ? -1 : 1;
            trans.localScale = new Vector3(bone.ScaleX * flip, bone.ScaleY, 1);
        }
    }

    /// <summary>
    /// Enables a collider while its slot shows the bounding-box attachment, and catches up on
    /// attachment keys that were skipped between two updates.
    /// </summary>
    private class BoundingBoxFollow
    {
        public readonly BoundingBoxAttachment attachment;
        public readonly PolygonCollider2D collider;
        private TrackEntry track;
        private float lastTime;
        private AttachmentTimeline timeline;
        private int slotIndex;
        private Slot slot;

        public BoundingBoxFollow(BoundingBoxAttachment attachment, int slotIndex, Slot slot, PolygonCollider2D collider)
        {
            this.attachment = attachment;
            this.slotIndex = slotIndex;
            this.slot = slot;
            this.collider = collider;
        }

        /// <summary>
        /// Looks for the AttachmentTimeline of this slot in the new animation. If there is none,
        /// timeline stays null and TryFixLostFrame does nothing.
        /// </summary>
        public void Start(TrackEntry track)
        {
            this.track = track;
            timeline = null;
            Animation animation = track.Animation;
            foreach (Timeline timeline in animation.Timelines)
            {
                // The exact type comparison skips subclasses of AttachmentTimeline.
                if (timeline.GetType() != typeof(AttachmentTimeline))
                {
                    continue;
                }
                AttachmentTimeline attachmentTimeline = (AttachmentTimeline)timeline;
                if (attachmentTimeline.SlotIndex == slotIndex)
                {
                    this.timeline = attachmentTimeline;
                    lastTime = track.TrackTime;
                    break;
                }
            }
        }

        /// <summary>
        /// Only disables the catch-up; Follow still mirrors the slot's live attachment.
        /// </summary>
        public void Stop()
        {
            timeline = null;
        }

        /// <summary>
        /// The collider tracks the slot's live attachment every update; TryFixLostFrame can then
        /// turn it back on for a key that was passed over.
        /// </summary>
        public void Follow()
        {
            if (slot.Attachment != attachment)
            {
                //当触发攻击时，attachment其实并没有被激活
                collider.enabled = false;
            }
            else
            {
                collider.enabled = true;
            }
            TryFixLostFrame();
        }

        /// <summary>
        /// 补关键帧
        /// 
        /// spine在Update时，会对那些小于或者等于(上一帧的时间)的attachment忽略
        /// 而Update执行在OnSkelUpdateComplete回调之前，OnSkelUpdateComplete回调修改了attachment.enabled
        /// 导致下次Updata会忽略激活状态
        /// 当动画过快时，该问题会更加明显，表现为攻击框激活一直延迟一帧
        /// </summary>
        public void TryFixLostFrame()
        {
            // Returns early, so lastTime is only advanced while a timeline is set.
            if (timeline == null)
            {
                return;
            }
            //出现丢帧时，spine根本来不及激活attachment
            if (slot.Attachment != attachment)
            {
                // A zero duration would make the modulo below meaningless, so there is nothing to
                // catch up on.
                float duration = track.Animation.Duration;
                if (duration == 0)
                {
                    return;
                }
                // Both times are wrapped into one loop, so keys of a looping animation are
                // compared within the same cycle.
                float time = track.TrackTime % duration;
                float lastTime = this.lastTime % duration;
                int frame;
                float[] frames = timeline.Frames;
                // frame becomes the index of the last key at or before time, or -1 before the
                // first key.
                if (time < frames[0])
                {
                    frame = -1;
                }
                else if (time >= frames[frames.Length - 1])
                {
                    frame = frames.Length - 1;
                }
                else
                {
                    // Example: frames {0, 0.1, 0.2, 0.4} and time 0.3 gives BinarySearch = 3, so
                    // frame = 2 (the key at 0.2).
                    frame = Avatar.BinarySearch(frames, time, 1) - 1;
                }
                //我们不需要完全手动重新定位attachment，因为我们知道在我们缺少的第一帧之前的一个正确的attachment是在哪个地方激活的
                //这样并不用担心某些附件骨骼动了，而碰撞盒不记得激活过的情况
                for (int i = frame - 1; i >= 0 && frames[i] > lastTime; --i)
                {
                    // Walks back from the key before frame while keys are later than lastTime.
                    // With lastTime 0.05 and frame 2, it checks only index 1 (0.1). That key was
                    // crossed without the slot showing it, so a match enables the collider.
                    if (timeline.AttachmentNames[i] == attachment.Name)
                    {
                        collider.enabled = true;
                        break;
                    }
                }
            }
            // Stored unwrapped and wrapped again on the next call.
            this.lastTime = track.TrackTime;
        }
    }

    /// <summary>
    /// Converts the root bone's TranslateTimeline into per-update position deltas of the character.
    /// </summary>
    private class RootMotionUpdater
    {
        private int rootBoneIndex = -1;
        private Skeleton skeleton;
        private Transform transform;
        private Bone rootBone;

        private TrackEntry track;
        private TranslateTimeline transTimeline;
        private float lastTime;
        private int lastLoopCount;
        private Vector2 lastPos;

        private Vector2 fullDelta;
        public Vector2 deltaPosition;

        /// <summary>
        /// The root bone is located by name to get the bone index that TranslateTimeline.BoneIndex
        /// is compared with.
        /// </summary>
        public RootMotionUpdater(Avatar avatar, Transform trans)
        {
            skeleton = avatar.skel.skeleton;
            transform = trans;
            rootBone = skeleton.RootBone;
            rootBoneIndex = skeleton.FindBoneIndex(rootBone.Data.Name);
        }

        /// <summary>
        /// Play calls this only when no jump time is given, so taking lastPos at time 0 matches the
        /// track's start. If there is no root translate timeline, nothing is reset.
        /// </summary>
        public void Start(TrackEntry track)
        {
            this.track = track;
            Animation animation = track.Animation;
            foreach (Timeline timeline in animation.Timelines)
            {
                if (timeline.GetType() != typeof(TranslateTimeline))
                {
                    continue;
                }
                TranslateTimeline translateTimeline = (TranslateTimeline)timeline;
                if (translateTimeline.BoneIndex == rootBoneIndex)
                {
                    this.transTimeline = translateTimeline;
                    this.lastTime = track.TrackTime;
                    this.lastLoopCount = 0;
                    this.lastPos = GetXYAtTime(translateTimeline, 0);
                    // Displacement of one full loop, added by CalcDelta when playback wraps
                    // around.
                    this.fullDelta = GetXYAtTime(translateTimeline, track.Animation.Duration) - lastPos;
                    deltaPosition = Vector2.zero;
                    break;
                }
            }
        }

        public void Stop()
        {
            track = null;
            transTimeline = null;
        }

        public void ResetRootBoneMotion()
        {
            rootBone.X = 0;
            rootBone.Y = 0;
        }

        /// <summary>
        /// customMove takes priority: it is called after deltaPosition is set and reads the delta
        /// from it. Otherwise the transform is moved only when apply is true.
        /// </summary>
        public void ApplyMotion(bool apply, Action customMove)
        {
            // Without a root timeline a custom mover is still called every update, but with a zero
            // delta.
            if (transTimeline == null)
            {
                if (customMove != null)
                {
                    deltaPosition = Vector2.zero;
                    customMove();
                }
                return;
            }
            // An unchanged track time means no motion since the last call, for example when Stop
            // follows an update in the same frame.
            if (track.TrackTime == lastTime)
            {
                return;
            }
            float duration = track.Animation.Duration;
            if (duration == 0)
            {
                return;
            }
            // Example: duration 1 and TrackTime 2.3 give loop 2 and sample time 0.3.
            int curLoopCount = Mathf.FloorToInt(track.TrackTime / duration);
            Vector2 pos = GetXYAtTime(transTimeline, track.TrackTime - curLoopCount * duration);
            if (customMove != null)
            {
                deltaPosition = CalcDelta(pos, curLoopCount);
                customMove();
            }
            else if (apply)
            {
                deltaPosition = CalcDelta(pos, curLoopCount);
                transform.Translate(deltaPosition.x, deltaPosition.y, 0);
            }
            // The state advances even when nothing is applied, so turning apply on later does not
            // cause a jump.
            lastTime = track.TrackTime;
            lastLoopCount = curLoopCount;
            lastPos = pos;
        }

        /// <summary>
        /// Example: fullDelta (2,0), lastPos (1.8,0) in loop 0, now (0.2,0) in loop 1 gives -1.6 +
        /// 2 = 0.4 on x.
        /// </summary>
        private Vector2 CalcDelta(Vector2 pos, int loopCount)
        {
            Vector2 delta = pos - lastPos;
            if (lastLoopCount != loopCount)
            {
                delta += fullDelta;
            }
            if (skeleton.FlipX)
            {
                delta.x = -delta.x;
            }
            return delta;
        }

        /// <summary>
        /// Frames are stored as [time, x, y] records. Before the first key the result is zero,
        /// after the last key it is the last key's value, and in between it is interpolated with
        /// the key's curve.
        /// </summary>
        private Vector2 GetXYAtTime(TranslateTimeline timeline, float time)
        {
            float x, y;
            float[] frames = timeline.Frames;
            if (time < frames[0])
            {
                return new Vector2(0, 0);
            }
            if (time >= frames[frames.Length - 3])
            {
                x = frames[frames.Length - 2];
                y = frames[frames.Length - 1];
                return new Vector2(x, y);
            }
            // Returns the index of the time of the next key; the previous key's record begins at
            // frame - 3.
            int frame = Avatar.BinarySearch(frames, time, 3);
            float prevX = frames[frame - 2];
            float prevY = frames[frame - 1];
            float frameTime = frames[frame];
            // The second argument is the fraction of time elapsed from the previous key. Example:
            // keys at 0 (x 0) and 0.5 (x 1) at time 0.25 give 0.5, so x is 0.5 on a linear curve.
            float percent = timeline.GetCurvePercent(frame / 3 - 1, 1 - (time - frameTime) / (frames[frame - 3] - frameTime));
            x = prevX + (frames[frame + 1] - prevX) * percent;
            y = prevY + (frames[frame + 2] - prevY) * percent;
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// Searches records of step floats whose first value is a time and returns the array index of
    /// the first record, from the second on, whose time is greater than target. Callers make sure
    /// that target lies between the first and last record times.
    /// </summary>
    internal static int BinarySearch(float[] values, float target, int step)
    {
        int low = 0;
        // high is the record count minus two; with exactly two records the answer can only be the
        // second record.
        int high = values.Length / step - 2;
        if (high == 0)
        {
            return step;
        }
        int current = (int)((uint)high >> 1);
        while (true)
        {
            // Example with step 1, values {0, 0.2, 0.4} and target 0.3: high 1, current 0, 0.2 <=
            // 0.3, so low becomes 1 and the result is 2.
            if (values[(current + 1) * step] <= target)
            {
                low = current + 1;
            }
            else
            {
                high = current;
            }
            if (low == high)
            {
                return (low + 1) * step;
            }
            current = (int)((uint)(low + high) >> 1);
        }
    }

    public SkeletonAnimation skel;
    public Transform effectPos;
    /// <summary>
    /// Created by Initialize; deltaPosition and every play or stop path rely on it.
    /// </summary>
    private RootMotionUpdater rootMotion;
    /// <summary>
    /// When set, this receives root motion instead of the transform being translated, even if
    /// applyRootMotion is false.
    /// </summary>
    public Action onAvatarMove;

    /// <summary>
    /// Both colliders are created at runtime by Initialize and stay null if the skeleton has no
    /// matching slot and attachment.
    /// </summary>
    [NonSerialized]
    public Collider2D bodyBox;
    [NonSerialized]
    public Collider2D attackBox;
    [NonSerialized]
    public Transform blockPoint;

    public bool autoInitialize = false;
    private List<BoneFollow> bones = new List<BoneFollow>();
    private List<BoundingBoxFollow> boundingBoxes = new List<BoundingBoxFollow>();
    private List<Event> firedEvents = new List<Event>();
    private bool isInitialize = false;
    /// <summary>
    /// Static, so it is shared by every Avatar and records each BoneData flipped for a Player.
    /// </summary>
    private static readonly HashSet<BoneData> flippedBoneData = new HashSet<BoneData>();

    public bool applyRootMotion = true; // 是否生效根骨骼上的动作

    /// <summary>
    /// Last root-motion delta from Vector2, with z zero.
    /// </summary>
    public Vector3 deltaPosition
    {
        get
        {
            return rootMotion.deltaPosition;
        }
    }

    public event System.Action<string, bool> onStart;
    public event System.Action<Event> onEvent;
    public event System.Action onComplete;

    public FaceDirection faceDirection
    {
        get { return skel.Skeleton.FlipX ? FaceDirection.LEFT : FaceDirection.RIGHT; }
        set { skel.Skeleton.FlipX = (value == FaceDirection.RIGHT); }
    }

    public string skin
    {
        get { return skel.Skeleton.Skin.Name; }
        set { skel.Skeleton.SetSkin(value); }
    }

    /// <summary>
    /// Not cached; each access calls GetComponent.
    /// </summary>
    public Role role
    {
        get
        {
            return GetComponent<Role>();
        }
    }

    public TrackEntry current
    {
        get
        {
            return skel.AnimationState.GetCurrent(0);
        }
    }

    public AvatarAttacher effectAttacher
    {
        get
        {
            return skel.GetComponent<AvatarAttacher>();
        }
    }

    void Awake()
    {
        if (autoInitialize)
        {
            Initialize();
        }
    }

    /// <summary>
    /// The flag is set first, so a second call does nothing, including a call made from Awake when
    /// autoInitialize is set.
    /// </summary>
    public void Initialize()
    {
        if (isInitialize)
        {
            return;
        }
        isInitialize = true;
        if (skel == null)
        {
            skel = GetComponent<SkeletonAnimation>();
        }
        // Builds the skeleton, so the slot and bone lookups below can find data.
        skel.Initialize(true);
        skel.state.Complete += OnAniComplete;
	    skel.state.Event += OnAniEvent;
        skel.UpdateLocal += OnSkelUpdateLocal;
        skel.UpdateComplete += OnSkelUpdateComplete;
        rootMotion = new RootMotionUpdater(this, transform);

        //碰撞盒是配置在骨骼上，请不要在Avatar结点上挂hitBox和attackBox
        //这2个子节点只用在Avatar运行时，挂载通过动画生成的碰撞盒
        Transform oldHitBox = transform.FindDeepChild("hitBox");
        // Destroy is deferred until the end of the frame, so the old object can still exist next
        // to the new one with the same name.
        if (oldHitBox != null)
        {
            Destroy(oldHitBox.gameObject);
        }
        Transform oldAttackBox = transform.FindDeepChild("attackBox");
        if (oldAttackBox != null)
        {
            Destroy(oldAttackBox.gameObject);
        }
        // The slot and the attachment must both be named hitBox (attackBox below) in the skeleton
        // data.
        bodyBox = GetOrCreateBoundingBox("hitBox", "hitBox", true);
        attackBox = GetOrCreateBoundingBox("attackBox", "attackBox", false);
        if (attackBox != null)
        {
            attackBox.isTrigger = true;
            attackBox.gameObject.layer = LayersMgr.AttackLayer;
            attackBox.tag = transform.tag;
        }
        if (bodyBox != null)
        {
            bodyBox.isTrigger = true;
            bodyBox.gameObject.layer = LayersMgr.HitLayer;
            bodyBox.tag = transform.tag;
        }

        // Null if there is no direct child with that name.
        blockPoint = transform.Find("Block");
    }

    /// <summary>
    /// The layer always changes; the tag changes only when a non-empty name is given.
    /// </summary>
    public void SetHitBoxLayer(int layer, string tagName = null)
    {
        if (bodyBox != null)
        {
            bodyBox.gameObject.layer = layer;
            if (!string.IsNullOrEmpty(tagName))
            {
                bodyBox.tag = tagName;
            }
        }
    }

    /// <summary>
    /// Requires that the skeleton has an attackBox attachment.
    /// </summary>
    public void ScaleAttackBox(Vector3 scale)
    {
        attackBox.transform.localScale = scale;
    }

    /// <summary>
    /// Get bone world position.
    /// <returns>position.</returns>
    /// <param name="boneName">the name of bone.</param>
    /// </summary>
    public Vector3 GetBonePosition(string boneName)
    {
        // Adds the bone's skeleton-space coordinates to the world position without applying
        // rotation, scale or flip. A null or empty name, or an unknown bone, returns the root
        // position.
        Bone bone = null;
        if (!string.IsNullOrEmpty(boneName))
        {
            bone = skel.skeleton.FindBone(boneName);
        }
        if (bone == null)
        {
            return transform.position;
        }
        return transform.position + new Vector3(bone.WorldX, bone.WorldY, 0);
    }

    /// <summary>
    /// At most one follower per bone: an existing one is found by linear search and returned.
    /// </summary>
    public Transform GetOrCreateBone(string boneName)
    {
        Bone bone = skel.skeleton.FindBone(boneName);
        if (bone == null)
        {
            return null;
        }
        for (int i = 0; i < bones.Count; ++i)
        {
            if (bones[i].bone == bone)
            {
                return bones[i].trans;
            }
        }
        // create follow bone object, it will be move to same position and angle as the bone
        GameObject go = new GameObject(boneName);
        // Parenting under the skeleton lets BoneFollow write skeleton-space coordinates as local
        // position; the object is positioned at the next update.
        go.transform.parent = skel.transform;
        bones.Add(new BoneFollow(bone, skel.skeleton, go.transform));
        return go.transform;
    }

    /// <summary>
    /// Returns null when the slot is missing or its attachment is not a bounding box. One collider
    /// per attachment; repeated calls return the existing one.
    /// </summary>
    public PolygonCollider2D GetOrCreateBoundingBox(string slotName, string attachmentName, bool needRigid)
    {
        int slotIndex = skel.skeleton.FindSlotIndex(slotName);
        if (slotIndex == -1)
        {
            return null;
        }
        BoundingBoxAttachment attachment = skel.skeleton.GetAttachment(slotIndex, attachmentName) as BoundingBoxAttachment;
        if (attachment == null)
        {
            return null;
        }
        for (int i = 0; i < boundingBoxes.Count; ++i)
        {
            if (boundingBoxes[i].attachment == attachment)
            {
                return boundingBoxes[i].collider;
            }
        }
        GameObject go = new GameObject(attachmentName);
        Slot slot = skel.skeleton.Slots.Items[slotIndex];
        // The collider hangs under the follower of the slot's bone, so it moves with that bone.
        Transform attachPoint = GetOrCreateBone(slot.Bone.Data.Name);
        //只有在角色中
        if (GetComponent<Role>() is Player)
        {
            // This changes shared BoneData, so every skeleton using this data is affected. Each
            // BoneData is flipped only once.
            if (flippedBoneData.Add(slot.Bone.Data))
            {
                slot.Bone.Data.ScaleX *= -1;
            }
        }
        // worldPositionStays false puts the object exactly at the bone follower's origin.
        go.transform.SetParent(attachPoint, false);

        PolygonCollider2D boundingBoxCollider = SkeletonUtility.AddBoundingBoxAsComponent(attachment, slot, go, true, needRigid, true, 0f);
        // Starts disabled; BoundingBoxFollow.Follow enables it while the slot shows the
        // attachment.
        boundingBoxCollider.enabled = false;
        boundingBoxes.Add(new BoundingBoxFollow(attachment, slotIndex, slot, boundingBoxCollider));
        return boundingBoxCollider;
    }

    public static bool AnimationExist(SkeletonAnimation s, string animationName)
    {
        return s.AnimationState.Data.SkeletonData.FindAnimation(animationName) != null;
    }

    public bool AnimationExist(string animationName)
    {
        return AnimationExist(skel, animationName);
    }

    public void Play(string name, bool loop, bool ignoreSame = true, float jumpTime = 0f)
    {
        Play(0, name, loop, ignoreSame, jumpTime);
    }

    public void Stop()
    {
        Stop(0);
    }


    /// <summary>
    /// With ignoreSame, replaying the same animation with the same loop flag keeps the running
    /// track.
    /// </summary>
    public void Play(int layer, string name, bool loop, bool ignoreSame = true, float jumpTime = 0)
    {
        TrackEntry current = skel.state.GetCurrent(layer);
        if (ignoreSame && current != null && loop == current.Loop && name == current.Animation.Name)
        {
            return;
        }
        // Missing names fall back to "stand" with a warning.
        if (!AnimationExist(skel, name))
        {
            Debug.LogWarning(string.Format(@"avatar {0} has an unexist animation: {1}, please fix it, temporary use default animation 'stand' instead it.", this.name, name));
            name = "stand";
        }
        // Stopping first applies the old track's last motion and drops its queued events, so they
        // are not dispatched after the switch.
        if (skel.state.GetCurrent(layer) != null)
        {
            Stop(layer);
        }
        skel.state.SetAnimation(layer, name, loop);
        if (jumpTime > 0)
        {
            current = skel.state.GetCurrent(layer);
            // Setting AnimationLast as well keeps Spine from firing the events and keys between 0
            // and jumpTime.
            current.AnimationLast = jumpTime;
            current.TrackTime = jumpTime;
            if (onStart != null)
            {
                onStart(name, true);
            }
        }
        else
        {
            if (onStart != null)
            {
                onStart(name, false);
            }
        }
        // After a jump the trackers are not restarted, because they measure from the start of the
        // animation.
        if (layer == 0)
        {
            current = skel.state.GetCurrent(layer);
            if (Mathf.Approximately(jumpTime, 0))
            {
                rootMotion.Start(current);
                for (int i = 0; i < boundingBoxes.Count; ++i)
                {
                    boundingBoxes[i].Start(current);
                }
            }
        }
    }

    /// <summary>
    /// Motion since the last update is applied before the trackers stop, so movement up to the stop
    /// is not lost.
    /// </summary>
    public void Stop(int layer)
    {
        if (layer == 0)
        {
            rootMotion.ApplyMotion(applyRootMotion, onAvatarMove);
            rootMotion.Stop();
            for (int i = 0; i < boundingBoxes.Count; ++i)
            {
                boundingBoxes[i].Stop();
            }
        }
        skel.state.ClearTrack(layer);
        ClearLayerEvents(layer);
    }

    /// <summary>
    /// Entries are set to null rather than removed, so the index loop in FireEvents stays valid
    /// when a handler stops a track while events are being dispatched.
    /// </summary>
    private void ClearLayerEvents(int layer)
    {
        if (firedEvents.Count == 0)
        {
            return;
        }
        for (int i = 0; i < firedEvents.Count; ++i)
        {
            Event e = firedEvents[i];
            if (e == null)
            {
                continue;
            }
            if (e.layer == layer)
            {
                firedEvents[i] = null;
            }
        }
    }

    /// <summary>
    /// Count is read on every pass, so events queued by handlers during the loop are also
    /// dispatched before the list is cleared.
    /// </summary>
    private void FireEvents()
    {
        if (firedEvents.Count == 0)
        {
            return;
        }
        for (int i = 0; i < firedEvents.Count; ++i)
        {
            Event e = firedEvents[i];
            if (e == null)
            {
                continue;
            }
            if (onEvent != null)
            {
                onEvent(e);
            }
            // Only completions of track 0 raise onComplete; every record also goes to onEvent.
            if (e.layer == 0 && e.isCompleteEvent)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
        firedEvents.Clear();
    }

    /// <summary>
    /// Queued rather than raised directly, so handlers run after the colliders and bones have been
    /// updated.
    /// </summary>
    public void OnAniEvent(TrackEntry trackEntry, Spine.Event e)
    {
        firedEvents.Add(new Event((int)trackEntry.TrackIndex, e));
    }

    /// <summary>
    /// A non-looping track 0 holds its last pose after it completes, so its trackers stop. Looping
    /// tracks keep going, and CalcDelta handles the wrap.
    /// </summary>
    public void OnAniComplete(TrackEntry trackEntry)
    {
        if (trackEntry.TrackIndex == 0 && !trackEntry.Loop)
        {
            rootMotion.ApplyMotion(applyRootMotion, onAvatarMove);
            rootMotion.Stop();
            for (int i = 0; i < boundingBoxes.Count; ++i)
            {
                boundingBoxes[i].Stop();
            }
        }
        firedEvents.Add(new Event((int)trackEntry.TrackIndex));
    }

    /// <summary>
    /// Clears the root bone's local x and y after the animation is applied, so the pose stays in
    /// place while the translation moves the transform instead.
    /// </summary>
    public void OnSkelUpdateLocal(ISkeletonAnimation skelAnim)
    {
        rootMotion.ResetRootBoneMotion();
    }

    public void OnSkelUpdateComplete(ISkeletonAnimation skelAnim)
    {
        // Bone followers move first, so the colliders parented under them are in place before they
        // are switched.
        for (int i = 0; i < bones.Count; ++i)
        {
            bones[i].Follow();
        }
        rootMotion.ApplyMotion(applyRootMotion, onAvatarMove);
        for (int i = 0; i < boundingBoxes.Count; ++i)
        {
            boundingBoxes[i].Follow();
        }
        // Runs last, so listeners see the updated bones, position and colliders.
        FireEvents();
    }

    public void StopAllEffect()
    {
        if (this.effectAttacher != null)
        {
            this.effectAttacher.StopAllEffect();
        }
    }

    public void ReleaseEffPos()
    {
        if (this.effectPos.childCount != 0)
        {
            // Destroy is deferred, so childCount and the indices stay stable during the loop.
            for (int i = 0; i < this.effectPos.childCount; i++)
            {
                GameObject.Destroy(this.effectPos.GetChild(i).gameObject);
            }
        }
        // Requires an AvatarAttacher on the skeleton object.
        this.effectAttacher._caches.Clear();
    }
}
