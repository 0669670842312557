// Stand-in for Unity's Camera: renders nothing, but converts between screen, viewport and world as a pinhole camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Enabled())
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get { return new List<Camera>(Enabled()).ToArray(); }
        }

        private static IEnumerable<Camera> Enabled()
        {
            foreach (Object o in Engine.FindAll(typeof(Camera), false))
            {
                Camera c = (Camera)o;
                if (c.enabled)
                {
                    yield return c;
                }
            }
        }

        public Rect pixelRect
        {
            get
            {
                return new Rect(rect.x * Screen.width, rect.y * Screen.height,
                    rect.width * Screen.width, rect.height * Screen.height);
            }
            set
            {
                rect = new Rect(value.x / Screen.width, value.y / Screen.height,
                    value.width / Screen.width, value.height / Screen.height);
            }
        }

        /// <summary>
        /// Unity lets aspect be set and later reset; here it is read-only and always derived from
        /// pixelRect, with 1 when the height is zero.
        /// </summary>
        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        // ---- Conversions ----

        /// <summary>Half the view's height at distance 1 (perspective) or in world units (orthographic).</summary>
        private float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
        }

        /// <summary>A point in camera space (x right, y up, z forward) from viewport x, y and depth z.</summary>
        private Vector3 ViewportToCamera(Vector3 v)
        {
            float halfHeight = HalfHeight(v.z);
            float halfWidth = halfHeight * aspect;
            return new Vector3((v.x * 2f - 1f) * halfWidth, (v.y * 2f - 1f) * halfHeight, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            float halfWidth = halfHeight * aspect;
            if (halfHeight == 0f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ViewportToCamera(position);
        }

        /// <summary>
        /// Unity exposes ScreenToViewportPoint, ViewportToScreenPoint and ViewportPointToRay
        /// publicly; this stub keeps all three private, so callers can reach them only through the
        /// public world and ray conversions.
        /// </summary>
        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        private Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        /// <summary>The ray from the near plane through that screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        private Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic
                ? transform.forward
                : ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - transform.position;
            return new Ray(near, direction);
        }
    }
}
