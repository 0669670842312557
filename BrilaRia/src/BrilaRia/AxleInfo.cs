using UnityEngine;
using System.Collections.Generic;


namespace BrilaRia
{
    /// <summary>
    /// Steers one axle by rotating its transform and ramps motor torque and braking for its wheels.
    /// </summary>
    public class AxleInfo : MonoBehaviour
    {
        private bool _Moving;
        private bool _Strafing;

        // The axles weels
        public List<WheelCollider> Wheels = new List<WheelCollider>();

        //===== Basic Traction =====
        // Motor axle?
        public bool Motor = true;
        // Steering axle?
        public bool RegularSteering;

        private bool _Turning;

        // The rate and direction of turns.
        private int _TurnRate;
        // Normal angle turn of the axle - you can't go above this angle
        public float NormalTurnAngle = 30;
        //  The speed in angle/second that the wheel can turn
        public float SteeringRotationRate = 45;

        //===== Acceleration =====

        /// Torque Acceleration.
        public float TorqueAcceleration = 20;

        /// Torque Max.
        public float MaxTorque = 200;

        //===== End Acceleration =====

        // The rate and direction of move.
        private int _MoveRate;
        // Quaternion for the max left angle
        private Quaternion _MaxLeftRotation;
        //Quaternion for the max right angle
        private Quaternion _MaxRightRotation;
        // Transform reference for performance
        private Transform _MyTrans;
        // The turning postion as modified by the positions
        private float _TurnPosition;
        // The torque will handle some other variables
        private float _CurrentTorque;
        // The trakes will handle some other variables
        private float _CurrentBrakeTorque;
        // Start Rotation
        private float _StartYRotation;

        void Start()
        {
            _MyTrans = transform;

            // Get wheel depending if its provided
            if (Wheels.Count == 0)
            {
                foreach (WheelCollider wheel in GetComponentsInChildren<WheelCollider>())
                    Wheels.Add(wheel);
            }

            // Steering interpolates between the starting yaw minus and plus NormalTurnAngle.
            _MaxLeftRotation = Quaternion.Euler(_MyTrans.localRotation.eulerAngles.x,
                                                _MyTrans.localRotation.eulerAngles.y - NormalTurnAngle,
                                                _MyTrans.localRotation.eulerAngles.z);
            _MaxRightRotation = Quaternion.Euler(_MyTrans.localRotation.eulerAngles.x,
                                                 _MyTrans.localRotation.eulerAngles.y + NormalTurnAngle,
                                                 _MyTrans.localRotation.eulerAngles.z);
            // _TurnPosition runs from 0 to 2 * NormalTurnAngle. The midpoint is straight ahead, so
            // the axle starts centred.
            _TurnPosition = NormalTurnAngle;
            _StartYRotation = _MyTrans.localRotation.eulerAngles.y;
        }

        void FixedUpdate()
        {
            if (_Turning)
            {
                if (_Strafing)
                {
                    // Strafing is not clamped and rolls the axle about its forward axis.
                    _TurnPosition += Time.fixedDeltaTime * SteeringRotationRate * _TurnRate;
                    _MyTrans.Rotate(Vector3.forward, Time.fixedDeltaTime * SteeringRotationRate * _TurnRate);
                }
                else if (RegularSteering)
                {
                    // At 45°/s and a 0.02 s step, each step moves 0.9°. A ratio of 30/60 = 0.5 is
                    // straight ahead.
                    _TurnPosition = Mathf.Clamp(_TurnPosition + Time.fixedDeltaTime * SteeringRotationRate * _TurnRate, 0, 2 * NormalTurnAngle);
                    _MyTrans.localRotation = Quaternion.Slerp(_MaxLeftRotation, _MaxRightRotation, _TurnPosition / (2 * NormalTurnAngle));
                }
            }

            if (_MoveRate != 0)
            {
                _CurrentBrakeTorque = 0;
                if (Motor)
                    _CurrentTorque = Mathf.Clamp(_CurrentTorque + Time.fixedDeltaTime * TorqueAcceleration * _MoveRate, -MaxTorque, MaxTorque);
            }
            else
            {
                // With no move input, torque decays at the same rate. The last step snaps to 0
                // instead of crossing zero and changing sign.
                if (!Mathf.Approximately(_CurrentTorque, 0))
                {
                    if (Mathf.Sign(_CurrentTorque - Time.fixedDeltaTime * TorqueAcceleration * Mathf.Sign(_CurrentTorque))
                        == Mathf.Sign(_CurrentTorque))
                        _CurrentTorque -= Time.fixedDeltaTime * TorqueAcceleration * Mathf.Sign(_CurrentTorque);
                    else
                        _CurrentTorque = 0;
                }
                // Brakes stay on whenever there is no move input, at 2 * 20 = 40 by default.
                _CurrentBrakeTorque = TorqueAcceleration * 2;
            }

            foreach (WheelCollider wheel in Wheels)
            {
                wheel.motorTorque = _CurrentTorque;
                wheel.brakeTorque = _CurrentBrakeTorque;

                RotateWheel(wheel);
            }
        }

        /// <summary>
        /// Rotate wheel to account for weird meshes.
        /// </summary>
        /// <param name="collider">The wheelcollider to access.</param>
        private void RotateWheel(WheelCollider collider)
        {
            Vector3 pos;
            Quaternion quat;
            // Each wheel collider needs its visual mesh as its first child.
            Transform visualWheel = collider.transform.GetChild(0);
            // Converts to an angle around centre. For example, _TurnPosition 45 with
            // NormalTurnAngle 30 gives 15.
            collider.steerAngle = _TurnPosition - NormalTurnAngle;
            collider.GetWorldPose(out pos, out quat);
            visualWheel.localPosition = new Vector3(visualWheel.localPosition.x,
                                               collider.transform.InverseTransformPoint(pos).y,
                                               visualWheel.localPosition.z);
            visualWheel.rotation = quat;
        }

        /// <summary>
        /// The directions scale the rates, so -1, 0 and 1 reverse, stop or apply them. Any nonzero
        /// turn counts as turning.
        /// </summary>
        public void Input(int moveDirection, int turnDirection, bool strafing)
        {
            _MoveRate = moveDirection;
            _TurnRate = turnDirection;
            _Turning = !(_TurnRate == 0);
            _Strafing = strafing;
        }
    }
}
