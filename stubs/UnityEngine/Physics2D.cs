// Stand-in for UnityEngine.Physics2D queries, RaycastHit2D, ContactFilter2D and RaycastHit: casts find nothing; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Physics is not simulated: every cast and overlap query finds nothing.</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;

        private static readonly HashSet<long> s_ignored = new HashSet<long>();

        static Physics2D()
        {
            EngineLoop.OnReset += () =>
            {
                s_ignored.Clear();
                queriesHitTriggers = true;
                queriesStartInColliders = true;
                gravity = new Vector2(0f, -9.81f);
            };
        }

        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return default(RaycastHit2D); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return default(RaycastHit2D); }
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
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) { return 0; }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return null; }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) { return new Collider2D[0]; }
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
    }

    /// <summary>A cast result; the default one hit nothing (collider null, false as a bool).</summary>
    public struct RaycastHit2D
    {
        private Collider2D m_Collider;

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
