// Stand-in for UnityEngine's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TrailRenderer): inert, they hold values; own code written from the game's calls.
using System;

namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public class Renderer : Component
    {
        private Material[] m_Materials;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// Unity reports whether any camera renders it; this stub checks no camera.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        /// <summary>A box at the object's position scaled by its transform.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        private Material[] Mats
        {
            get
            {
                if (m_Materials == null) m_Materials = new[] { new Material(Shader.Find("Sprites/Default")) };
                return m_Materials;
            }
        }

        public Material material
        {
            get { return Mats.Length > 0 ? Mats[0] : null; }
            set { Mats[0] = value; }
        }

        public Material sharedMaterial
        {
            // Same object as material in this stub; Unity's material getter makes a per-renderer
            // copy of the shared one.
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Mats.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] sharedMaterials
        {
            get { return materials; }
            set { materials = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }

        public void SetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(positions, m_Positions, n);
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }

        /// <summary>Drops the trail's points (there are none to drop).</summary>
        public void Clear() { }
    }
}
