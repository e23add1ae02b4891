// Stand-in for UnityEngine.Physics2D (the queries the game calls and the trigger messages, computed from the colliders' shapes), RaycastHit2D, ContactFilter2D and RaycastHit; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// No rigid-body dynamics. Shapes: a circle collider is its circle, any other its world box (Collider2D.bounds,
    /// rotation ignored). OverlapAreaAll, OverlapCircleAll and Raycast look at the active, enabled colliders on the
    /// mask's layers (triggers only while queriesHitTriggers; Raycast skips the colliders it starts in unless
    /// queriesStartInColliders). Other casts and overlaps find nothing. Trigger messages: see TriggerStep.
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        private static readonly HashSet<long> s_ignored = new HashSet<long>();
        private static Dictionary<(int, int), (Collider2D, Collider2D)> s_touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        static Physics2D()
        {
            EngineLoop.OnReset += () =>
            {
                s_ignored.Clear();
                s_touching.Clear();
                queriesHitTriggers = true;
                queriesStartInColliders = true;
                gravity = new Vector2(0f, -9.81f);
            };
        }

        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }

        /// <summary>The nearest collider the ray enters within the distance (a zero direction: one that holds the origin).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default(RaycastHit2D);
            foreach (Collider2D c in Live())
            {
                Shape2D shape = c.WorldShape();
                float t = shape.Enter(origin, dir);
                if (!Hits(c, layerMask) || t < 0f || t > distance || t == 0f && !queriesStartInColliders || best && t >= best.distance)
                {
                    continue;
                }
                best = new RaycastHit2D(c, origin + dir * t, t, float.IsInfinity(distance) ? 0f : t / distance);
            }
            return best;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) { return default(RaycastHit2D); }
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) { return 0; }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D[0]; }
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return 0; }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return default(RaycastHit2D); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return default(RaycastHit2D); }
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D[0]; }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return default(RaycastHit2D); }
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return default(RaycastHit2D); }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return null; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(Shape2D.Circle(point, radius), null, layerMask, queriesHitTriggers).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) { return 0; }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return null; }

        /// <summary>The colliders that touch the box with these two opposite corners.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return Overlapping(Shape2D.Box(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB)), null, layerMask, queriesHitTriggers).ToArray();
        }

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            long key = Key(layer1, layer2);
            if (ignore) s_ignored.Add(key);
            else s_ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_ignored.Contains(Key(layer1, layer2)); }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }

        private static long Key(int a, int b)
        {
            if (a > b)
            {
                int t = a;
                a = b;
                b = t;
            }
            return ((long)a << 32) | (uint)b;
        }

        /// <summary>The enabled colliders on the scene's active objects, in scene order.</summary>
        private static List<Collider2D> Live()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in ObjectRegistry.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    Collider2D collider = c as Collider2D;
                    if ((object)collider != null && collider.m_Enabled && !collider.m_Destroyed)
                    {
                        list.Add(collider);
                    }
                }
            }
            return list;
        }

        private static bool Hits(Collider2D c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger);
        }

        /// <summary>The live colliders but self on the mask's layers (triggers if asked) that the shape overlaps.</summary>
        internal static List<Collider2D> Overlapping(Shape2D shape, Collider2D self, int layerMask, bool triggers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Live())
            {
                if (c != self && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger) && shape.Overlaps(c.WorldShape()))
                {
                    found.Add(c);
                }
            }
            return found;
        }

        /// <summary>
        /// The trigger step, run by the frame loop after each fixed step's FixedUpdates (as Unity's physics step does).
        /// A pair of live colliders on two objects, at least one a trigger, on layers that IgnoreLayerCollision does not
        /// part, whose shapes overlap, is touching (no Rigidbody2D needed). A pair that starts touching gets
        /// OnTriggerEnter2D, one still touching OnTriggerStay2D, one that stops (apart, or a side disabled, inactive or
        /// destroyed) OnTriggerExit2D, in that order; each side's object gets the message (SendMessage to all its
        /// behaviours) with the other collider, a destroyed side none.
        /// </summary>
        internal static void TriggerStep()
        {
            List<Collider2D> all = Live();
            Shape2D[] shapes = all.ConvertAll(c => c.WorldShape()).ToArray();
            Dictionary<(int, int), (Collider2D, Collider2D)> before = s_touching;
            s_touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.isTrigger || b.isTrigger) && a.m_GameObject != b.m_GameObject
                        && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) && shapes[i].Overlaps(shapes[j]))
                    {
                        s_touching[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                    }
                }
            }
            Dictionary<(int, int), (Collider2D, Collider2D)> now = s_touching;
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in now)
            {
                if (!before.ContainsKey(pair.Key))
                {
                    Send("OnTriggerEnter2D", pair.Value.Item1, pair.Value.Item2);
                }
            }
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in now)
            {
                if (before.ContainsKey(pair.Key))
                {
                    Send("OnTriggerStay2D", pair.Value.Item1, pair.Value.Item2);
                }
            }
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Send("OnTriggerExit2D", pair.Value.Item1, pair.Value.Item2);
                }
            }
        }

        private static void Send(string message, Collider2D a, Collider2D b)
        {
            if (!a.m_GameObject.m_Destroyed)
            {
                a.m_GameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            }
            if (!b.m_GameObject.m_Destroyed)
            {
                b.m_GameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>A collider's world shape: a box (min, max), or a circle (center, radius) inside that box.</summary>
    internal struct Shape2D
    {
        public Vector2 min;
        public Vector2 max;
        public Vector2 center;
        public float radius;
        public bool circle;

        public static Shape2D Box(Vector2 min, Vector2 max)
        {
            return new Shape2D { min = min, max = max, center = (min + max) * 0.5f };
        }

        public static Shape2D Circle(Vector2 center, float radius)
        {
            Vector2 r = new Vector2(radius, radius);
            return new Shape2D { min = center - r, max = center + r, center = center, radius = radius, circle = true };
        }

        /// <summary>Distance from the point to the shape, 0 on or inside it.</summary>
        public float Distance(Vector2 p)
        {
            if (circle)
            {
                return Mathf.Max(0f, Vector2.Distance(p, center) - radius);
            }
            float dx = Mathf.Max(0f, Mathf.Max(min.x - p.x, p.x - max.x));
            float dy = Mathf.Max(0f, Mathf.Max(min.y - p.y, p.y - max.y));
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        public bool Overlaps(Shape2D other)
        {
            if (circle)
            {
                return other.Distance(center) <= radius;
            }
            if (other.circle)
            {
                return Distance(other.center) <= other.radius;
            }
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y;
        }

        /// <summary>How far along the ray (unit or zero direction) it enters the shape: 0 from inside, -1 when it misses.</summary>
        public float Enter(Vector2 origin, Vector2 dir)
        {
            if (Distance(origin) <= 0f)
            {
                return 0f;
            }
            if (circle)
            {
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, dir);
                float disc = b * b - (m.sqrMagnitude - radius * radius);
                return b > 0f || disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            }
            float near = 0f, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                if (d == 0f)
                {
                    if (o < lo || o > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far ? near : -1f;
        }
    }

    /// <summary>A cast result; the default one hit nothing (collider null, false as a bool).</summary>
    public struct RaycastHit2D
    {
        private Collider2D m_Collider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance, float fraction) : this()
        {
            m_Collider = collider;
            this.point = point;
            centroid = point;
            this.distance = distance;
            this.fraction = fraction;
        }

        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get { return m_Collider; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    /// <summary>3D cast result (only compared by distance in the game).</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return null; } }
    }

    [Serializable]
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public bool useDepth;
        public bool useOutsideDepth;
        public bool useNormalAngle;
        public bool useOutsideNormalAngle;
        public LayerMask layerMask;
        public float minDepth;
        public float maxDepth;
        public float minNormalAngle;
        public float maxNormalAngle;

        public bool isFiltering { get { return !useTriggers || useLayerMask || useDepth || useNormalAngle; } }

        /// <summary>Turns every filter off (triggers included) and returns the filter.</summary>
        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = -1;
            useDepth = false;
            useOutsideDepth = false;
            minDepth = float.NegativeInfinity;
            maxDepth = float.PositiveInfinity;
            useNormalAngle = false;
            useOutsideNormalAngle = false;
            minNormalAngle = 0f;
            maxNormalAngle = 359.9999f;
            return this;
        }

        public void SetLayerMask(LayerMask mask)
        {
            layerMask = mask;
            useLayerMask = true;
        }

        public void ClearLayerMask() { useLayerMask = false; }

        public void SetDepth(float minDepth, float maxDepth)
        {
            this.minDepth = minDepth;
            this.maxDepth = maxDepth;
            useDepth = true;
        }
    }
}
