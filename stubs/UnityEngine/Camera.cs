// Stand-in for UnityEngine.Camera (the engine is not here): nothing is drawn. Camera.main is the first enabled camera
// of an active scene object tagged "MainCamera"; rays go from the camera's position through a pinhole view of
// `fieldOfView` (vertical) and `aspect`.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, aspect = 16f / 9f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public DepthTextureMode depthTextureMode;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, 1f);
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }
}
