// Stand-in for Unity's physics bodies (Rigidbody, ConstantForce, WheelCollider, WheelHit) and the 2D collision parts (Collider2D, CircleCollider2D, Collision2D): they hold what is set; nothing is simulated.
namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None
    }

    public enum RigidbodyInterpolation
    {
        None
    }

    public enum CollisionDetectionMode
    {
        Discrete
    }

    /// <summary>
    /// A physics body: holds its velocity, mass, drag, switches and constraints. There is no
    /// simulation, so forces change nothing and the body never moves by itself.
    /// </summary>
    public class Rigidbody : Component
    {
        private Vector3? _centerOfMass;

        public Vector3 velocity { get; set; }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public bool useGravity { get; set; } = true;

        public bool isKinematic { get; set; }

        public RigidbodyConstraints constraints { get; set; } = RigidbodyConstraints.None;

        public RigidbodyInterpolation interpolation { get; set; } = RigidbodyInterpolation.None;

        public CollisionDetectionMode collisionDetectionMode { get; set; } = CollisionDetectionMode.Discrete;

        /// <summary>
        /// In the body's local space. Until set, it is worked out from the colliders: the centre of
        /// the box around the bounds of the enabled colliders of the object and its children (the
        /// object's origin if it has none); a child's collider under a body of its own is not this
        /// body's.
        /// </summary>
        public Vector3 centerOfMass
        {
            get { return _centerOfMass ?? ColliderCentre(); }
            set { _centerOfMass = value; }
        }

        /// <summary>Forgets a centre of mass that was set: it is worked out from the colliders again.</summary>
        public void ResetCenterOfMass()
        {
            _centerOfMass = null;
        }

        public void AddForce(Vector3 force)
        {
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
        }

        public void AddRelativeTorque(Vector3 torque)
        {
        }

        private Vector3 ColliderCentre()
        {
            bool any = false;
            Bounds box = default;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                if (!c.enabled || c.GetComponentInParent<Rigidbody>() != this)
                {
                    continue;
                }
                if (any)
                {
                    box.Encapsulate(c.bounds);
                }
                else
                {
                    box = c.bounds;
                    any = true;
                }
            }
            return any ? transform.InverseTransformPoint(box.center) : Vector3.zero;
        }
    }

    /// <summary>A steady push on a body: holds its forces and torques (nothing is pushed).</summary>
    [RequireComponent(typeof(Rigidbody))]
    public class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }

        public Vector3 relativeForce { get; set; }

        public Vector3 torque { get; set; }

        public Vector3 relativeTorque { get; set; }
    }

    /// <summary>Where a wheel touches the ground.</summary>
    public struct WheelHit
    {
        public Vector3 point { get; set; }
    }

    /// <summary>
    /// A vehicle wheel: holds its size, suspension, torques and steering. Without simulation it
    /// never turns; it is grounded when the ground lies under it. For raycasts it is a sphere of its radius.
    /// </summary>
    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public float motorTorque;
        public float brakeTorque;

        /// <summary>Degrees about the wheel's up axis (positive to the right).</summary>
        public float steerAngle;

        /// <summary>Turns a minute: 0, as the wheel never rolls.</summary>
        public float rpm
        {
            get { return 0f; }
        }

        /// <summary>True when another object's collider lies within the wheel's radius and suspension below its centre.</summary>
        public bool isGrounded
        {
            get
            {
                foreach (RaycastHit hit in Physics.RaycastAll(transform.TransformPoint(center), -transform.up, radius + suspensionDistance))
                {
                    if (hit.transform.root != transform.root)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (radius * scale * 2f));
            }
        }

        /// <summary>The ground contact: none (false).</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            return false;
        }

        /// <summary>
        /// Where the wheel is and how it is turned: at its centre in world space, turned as its
        /// object and then by the steering angle about the object's up axis.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.TransformPoint(center);
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    /// <summary>A 2D collider (no 2D physics here: it only belongs to its object).</summary>
    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    /// <summary>What OnCollision*2D messages carry: the other object (made by the runner, as 2D physics would).</summary>
    public class Collision2D
    {
        /// <summary>A collision with nothing.</summary>
        public Collision2D()
        {
        }

        /// <summary>Runner API: a collision with otherCollider (the other object's).</summary>
        public Collision2D(Collider2D otherCollider)
        {
            collider = otherCollider;
        }

        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider?.gameObject; }
        }

        public Transform transform
        {
            get { return collider?.transform; }
        }
    }
}
