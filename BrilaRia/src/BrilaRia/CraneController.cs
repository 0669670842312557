/*
 * Drives a crane's boom rotation, trolley wheel travel and hook height from toggle-style UI button
 * calls, and lets the hook pick up and drop cargo. The button methods flip the _Rotating,
 * _WheelMoving and _HookMoving flags and set a direction, and Update applies the motion each
 * frame. Trigger contacts latch the axis that was moving and add an opposing stop offset, which
 * cancels that motion until the contact ends. While cargo is held, its Rigidbody settings live on
 * a child holder object and are restored onto the cargo when it is dropped. All Unity callbacks do
 * nothing while MenuController reports the solar system or deep space view.
 */
using UnityEngine;
using BrilaRia;

namespace BrilaRia
{
    public class CraneController : MonoBehaviour
    {
        #region Private and Serialized Fields

        [SerializeField] private GameObject _CraneBoom, _Wheel, _Hook;
        [SerializeField] private Transform _CraneBase;

        /// <summary>
        /// Opposing offsets set on trigger contact; each is added to its direction and the sum is
        /// clamped to -1..1, so 1 + -1 yields 0 and halts that axis.
        /// </summary>
        private int _StopHookMoveDirection, _StopWheelDirection, _StopRotationDirection;
        private bool _Rotating, _WheelMoving, _HookMoving;
        /// <summary>
        /// Working hook limits; _HookMax shrinks while cargo is held and is reset to HookMaxHeight
        /// on drop.
        /// </summary>
        private float _HookMax, _HookMin;

        private GameObject _PickupObject;
        private Transform _PreviousParent;
        private int _CraneRotationDirection = -1;
        private int _WheelMoveDirection = -1;
        private int _HookMoveDirection = -1;

        /// <summary>
        /// Name of the axis that was moving when the trigger contact began ("Rotate", "Wheel" or
        /// "Hook"), or null when there is no contact; only that axis may be restarted during
        /// contact.
        /// </summary>
        private string _InitialTriggerInput;


        #endregion

        #region Public Fields

        public float RotateSpeed = 20f, WheelSpeed = 20f, HookSpeed = 20f;
        public float HookMaxHeight = 82f, HookMinHeight = 8f;
        /// <summary>
        /// Child object that carries the held cargo's Rigidbody settings while the cargo is
        /// parented to the hook.
        /// </summary>
        private GameObject _PickupInfoHolder;

        #endregion

        #region Unity Built-In Methods

        private void Start()
        {
            if (MenuController.InSolarSystem || MenuController.InDeepSpace)
                return;

            _PreviousParent = null;

            _HookMax = HookMaxHeight;
            _HookMin = HookMinHeight;

            _PickupInfoHolder = new GameObject("InfoHolder");
            _PickupInfoHolder.transform.parent = transform;

            var rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                // The body is made non-kinematic for the centre-of-mass reset and assignment, and
                // its original kinematic flag is restored afterwards.
                var isKinematic = rigidbody.isKinematic;
                if (isKinematic)
                    rigidbody.isKinematic = !isKinematic;
                rigidbody.ResetCenterOfMass();
                // The centre of mass is placed over the crane base horizontally, at half the
                // default height.
                rigidbody.centerOfMass = new Vector3(_CraneBase.localPosition.x, rigidbody.centerOfMass.y * 0.5f, _CraneBase.localPosition.z);
                rigidbody.isKinematic = isKinematic;
            }
        }

