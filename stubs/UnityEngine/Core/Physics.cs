// Stand-in for Unity's Physics queries: rays, lines and spheres tested against the bounds of active, enabled colliders (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray, line and sphere queries by testing each active, enabled collider on an allowed
    /// layer. A SphereCollider is tested against its true sphere, and every other collider against
    /// its world bounds box. Unity tests each collider's real shape, so a rotated box or a capsule
    /// is hit here earlier and over a larger area.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            // Unity gives the transform of the attached Rigidbody when there is one; this stub
            // always gives the collider's transform.
            get { return collider?.transform; }
        }

        /// <summary>Where on the collider's face the ray hit, from 0 to 1 across its local x and z (as a plane's texture).</summary>
        public Vector2 textureCoord { get; internal set; }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // ---- Raycast ----

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            return Raycast(origin, direction, out RaycastHit _, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray)
        {
            return Raycast(ray.origin, ray.direction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        // ---- Linecast ----

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Linecast(start, end, out RaycastHit _, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }

        // ---- Overlap ----

        /// <summary>Colliders whose bounds come within radius of the position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Colliders(layerMask, queryTriggerInteraction))
            {
                if (c is SphereCollider sphere)
                {
                    if ((sphere.WorldCenter - position).magnitude <= sphere.WorldRadius + radius)
                    {
                        list.Add(c);
                    }
                }
                else if (c.bounds.SqrDistance(position) <= radius * radius)
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        // ---- The test ----

        private static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction triggers)
        {
            // Unity's default (queries hit triggers) applies to UseGlobal.
            bool hitTriggers = triggers != QueryTriggerInteraction.Ignore;
            foreach (Object o in Engine.FindAll(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if (c.enabled && (hitTriggers || !c.isTrigger) && ((1 << c.gameObject.layer) & layerMask) != 0)
                {
                    yield return c;
                }
            }
        }

        /// <summary>Every hit along the ray within maxDistance, nearest first. A ray starting inside a collider misses it.</summary>
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask,
            QueryTriggerInteraction triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f)
            {
                return hits;
            }
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders(layerMask, triggers))
            {
                bool hit = c is SphereCollider sphere
                    ? HitSphere(origin, dir, sphere.WorldCenter, sphere.WorldRadius, out float distance, out Vector3 normal)
                    : HitBox(origin, dir, c.bounds, out distance, out normal);
                if (hit && distance <= maxDistance)
                {
                    Vector3 point = origin + dir * distance;
                    Vector3 local = c.transform.InverseTransformPoint(point);
                    // textureCoord is computed here for any collider from the local hit point.
                    // Unity fills it only for a MeshCollider and gives Vector2.zero otherwise.
                    hits.Add(new RaycastHit
                    {
                        point = point,
                        normal = normal,
                        distance = distance,
                        collider = c,
                        textureCoord = new Vector2(Mathf.Clamp01(local.x + 0.5f), Mathf.Clamp01(local.z + 0.5f))
                    });
                }
            }
            // RaycastAll therefore returns hits nearest first, whereas Unity documents no order
            // for its results.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static bool HitSphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float distance,
            out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 toOrigin = origin - center;
            float c = toOrigin.sqrMagnitude - radius * radius;
            if (c <= 0f)
            {
                return false;
            }
            float b = Vector3.Dot(toOrigin, dir);
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(discriminant);
            normal = (origin + dir * distance - center).normalized;
            return true;
        }

        private static bool HitBox(Vector3 origin, Vector3 dir, Bounds box, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = box.min;
            Vector3 max = box.max;
            if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y
                && origin.z >= min.z && origin.z <= max.z)
            {
                return false;
            }
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int enterAxis = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis];
                float d = dir[axis];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - o) / d;
                float t2 = (max[axis] - o) / d;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                }
                exit = Math.Min(exit, t2);
                if (enter > exit)
                {
                    return false;
                }
            }
            if (enter < 0f)
            {
                return false;
            }
            distance = enter;
            Vector3 n = Vector3.zero;
            n[enterAxis] = dir[enterAxis] > 0f ? -1f : 1f;
            normal = n;
            return true;
        }
    }
}
