// Stand-in for Unity's Camera: the main camera and rays from screen points through a perspective view.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in Engine.ActiveObjects())
                    foreach (var c in go.components)
                        if (c is Camera cam && cam.enabled)
                        {
                            if (go.CompareTag("MainCamera"))
                                return cam;
                            if (first == null)
                                first = cam;
                        }
                return first;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            var tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2f * position.x / w - 1f) * tan * w / h, (2f * position.y / h - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