        private void Update()
        {
            if (MenuController.InSolarSystem || MenuController.InDeepSpace)
                return;

            if (_Rotating)
                _CraneBoom.transform.Rotate(0, 0, Mathf.Clamp(_CraneRotationDirection + _StopRotationDirection, -1, 1) * RotateSpeed *
                    Time.deltaTime);

            // Clamp wheel movement.
            if (_Wheel.transform.localPosition.y < 11f)
                _Wheel.transform.localPosition = new Vector3(_Wheel.transform.localPosition.x, 11, _Wheel.transform.localPosition.z);
            else if (_Wheel.transform.localPosition.y > 120f)
                _Wheel.transform.localPosition = new Vector3(_Wheel.transform.localPosition.x, 120, _Wheel.transform.localPosition.z);

            if (_WheelMoving)
                _Wheel.transform.Translate(Vector3.right * Mathf.Clamp(_WheelMoveDirection + _StopWheelDirection, -1, 1) * WheelSpeed *
                    Time.deltaTime);

            if (_HookMoving)
            {
                _Hook.transform.localPosition += (Vector3.up * (Mathf.Clamp(_HookMoveDirection + _StopHookMoveDirection, -1, 1) *
                    HookSpeed * Time.deltaTime));
                _Hook.transform.localPosition = new Vector3(_Hook.transform.localPosition.x,
                    Mathf.Clamp(_Hook.transform.localPosition.y, _HookMin, _HookMax), _Hook.transform.localPosition.z);
            }
            // Draws the same 5-unit downward segment that AttachCargo line-casts for cargo.
            Debug.DrawLine(_Hook.transform.position, _Hook.transform.position + new Vector3(0, -5, 0), Color.red);
        }

        private void FixedUpdate()
        {
            if (MenuController.InSolarSystem || MenuController.InDeepSpace)
                return;

            if (_PickupInfoHolder.transform.GetComponent<Rigidbody>() != null && _PickupInfoHolder.transform.GetComponent<Rigidbody>().useGravity)
                _PickupInfoHolder.transform.GetComponent<Rigidbody>().AddForce(-Physics.gravity);
        }

        #endregion

        #region Private Methods

        private void GrabObject(GameObject pickupObject)
        {
            _PickupObject = pickupObject.transform.gameObject;
            _PreviousParent = _PickupObject.transform.parent;
            _PickupObject.transform.parent = _Hook.transform;
            // Lowers the hook's clamp limit by half the cargo's rendered height; extents.y of 3
            // turns 82 into 79.
            _HookMax -= _PickupObject.GetComponent<Renderer>().bounds.extents.y;
            _PickupObject.SendMessage("PickedUp");
        }

        #endregion

        #region Collision Methods

        private void OnTriggerEnter()
        {
            // The axes are checked in the order rotate, wheel, hook, and each check needs the
            // latch still empty, so only the first moving axis is latched and stopped.
            if (_Rotating && _InitialTriggerInput == null)
            {
                _StopRotationDirection = -_CraneRotationDirection;
                _InitialTriggerInput = "Rotate";
            }
            if (_WheelMoving && _InitialTriggerInput == null)
            {
                _StopWheelDirection = -_WheelMoveDirection;
                _InitialTriggerInput = "Wheel";
            }
            if (_HookMoving && _InitialTriggerInput == null)
            {
                _StopHookMoveDirection = -_HookMoveDirection;
                _InitialTriggerInput = "Hook";
            }
        }

        private void OnTriggerExit()
        {
            // Clears every stop offset and the latch, freeing all three axes.
            _StopHookMoveDirection = 0;
            _StopWheelDirection = 0;
            _StopRotationDirection = 0;
            _InitialTriggerInput = null;
        }

        private void CopyRigidbody(Rigidbody fromRigidbody,Rigidbody toRigidbody)
        {
            // Copies these eight settings only; velocities and other Rigidbody state are not
            // carried over.
            toRigidbody.mass = fromRigidbody.mass;
            toRigidbody.drag = fromRigidbody.drag;
            toRigidbody.angularDrag = fromRigidbody.angularDrag;
            toRigidbody.useGravity = fromRigidbody.useGravity;
            toRigidbody.isKinematic = fromRigidbody.isKinematic;
            toRigidbody.interpolation = fromRigidbody.interpolation;
            toRigidbody.collisionDetectionMode = fromRigidbody.collisionDetectionMode;
            toRigidbody.constraints = fromRigidbody.constraints;
        }
        #endregion

        #region Button Specific Methods

