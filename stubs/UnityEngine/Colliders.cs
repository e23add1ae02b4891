// Stand-in for UnityEngine's 2D colliders and Rigidbody2D: shapes, bounds and OverlapCollider are real (trigger messages: Physics2D), other contacts and casts find nothing; own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public float density { get; set; } = 1f;
        public Vector2 offset { get; set; }

        /// <summary>
        /// This stub looks only on the collider's own object, unlike Unity, where the Rigidbody2D
        /// can also sit on a parent object.
        /// </summary>
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        /// <summary>World box from the transform position and scale, the offset and the shape (rotation ignored).</summary>
        public Bounds bounds
        {
            // In Unity a rotated collider's bounds enclose the rotated shape, but this stub keeps
            // the box on the world axes, as if there were no rotation.
            get
            {
                Vector2 min, max;
                GetLocalBox(out min, out max);
                Vector3 pos = transform.position;
                Vector3 scale = transform.lossyScale;
                Vector2 a = new Vector2(pos.x + min.x * scale.x, pos.y + min.y * scale.y);
                Vector2 b = new Vector2(pos.x + max.x * scale.x, pos.y + max.y * scale.y);
                Bounds result = new Bounds(new Vector3(0f, 0f, pos.z), Vector3.zero);
                result.SetMinMax(new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), pos.z), new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), pos.z));
                return result;
            }
        }

        /// <summary>The shape's box in local units, offset included.</summary>
        protected virtual void GetLocalBox(out Vector2 min, out Vector2 max)
        {
            min = offset;
            max = offset;
        }

        public bool OverlapPoint(Vector2 point) { return bounds.Contains(new Vector3(point.x, point.y, transform.position.z)); }

        /// <summary>The world shape the queries and triggers use: the bounds' box (CircleCollider2D: its circle).</summary>
        internal virtual Shape2D WorldShape()
        {
            Bounds b = bounds;
            return Shape2D.Box(b.min, b.max);
        }

        /// <summary>Fills results with the other live colliders this one overlaps that pass the filter's triggers and layer mask.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            List<Collider2D> found = Physics2D.Overlapping(WorldShape(), this, contactFilter.useLayerMask ? (int)contactFilter.layerMask : Physics2D.AllLayers, contactFilter.useTriggers);
            int n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        /// <summary>Not called: finds nothing.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }

        /// <summary>Casts are not simulated: finds nothing.</summary>
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true) { return 0; }
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true) { return 0; }
        public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity) { return 0; }

        /// <summary>
        /// This stub never reports contact, unlike Unity, which tells whether the two colliders
        /// touch in the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D collider) { return false; }
        public bool IsTouchingLayers(int layerMask = -1) { return false; }
        public int GetContacts(Collider2D[] colliders) { return 0; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }

        /// <summary>
        /// edgeRadius is ignored here, unlike Unity, whose box collider and its bounds grow by the
        /// edge radius on each side.
        /// </summary>
        protected override void GetLocalBox(out Vector2 min, out Vector2 max)
        {
            min = offset - size * 0.5f;
            max = offset + size * 0.5f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            Vector3 scale = transform.lossyScale;
            return Shape2D.Circle(bounds.center, radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)));
        }

        /// <summary>
        /// The box scales each axis separately, so under non-uniform scale it is a rectangle. Unity
        /// scales the circle by the larger axis and gives square bounds, which match the circle in
        /// WorldShape.
        /// </summary>
        protected override void GetLocalBox(out Vector2 min, out Vector2 max)
        {
            Vector2 r = new Vector2(radius, radius);
            min = offset - r;
            max = offset + r;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> m_Paths = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public bool autoTiling { get; set; }

        /// <summary>The first path's points.</summary>
        public Vector2[] points
        {
            get { return m_Paths.Count > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0]; }
            set { SetPath(0, value); }
        }

        public int pathCount
        {
            get { return m_Paths.Count; }
            set
            {
                while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]);
                if (m_Paths.Count > value) m_Paths.RemoveRange(value, m_Paths.Count - value);
            }
        }

        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= m_Paths.Count) throw new ArgumentOutOfRangeException("index");
            return (Vector2[])m_Paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0) throw new ArgumentOutOfRangeException("index");
            if (index >= m_Paths.Count) pathCount = index + 1;
            m_Paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
        }

        public void SetPath(int index, List<Vector2> points) { SetPath(index, points == null ? null : points.ToArray()); }

        public int GetTotalPointCount()
        {
            int n = 0;
            foreach (Vector2[] p in m_Paths) n += p.Length;
            return n;
        }

        protected override void GetLocalBox(out Vector2 min, out Vector2 max)
        {
            bool any = false;
            min = max = offset;
            foreach (Vector2[] path in m_Paths)
            {
                foreach (Vector2 p in path)
                {
                    Vector2 q = p + offset;
                    if (!any)
                    {
                        min = max = q;
                        any = true;
                    }
                    else
                    {
                        min = Vector2.Min(min, q);
                        max = Vector2.Max(max, q);
                    }
                }
            }
        }
    }

    /// <summary>Holds its values; MovePosition moves the transform, forces do nothing.</summary>
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// In this stub velocity is only stored and never moves the transform, unlike Unity, where
        /// the physics step moves a dynamic body by it.
        /// </summary>
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { MovePosition(value); }
        }

        /// <summary>
        /// The transform moves at once in this stub, unlike Unity, which moves the body during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            Vector3 p = transform.position;
            transform.position = new Vector3(position.x, position.y, p.z);
        }

        /// <summary>
        /// Forces and torque are dropped in this stub, unlike Unity, which changes the body's
        /// velocity with them.
        /// </summary>
        public void AddForce(Vector2 force) { }
        public void AddForce(Vector2 force, ForceMode2D mode) { }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { }
        public void Sleep() { }
        public void WakeUp() { }
    }
}
