// Stand-in for spine-unity's SkeletonRenderer/SkeletonAnimation (state held, animation time advanced on the frame loop); own code written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    /// <summary>Holds the skeleton; drawing is inert.</summary>
    public class SkeletonRenderer : MonoBehaviour
    {
        [NonSerialized]
        public Skeleton skeleton;

        public SkeletonRenderer()
        {
            Initialize(true);
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        /// <summary>Builds a fresh skeleton when asked to, or when none belongs to this component (e.g. a field copied by Instantiate).</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (!overwrite && skeleton != null && ReferenceEquals(skeleton.Owner, this))
            {
                return;
            }
            // Always builds from an empty SkeletonData, since no skeleton data asset is read here;
            // spine-unity builds the skeleton from the component's skeletonDataAsset.
            skeleton = new Skeleton(new SkeletonData());
            skeleton.Owner = this;
        }
    }

    /// <summary>
    /// An animated skeleton. Each frame (EngineLoop.OnUpdate) an active and enabled instance advances its
    /// AnimationState by Time.deltaTime * timeScale, raising Complete callbacks, then UpdateLocal and UpdateComplete.
    /// </summary>
    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation
    {
        private static readonly List<SkeletonAnimation> live = new List<SkeletonAnimation>();
        private static bool hooked;

        [NonSerialized]
        public AnimationState state;
        public bool loop;
        public float timeScale = 1;
        private string _animationName;

        public event UpdateBonesDelegate UpdateLocal;
        public event UpdateBonesDelegate UpdateComplete;

        public SkeletonAnimation()
        {
            Register();
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = AnimationState.GetCurrent(0);
                return entry == null ? _animationName : entry.Animation.Name;
            }
            set
            {
                TrackEntry entry = AnimationState.GetCurrent(0);
                if (entry != null && entry.Animation.Name == value)
                {
                    return;
                }
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        public override void Awake()
        {
            base.Awake();
            Register();
        }

        public void OnEnable()
        {
            Register();
        }

        public override void Initialize(bool overwrite)
        {
            bool copied = skeleton != null && !ReferenceEquals(skeleton.Owner, this);
            bool rebuild = overwrite || copied || skeleton == null || state == null;
            if (copied)
            {
                // Instantiate copied the original's skeleton, state and subscribers: start clean.
                UpdateLocal = null;
                UpdateComplete = null;
            }
            base.Initialize(rebuild);
            if (!rebuild)
            {
                return;
            }
            state = new AnimationState(new AnimationStateData(skeleton.Data));
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        /// <summary>One frame of animation: advance the state (raising completions), then the bone update events.</summary>
        private void Advance(float deltaTime)
        {
            Initialize(false);
            state.Update(deltaTime * timeScale);
            TrackEntry current = state.GetCurrent(0);
            // Where spine-unity calls state.Apply(skeleton), only the boxes' visibility is set
            // here, and no world-transform pass or UpdateWorld event follows UpdateLocal, unlike
            // spine-unity.
            skeleton.Apply(current == null ? null : current.Animation, current == null ? 0f : current.AnimationLast);
            if (UpdateLocal != null)
            {
                UpdateLocal(this);
            }
            if (UpdateComplete != null)
            {
                UpdateComplete(this);
            }
        }

        private void Register()
        {
            if (!live.Contains(this))
            {
                live.Add(this);
            }
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnUpdate += Tick;
                EngineLoop.OnReset += Drop;
            }
        }

        private static void Tick()
        {
            foreach (SkeletonAnimation anim in live.ToArray())
            {
                if (anim == null)
                {
                    live.Remove(anim);
                    continue;
                }
                if (anim.isActiveAndEnabled)
                {
                    try
                    {
                        anim.Advance(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        private static void Drop()
        {
            live.Clear();
            hooked = false;
            EngineLoop.OnUpdate -= Tick;
            EngineLoop.OnReset -= Drop;
        }
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.R = color.r;
            skeleton.G = color.g;
            skeleton.B = color.b;
            skeleton.A = color.a;
        }
    }

    public static class SkeletonUtility
    {
        /// <summary>The game's 7-argument form: adds a PolygonCollider2D of the box's size and, if asked, a Rigidbody2D.</summary>
        public static PolygonCollider2D AddBoundingBoxAsComponent(BoundingBoxAttachment box, Slot slot, GameObject gameObject,
            bool isTrigger = true, bool addRigidbody = true, bool isKinematic = true, float gravityScale = 0f)
        {
            if (box == null)
            {
                return null;
            }
            if (addRigidbody && gameObject.GetComponent<Rigidbody2D>() == null)
            {
                Rigidbody2D body = gameObject.AddComponent<Rigidbody2D>();
                body.isKinematic = isKinematic;
                body.gravityScale = gravityScale;
            }
            PolygonCollider2D collider = gameObject.AddComponent<PolygonCollider2D>();
            collider.isTrigger = isTrigger;
            // The collider is a rectangle of the box's Size centred on the game object, whereas
            // spine-unity takes the outline from the attachment's vertices.
            float x = box.Size[0] / 2, y = box.Size[1] / 2;
            collider.points = new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
            return collider;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class SpineAttributeBase : Attribute
    {
        public string dataField = "";
        public string startsWith = "";
        public bool includeNone = true;
        public bool fallbackToTextField;
    }

    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
            this.fallbackToTextField = fallbackToTextField;
        }
    }

    public class SpineEvent : SpineAttributeBase
    {
        public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false, bool audioOnly = false)
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
            this.includeNone = includeNone;
            this.fallbackToTextField = fallbackToTextField;
        }
    }
}
