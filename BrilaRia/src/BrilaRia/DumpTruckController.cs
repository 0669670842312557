/*
 * Animates a dump truck's steering and wheel spin from the base controller's velocity and turn
 * rate, and handles the truck's own turning and dumping. Turn toggles left and right press states
 * into a turn rate, and makes the truck creep at MoveSpeed while it turns without a move input.
 * Animate runs every frame: it slerps the steering axle between two yaw limits and spins both
 * axles. The D key plays the dump animation and releases whatever sits under the DumpTrigger
 * child.
 */
using UnityEngine;
using BrilaRia;

namespace BrilaRia
{
    public class DumpTruckController : ConstructionController
    {
        #region Private and Serialized Fields

        private float _ConvertedVelocity, _ConvertedRotation;
        [SerializeField] private float _WheelRotationAngle = 10f;
        private Quaternion _StartRotation, _EndRotation;

        #endregion

        #region Public Fields

        public Transform SteeringAxle, DriveAxle;
        public float WheelRotationSpeed;
        public bool RearWheelSteering;

        #endregion

        #region Unity Built-In Methods

        private void Start()
        {
            base.Start();
            // These limits hold only until the first Animate call, which rebuilds both.
            _StartRotation = Quaternion.Euler(SteeringAxle.localRotation.x, SteeringAxle.rotation.y - _WheelRotationAngle, SteeringAxle.localRotation.z);
            _EndRotation = Quaternion.Euler(SteeringAxle.localRotation.x, SteeringAxle.rotation.y + _WheelRotationAngle, SteeringAxle.localRotation.z);
        }

        private void Update()
        {
            base.Update();
        }

        #endregion

        #region Private Methods

        protected override void Animate()
        {
            // The limits are yaw ±_WheelRotationAngle with the axle's current X and Z angles kept,
            // so only the steering yaw changes.
            _EndRotation = Quaternion.Euler(SteeringAxle.localRotation.eulerAngles.x, _WheelRotationAngle, SteeringAxle.localRotation.eulerAngles.z);
            _StartRotation = Quaternion.Euler(SteeringAxle.localRotation.eulerAngles.x, -_WheelRotationAngle, SteeringAxle.localRotation.eulerAngles.z);

            _ConvertedVelocity = Mathf.Clamp(_Velocity, -0.5f, 0.5f);
            // Turn rate is clamped to ±0.5 and shifted by 0.5 into a 0..1 slerp factor; -0.5 picks
            // _StartRotation (-10° by default) in the forward case.
            _ConvertedRotation = Mathf.Clamp(_TurnRate, -0.5f, 0.5f);

            // Reversing, or rear-wheel steering, swaps the slerp ends, and both together cancel
            // out. Mathf.Sign(0) is 1, so a stationary truck counts as going forward.
            if (RearWheelSteering != Mathf.Sign(_Velocity) < 0f)
            {
                SteeringAxle.localRotation = Quaternion.Slerp(_EndRotation, _StartRotation, _ConvertedRotation + 0.5f);
            }
            else
            {
                SteeringAxle.localRotation = Quaternion.Slerp(_StartRotation, _EndRotation, _ConvertedRotation + 0.5f);
            }

            // Velocity clamped to ±0.5 and doubled gives a factor of -1..1 on WheelRotationSpeed
            // degrees per second about local X, applied to the first steered wheel child and to
            // the drive axle.
            SteeringAxle.GetChild(0).Rotate(Vector3.right * WheelRotationSpeed * Time.deltaTime * (_ConvertedVelocity * 2f));
            DriveAxle.Rotate(Vector3.right * WheelRotationSpeed * Time.deltaTime * (_ConvertedVelocity * 2f));
        }

        #endregion

        #region Button Specific Methods

        public override void Move(GameObject button)
        {
            base.Move(button);
            // A turn held without a move input keeps the truck creeping at MoveSpeed.
            if (!_Moving && _Turning)
                _Velocity = MoveSpeed;
        }

        public override void Turn(GameObject button)
        {
            if (_Selected)
            {
                // Press states only toggle while the truck is selected; any button whose name
                // lacks "Left" counts as right.
                if (button.name.Contains("Left"))
                    _ButtonsPressed[0] = !_ButtonsPressed[0];
                else
                    _ButtonsPressed[1] = !_ButtonsPressed[1];
            }
            _TurnRate = _ButtonsPressed[0] ? -TurnSpeed : 0;
            _TurnRate += _ButtonsPressed[1] ? TurnSpeed : 0;
            // Holding both sides, or neither, gives a turn rate of 0 and clears _Turning.
            _Turning = !(_ButtonsPressed[0] == _ButtonsPressed[1]);

            if (!_Moving)
                _Velocity = _Turning ? MoveSpeed : 0;
        }

        public void Dump()
        {
            _Anim.SetTrigger("Dump");
            Transform trigger = transform.Find("DumpTrigger");

            // Each call releases only the first child of DumpTrigger: it becomes non-kinematic, is
            // pushed opposite the truck's forward with 50 units of force, and is detached to the
            // scene root.
            if (trigger.childCount > 0)
            {
                Transform child = trigger.GetChild(0);
                child.GetComponent<Rigidbody>().isKinematic = false;
                child.GetComponent<Rigidbody>().AddForce(-transform.forward * 50f);
                child.parent = null;
            }
        }

        public override void ExtraInput(KeyCode key)
        {
            if (key == KeyCode.D)
            {
                Dump();
            }
        }

        #endregion
    }
}
