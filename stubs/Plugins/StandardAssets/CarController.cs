// Stand-in for Standard Assets' CarController (UnityStandardAssets.Vehicles.Car): no car physics; Move keeps the last inputs it was given.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        public float Steering { get; private set; }
        public float Accel { get; private set; }
        public float FootBrake { get; private set; }
        public float Handbrake { get; private set; }

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            Steering = steering;
            Accel = accel;
            FootBrake = footbrake;
            Handbrake = handbrake;
        }
    }
}
