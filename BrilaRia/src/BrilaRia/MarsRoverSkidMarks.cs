/*
 * Each frame, moves this object to the wheel position of the paired WheelCollider by casting a ray
 * down from the collider's centre. It also activates the assigned prefab once at start.
 */
using UnityEngine;

namespace BrilaRia
{
    public class MarsRoverSkidMarks : MonoBehaviour
    {
        public WheelCollider CorrespondingCollider;

        public GameObject skidMarkPrefab = null;

        // Use this for initialization
        void Start()
        {
            skidMarkPrefab.gameObject.SetActive(true);
        }
        // Update is called once per frame
        void Update()
        {
            RaycastHit hit;
            Vector3 ColliderCenterPoint = CorrespondingCollider.transform.TransformPoint(CorrespondingCollider.center);

            // The ray follows the collider's own negative up axis, so it tilts with the vehicle.
            // It reaches suspensionDistance + radius, e.g. 0.3 + 0.5 = 0.8 units, which is a fully
            // extended wheel's lowest point.
            if (Physics.Raycast(ColliderCenterPoint, -CorrespondingCollider.transform.up, out hit, CorrespondingCollider.suspensionDistance +
            CorrespondingCollider.radius))
            {
                // On a hit, lifting the hit point by one radius puts this object at the centre of
                // a wheel resting on the ground.
                transform.position = hit.point + (CorrespondingCollider.transform.up * CorrespondingCollider.radius);
            }
            else
            {
                // With no ground in reach, it falls back to the fully extended suspension
                // position.
                transform.position = ColliderCenterPoint - (CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance);
            }
        }
    }
}
