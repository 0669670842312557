// Stand-in for Unity's colliders: shapes that only give bounds for raycasts and overlaps (no simulation).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>World-space axis-aligned bounds (a point at the object for a shapeless collider).</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>Bounds of a local box (center, size) carried through the transform.</summary>
        internal Bounds LocalBoxBounds(Vector3 center, Vector3 size)
        {
            Vector3 half = size * 0.5f;
            Vector3 first = transform.TransformPoint(center - half);
            Bounds b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y,
                    (i & 4) == 0 ? -half.z : half.z);
                b.Encapsulate(transform.TransformPoint(center + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return LocalBoxBounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        /// <summary>The sphere in world space: the radius takes the largest scale axis.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f)); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * (radius * 2f);
                size[direction] = Mathf.Max(height, radius * 2f);
                return LocalBoxBounds(center, size);
            }
        }
    }

    /// <summary>A mesh collider, taken as the unit cube of its object.</summary>
    public class MeshCollider : Collider
    {
        public bool convex;

        public override Bounds bounds
        {
            get { return LocalBoxBounds(Vector3.zero, Vector3.one); }
        }
    }
}
