/*
 * Each physics step, pushes the two wheels' positions on the Rigidbody in opposite directions, in
 * proportion to their difference in suspension extension, to resist roll.
 */
using UnityEngine;


namespace BrilaRia
{
    public class AntiRollBar : MonoBehaviour
    {
        public WheelCollider LeftWheel;
        public WheelCollider RightWheel;

        public float AntiRoll = 100f;

        public void FixedUpdate()
        {
            WheelHit hit;
            // An airborne wheel counts as fully extended (1), while a grounded one ranges from 0
            // when compressed to 1 when extended.
            float travelL = 1f;
            float travelR = 1f;
            bool groundedL = LeftWheel.GetGroundHit(out hit);
            if (groundedL)
                travelL = (-LeftWheel.transform.InverseTransformPoint(hit.point).y - LeftWheel.radius) / LeftWheel.suspensionDistance;

            bool groundedR = RightWheel.GetGroundHit(out hit);
            if (groundedR)
                travelR = (-RightWheel.transform.InverseTransformPoint(hit.point).y - RightWheel.radius) / RightWheel.suspensionDistance;

            // For example, travelL 0.2, travelR 0.6 and AntiRoll 100 give -40, so the compressed
            // left side is pushed up by 40 and the right side down by 40.
            float antiRollForce = (travelL - travelR) * AntiRoll;

            if (groundedL)
                GetComponent<Rigidbody>().AddForceAtPosition(LeftWheel.transform.up * -antiRollForce, LeftWheel.transform.position);
            if (groundedR)
                GetComponent<Rigidbody>().AddForceAtPosition(RightWheel.transform.up * antiRollForce, RightWheel.transform.position);
        }
    }
}