        public void RotateCrane(GameObject button)
        {
            // Called on both press and release, so the flag toggles and the motion runs while the
            // button is held. It can only become true with no latch or a "Rotate" latch. When
            // latched with direction 1 and stop -1, pressing Left gives -2, clamped to -1, so the
            // boom moves away from the contact, while Right gives 0 and stays blocked.
            _Rotating = !_Rotating && (_InitialTriggerInput == null || _InitialTriggerInput == "Rotate");
            // Button names containing neither word keep the previous direction.
            if (button.transform.name.Contains("Left"))
                _CraneRotationDirection = -1;
            else if (button.transform.name.Contains("Right"))
                _CraneRotationDirection = 1;
        }

        public void MoveWheel(GameObject button)
        {
            // Same toggle and latch rule as RotateCrane, applied to the wheel axis.
            _WheelMoving = !_WheelMoving && (_InitialTriggerInput == null || _InitialTriggerInput == "Wheel");
            if (button.transform.name.Contains("Extend"))
                _WheelMoveDirection = -1;
            else if (button.transform.name.Contains("Retract"))
                _WheelMoveDirection = 1;
        }

        public void MoveHook(GameObject button)
        {
            // Same toggle and latch rule as RotateCrane, applied to the hook axis; Raise maps to
            // -1 and Drop to +1.
            _HookMoving = !_HookMoving && (_InitialTriggerInput == null || _InitialTriggerInput == "Hook");
            if (button.transform.name.Contains("Raise"))
                _HookMoveDirection = -1;
            else if (button.transform.name.Contains("Drop"))
                _HookMoveDirection = 1;
        }

        public void AttachCargo(GameObject button)
        {
            // Attach works only with nothing held and Detach only while holding, so repeated
            // presses of either button do nothing.
            if (button.transform.name.Contains("Attach") && _PickupObject == null)
            {
                RaycastHit hit;
                if (Physics.Linecast(_Hook.transform.position, _Hook.transform.position + new Vector3(0, -5, 0), out hit))
                {
                    // The first component implementing ICranePickup decides the grab, and the loop
                    // ends at the break after it.
                    var monoBehaviours = hit.transform.gameObject.GetComponents<MonoBehaviour>();
                    foreach (var monoBehaviour in monoBehaviours)
                    {
                        if (monoBehaviour is ICranePickup)
                        {
                            GrabObject(hit.transform.gameObject);
                            // Clears any trigger latch and stop offsets so that all axes are free
                            // once the cargo is attached.
                            OnTriggerExit();

                            if (monoBehaviour.transform.GetComponent<Rigidbody>() != null)
                            {
                                _PickupInfoHolder.AddComponent<Rigidbody>();
                                CopyRigidbody(monoBehaviour.transform.GetComponent<Rigidbody>(),
                                    _PickupInfoHolder.transform.GetComponent<Rigidbody>());
                                // The cargo's body is removed at once, so the cargo moves only as
                                // a child of the hook while its settings wait on the holder.
                                DestroyImmediate(monoBehaviour.GetComponent<Rigidbody>());
                            }
                            break;
                        }
                    }
                }
            }
            else if (button.transform.name.Contains("Detach") && _PickupObject != null)
            {
                if (_PickupInfoHolder.transform.GetComponent<Rigidbody>() != null)
                {
                    // Rebuilds a Rigidbody on the cargo from the holder's copy before the cargo is
                    // released.
                    CopyRigidbody(_PickupInfoHolder.transform.GetComponent<Rigidbody>(), _PickupObject.AddComponent<Rigidbody>());
                }

                _PickupObject.SendMessage("Dropped");

                _HookMax = HookMaxHeight;
                // Returns the cargo to the parent it had when it was grabbed.
                _PickupObject.transform.parent = _PreviousParent;
                _PickupObject = null;

                // Leaves the holder without a Rigidbody, so the next grab adds a fresh one.
                DestroyImmediate(_PickupInfoHolder.transform.GetComponent<Rigidbody>());
            }
        }

        #endregion
    }
}
