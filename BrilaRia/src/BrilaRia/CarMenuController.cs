/*
 * Drives the car under the main camera's target from on-screen arrow buttons. The buttons only
 * flip flags in _CarControls; FixedUpdate turns those flags into steering, throttle and a timed
 * brake each physics step once Activate has found the car.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

namespace BrilaRia
{
    public class CarMenuController : MonoBehaviour
    {
        private enum Controls
        {
            TurnLeft,
            TurnRight,
            Accelerate,
            Stop
        }

        public UIEventTrigger UpArrow;
        public UIEventTrigger DownArrow;
        public UIEventTrigger LeftArrow;
        public UIEventTrigger RightArrow;

        public CarController CurrentCar;

        private float _AccelTime = 0;
        private bool _IsActivated = false;
        /// <summary>
        /// One flag per Controls value, indexed by the enum's integer value.
        /// </summary>
        private bool[] _CarControls = new bool[4];

        private void Start()
        {
            // Pressing up accelerates and cancels braking; releasing it stops accelerating and
            // starts braking.
            UpArrow.Add("onPress", this, "MoveCarForward", true);
            UpArrow.Add("onPress", this, "StopCar", false);
            UpArrow.Add("onRelease", this, "MoveCarForward", false);
            UpArrow.Add("onRelease", this, "StopCar", true);
            LeftArrow.Add("onPress", this, "SteerLeft", true);
            LeftArrow.Add("onRelease", this, "SteerLeft", false);
            RightArrow.Add("onPress", this, "SteerRight", true);
            RightArrow.Add("onRelease", this, "SteerRight", false);
        }

        private void FixedUpdate()
        {
            if (_IsActivated)
            {
                float lSteeringAngle = 0;
                float lAccel = 0;
                float lFootBrake = 0;
                
                // Left and right cancel each other, so holding both gives a steering value of 0.
                if (_CarControls[(int)Controls.TurnLeft])
                    lSteeringAngle--;
                if (_CarControls[(int)Controls.TurnRight])
                    lSteeringAngle++;
                if (_CarControls[(int)Controls.Accelerate])
                    lAccel++;

                // _AccelTime grows by the physics step only while accelerating, and sets how long
                // the brake later stays on.
                _AccelTime = lAccel > 0 ? _AccelTime + Time.fixedDeltaTime : _AccelTime;

                if (_CarControls[(int)Controls.Stop])
                {
                    // The brake drains _AccelTime at 0.6 times real time, so it lasts about 1.67
                    // times as long as the car accelerated: 3 seconds of throttle gives about 5
                    // seconds of braking. Once _AccelTime reaches zero, braking ends and the
                    // counter resets.
                    if (_AccelTime > 0 && lAccel < 1)
                    {
                        lFootBrake = 1;
                        _AccelTime -= Time.fixedDeltaTime * 0.6f;
                    }
                    else
                    {
                        _CarControls[(int)Controls.Stop] = false;
                        _AccelTime = 0;
                    }
                }
                Debug.Log("Brake is on: " + _CarControls[(int)Controls.Stop]);
                Debug.Log("Steering: " + lSteeringAngle + " Accelerate: " + lAccel + " Brake: " + lFootBrake);
                // In the Standard Assets CarController, the fourth argument of Move is the
                // handbrake, so the computed brake value goes there.
                CurrentCar.Move(lSteeringAngle, lAccel, lAccel, lFootBrake);
            }
        }


        /// <summary>
        /// FixedUpdate does nothing until this runs; it takes the CarController found under the
        /// main camera's current target.
        /// </summary>
        public void Activate()
        {
            MenuController.Instance.CloseCurrentMenu();
            MenuController.Instance.OpenMenu(MenuController.CarMenu);
            CameraController lSceneCamera = Camera.main.GetComponent<CameraController>();
            CurrentCar = lSceneCamera.Target.GetComponentInChildren<CarController>();
            _IsActivated = true;
        }

        public void StopCar(bool value)
        {
            _CarControls[(int)Controls.Stop] = value;
        }

        public void MoveCarForward(bool value)
        {
            _CarControls[(int)Controls.Accelerate] = value;
        }

        public void SteerLeft(bool value)
        {
            _CarControls[(int)Controls.TurnLeft] = value;
        }

        public void SteerRight(bool value)
        {
            _CarControls[(int)Controls.TurnRight] = value;
        }
    }
}
