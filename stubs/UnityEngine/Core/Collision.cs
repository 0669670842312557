// Stand-in for Unity's Collision and ContactPoint: what OnCollision* messages carry (made by the runner, as physics would).
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }

        public Vector3 normal { get; internal set; }

        public Collider thisCollider { get; internal set; }

        public Collider otherCollider { get; internal set; }

        public float separation { get; internal set; }
    }

    public class Collision
    {
        private readonly ContactPoint[] _contacts;

        /// <summary>A collision with nothing (no contacts).</summary>
        public Collision()
        {
            _contacts = new ContactPoint[0];
        }

        /// <summary>
        /// Runner API: a collision of thisCollider (the receiver's) with otherCollider: one contact at
        /// the point of the other's bounds nearest this collider's centre, its normal pointing to this one.
        /// </summary>
        public Collision(Collider thisCollider, Collider otherCollider, Vector3 relativeVelocity = default)
        {
            collider = otherCollider;
            this.relativeVelocity = relativeVelocity;
            Vector3 here = thisCollider.bounds.center;
            Bounds other = otherCollider.bounds;
            Vector3 point = new Vector3(Mathf.Clamp(here.x, other.min.x, other.max.x),
                Mathf.Clamp(here.y, other.min.y, other.max.y), Mathf.Clamp(here.z, other.min.z, other.max.z));
            Vector3 normal = here - point;
            normal = normal.sqrMagnitude > 0f ? normal.normalized : Vector3.up;
            _contacts = new[]
            {
                new ContactPoint
                {
                    point = point,
                    normal = normal,
                    thisCollider = thisCollider,
                    otherCollider = otherCollider
                }
            };
        }

        public Collider collider { get; }

        public GameObject gameObject
        {
            get { return collider?.gameObject; }
        }

        public Transform transform
        {
            get { return collider?.transform; }
        }

        public Vector3 relativeVelocity { get; }

        public Vector3 impulse
        {
            get { return Vector3.zero; }
        }

        public ContactPoint[] contacts
        {
            get { return (ContactPoint[])_contacts.Clone(); }
        }

        public int contactCount
        {
            get { return _contacts.Length; }
        }

        public ContactPoint GetContact(int index)
        {
            return _contacts[index];
        }
    }
}
