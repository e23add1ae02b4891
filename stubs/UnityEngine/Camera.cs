// Stand-in for UnityEngine.Camera: holds its values, renders nothing, maps points as a plain orthographic camera; own code written from the game's calls.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>Width over height of the output, unless set.</summary>
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                int h = pixelHeight;
                return h > 0 ? (float)pixelWidth / h : 1f;
            }
            set { m_Aspect = value; }
        }

        public void ResetAspect() { m_Aspect = -1f; }

        /// <summary>The first enabled camera on an active object, preferring one tagged MainCamera.</summary>
        public static Camera main
        {
            // If no enabled camera is tagged MainCamera, this stub falls back to the first enabled
            // camera, unlike Unity, which returns null.
            get
            {
                Camera first = null;
                foreach (Camera c in allCameras)
                {
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>
        /// In Unity this is the camera that is rendering at that moment, and null outside
        /// rendering, but this stub always returns main.
        /// </summary>
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c != null && c.enabled && c.gameObject.activeInHierarchy);
            }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        /// <summary>
        /// This stub draws nothing, unlike Unity, which renders the camera's view into its target
        /// at once.
        /// </summary>
        public void Render() { }

        /// <summary>
        /// This and the other point mappings always work as an orthographic camera, ignoring the
        /// orthographic flag, rotation and rect, unlike Unity, which projects in perspective when
        /// orthographic is false and gives the distance along the view axis as z.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfH = orthographicSize;
            float halfW = halfH * aspect;
            float vx = halfW != 0f ? (position.x - cam.x + halfW) / (2f * halfW) : 0.5f;
            float vy = halfH != 0f ? (position.y - cam.y + halfH) / (2f * halfH) : 0.5f;
            return new Vector3(vx, vy, position.z - cam.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float halfH = orthographicSize;
            float halfW = halfH * aspect;
            return new Vector3(cam.x + (position.x * 2f - 1f) * halfW, cam.y + (position.y * 2f - 1f) * halfH, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            int w = pixelWidth, h = pixelHeight;
            return ViewportToWorldPoint(new Vector3(w > 0 ? position.x / w : 0f, h > 0 ? position.y / h : 0f, position.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            int w = pixelWidth, h = pixelHeight;
            return new Vector3(w > 0 ? position.x / w : 0f, h > 0 ? position.y / h : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }
    }
}
