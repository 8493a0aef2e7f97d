// Stand-in for the Unity engine: UnityEngine.Camera. Nothing is rendered. Screen/world conversions use
// orthographic maths from the camera's world position (rotation is not applied): the view is
// 2*orthographicSize high and aspect times that wide, centred on the camera.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        /// <summary>Called after any camera renders; kept for subscribers (nothing renders here).</summary>
        public static CameraCallback onPostRender;

        private Shader m_ReplacementShader;
        private string m_ReplacementTag;

        /// <summary>The first enabled camera on an active GameObject tagged "MainCamera" (creation order).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.FindLive<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>The target texture's width when rendering into one, else the screen's.</summary>
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight;

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            m_ReplacementShader = shader;
            m_ReplacementTag = replacementTag;
        }

        public void ResetReplacementShader()
        {
            m_ReplacementShader = null;
            m_ReplacementTag = null;
        }

        /// <summary>Screen pixels (origin bottom-left) to world; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                eye.x + (position.x / pixelWidth * 2f - 1f) * halfWidth,
                eye.y + (position.y / pixelHeight * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        /// <summary>World to screen pixels (origin bottom-left); z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                ((position.x - eye.x) / halfWidth + 1f) * 0.5f * pixelWidth,
                ((position.y - eye.y) / halfHeight + 1f) * 0.5f * pixelHeight,
                position.z - eye.z);
        }

        internal static void ResetState()
        {
            onPostRender = null;
        }
    }
}
