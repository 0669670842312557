// Stand-in for Unity's Plane (normal + distance from the origin) and GeometryUtility's frustum tests.
using System;

namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        /// <summary>Points p on the plane satisfy Dot(normal, p) + distance = 0; the normal is normalized.</summary>
        public Plane(Vector3 inNormal, float d)
        {
            m_Normal = inNormal.normalized;
            m_Distance = d;
        }

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        /// <summary>Signed distance: positive on the side the normal points to.</summary>
        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }

        public bool GetSide(Vector3 point) { return GetDistanceToPoint(point) > 0f; }

        /// <summary>Where the ray meets the plane; false (enter 0) when parallel, false with a negative enter when behind.</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float denom = Vector3.Dot(ray.direction, m_Normal);
            float num = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Math.Abs(denom) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = num / denom;
            return enter > 0f;
        }

        public override string ToString() { return "(normal:" + m_Normal + ", distance:" + m_Distance.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ")"; }
    }

    public static class GeometryUtility
    {
        /// <summary>The six inward-facing planes of what the camera sees (perspective or orthographic).</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            if (camera.orthographic)
            {
                return CalculateOrthographicPlanes(t.position, t.rotation, camera.orthographicSize, camera.aspect, camera.nearClipPlane, camera.farClipPlane);
            }
            return CalculateFrustumPlanes(t.position, t.rotation, camera.fieldOfView, camera.aspect, camera.nearClipPlane, camera.farClipPlane);
        }

        /// <summary>The six inward-facing planes of an orthographic view box of half height 'size'.</summary>
        public static Plane[] CalculateOrthographicPlanes(Vector3 position, Quaternion rotation, float size, float aspect, float nearClipPlane, float farClipPlane)
        {
            Vector3 right = rotation * Vector3.right, up = rotation * Vector3.up, forward = rotation * Vector3.forward;
            float halfW = size * aspect;
            var planes = new Plane[6];
            planes[0] = new Plane(right, position - right * halfW);
            planes[1] = new Plane(-right, position + right * halfW);
            planes[2] = new Plane(up, position - up * size);
            planes[3] = new Plane(-up, position + up * size);
            planes[4] = new Plane(forward, position + forward * nearClipPlane);
            planes[5] = new Plane(-forward, position + forward * farClipPlane);
            return planes;
        }

        /// <summary>
        /// The six planes (left, right, bottom, top, near, far) of a perspective view frustum whose normals point
        /// inwards, for a camera at 'position' looking along rotation * forward, with a vertical field of view in degrees.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Vector3 position, Quaternion rotation, float fieldOfView, float aspect, float nearClipPlane, float farClipPlane)
        {
            float halfH = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            Vector3 forward = rotation * Vector3.forward;
            var planes = new Plane[6];
            planes[0] = new Plane(rotation * new Vector3(1f, 0f, halfW), position);
            planes[1] = new Plane(rotation * new Vector3(-1f, 0f, halfW), position);
            planes[2] = new Plane(rotation * new Vector3(0f, 1f, halfH), position);
            planes[3] = new Plane(rotation * new Vector3(0f, -1f, halfH), position);
            planes[4] = new Plane(forward, position + forward * nearClipPlane);
            planes[5] = new Plane(-forward, position + forward * farClipPlane);
            return planes;
        }

        /// <summary>True when the box is inside or crosses every plane (is not wholly behind any of them).</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                // The box corner farthest along the normal.
                Vector3 corner = new Vector3(
                    c.x + (n.x >= 0f ? e.x : -e.x),
                    c.y + (n.y >= 0f ? e.y : -e.y),
                    c.z + (n.z >= 0f ? e.z : -e.z));
                if (plane.GetDistanceToPoint(corner) < 0f) return false;
            }
            return true;
        }
    }
}
