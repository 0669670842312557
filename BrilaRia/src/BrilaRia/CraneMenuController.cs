/*
 * Shows the crane control menu whenever the main camera's CameraController targets an object whose
 * name contains "Crane", and binds its eight buttons to that object's CraneController. Update
 * compares the cached camera target with the current one each frame. On a change it closes and
 * unbinds the menu, then rebinds when the new target is a crane. _ButtonsAlreadySet links the two
 * steps: it stops the binding from repeating every frame and marks when the menu needs closing.
 */
using UnityEngine;
using BrilaRia;

namespace BrilaRia
{
    public class CraneMenuController : MonoBehaviour
    {
        #region Private Fields

        private bool _ButtonsAlreadySet;
        private Transform _CameraTarget;
        private CameraController _CamControl;

        #endregion
        #region Unity Built-In Methods

        private void Start()
        {
            // The camera component and its first target are cached once; Update later refreshes
            // the cached target but not the component.
            _CamControl = Camera.main.GetComponent<CameraController>();
            _CameraTarget = _CamControl.Target;
        }

        private void Update()
        {
            if (_CamControl != null)
            {
                // A target change closes this menu and unbinds the buttons only if they were
                // bound, then caches the new target.
                if (_CameraTarget != _CamControl.Target)
                {
                    if (_ButtonsAlreadySet)
                    {
                        MenuController.Instance.CloseMenu(this.gameObject);
                        this.ResetButtons();
                    }

                    _CameraTarget = _CamControl.Target;
                }
            }

            // The name check is the only test for a crane target; binding sets _ButtonsAlreadySet,
            // so this block runs once per crane selection.
            if (_CameraTarget != null && _CameraTarget.transform.name.Contains("Crane") && !_ButtonsAlreadySet)
            {
                this.SetButtons();
                // Any open menu is closed first, so this menu opens in its place.
                MenuController.Instance.CloseCurrentMenu();
                MenuController.Instance.OpenMenu(this.gameObject);
            }
        }

        #endregion

        #region Button Specific Methods

        public void SetButtons()
        {
            // The target is assumed to carry a CraneController; that instance receives every
            // binding below.
            var craneController = _CameraTarget.GetComponent<CraneController>();

            // Clears every existing handler on all eight buttons, so a switch to another crane
            // never leaves calls bound to the previous one.
            this.transform.Find("Rotate/RotateLeftButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Rotate/RotateRightButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Wheel/ExtendWheelButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Wheel/RetractWheelButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Hook/DropHookButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Hook/RaiseHookButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Cargo/AttachCargoButton").GetComponent<UIEventTrigger>().DestroyAllEvents();
            this.transform.Find("Cargo/DetachCargoButton").GetComponent<UIEventTrigger>().DestroyAllEvents();

            // Motion buttons get the same method on press and release, because the CraneController
            // handlers toggle and so move only while the button is held. Each button passes its
            // own GameObject so the handler can read the direction from its name.
            this.transform.Find("Rotate/RotateLeftButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "RotateCrane", this.transform.Find("Rotate/RotateLeftButton").gameObject);
            this.transform.Find("Rotate/RotateLeftButton").GetComponent<UIEventTrigger>().Add("onRelease", craneController, "RotateCrane", this.transform.Find("Rotate/RotateLeftButton").gameObject);

            this.transform.Find("Rotate/RotateRightButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "RotateCrane", this.transform.Find("Rotate/RotateRightButton").gameObject);
            this.transform.Find("Rotate/RotateRightButton").GetComponent<UIEventTrigger>().Add("onRelease", craneController, "RotateCrane", this.transform.Find("Rotate/RotateRightButton").gameObject);

            this.transform.Find("Wheel/ExtendWheelButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "MoveWheel", this.transform.Find("Wheel/ExtendWheelButton").gameObject);
            this.transform.Find("Wheel/ExtendWheelButton").GetComponent<UIEventTrigger>().Add("onRelease", craneController, "MoveWheel", this.transform.Find("Wheel/ExtendWheelButton").gameObject);

            this.transform.Find("Wheel/RetractWheelButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "MoveWheel", this.transform.Find("Wheel/RetractWheelButton").gameObject);
            this.transform.Find("Wheel/RetractWheelButton").GetComponent<UIEventTrigger>().Add("onRelease", craneController, "MoveWheel", this.transform.Find("Wheel/RetractWheelButton").gameObject);

            this.transform.Find("Hook/DropHookButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "MoveHook", this.transform.Find("Hook/DropHookButton").gameObject);
            this.transform.Find("Hook/DropHookButton").GetComponent<UIEventTrigger>().Add("onRelease", craneController, "MoveHook", this.transform.Find("Hook/DropHookButton").gameObject);

            this.transform.Find("Hook/RaiseHookButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "MoveHook", this.transform.Find("Hook/RaiseHookButton").gameObject);
            this.transform.Find("Hook/RaiseHookButton").GetComponent<UIEventTrigger>().Add("onRelease", craneController, "MoveHook", this.transform.Find("Hook/RaiseHookButton").gameObject);
            
            // The cargo buttons bind press only, since AttachCargo acts once per call; both share
            // the method and differ by button name.
            this.transform.Find("Cargo/AttachCargoButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "AttachCargo", this.transform.Find("Cargo/AttachCargoButton").gameObject);
            this.transform.Find("Cargo/DetachCargoButton").GetComponent<UIEventTrigger>().Add("onPress", craneController, "AttachCargo", this.transform.Find("Cargo/DetachCargoButton").gameObject);

            _ButtonsAlreadySet = true;
        }

        public void ResetButtons()
        {
            // Removes the motion bindings by event and method name. The cargo bindings stay until
            // the next SetButtons clears them with DestroyAllEvents.
            this.transform.Find("Rotate/RotateLeftButton").GetComponent<UIEventTrigger>().Remove("onPress", "RotateCrane");
            this.transform.Find("Rotate/RotateLeftButton").GetComponent<UIEventTrigger>().Remove("onRelease", "RotateCrane");

            this.transform.Find("Rotate/RotateRightButton").GetComponent<UIEventTrigger>().Remove("onPress", "RotateCrane");
            this.transform.Find("Rotate/RotateRightButton").GetComponent<UIEventTrigger>().Remove("onRelease", "RotateCrane");

            this.transform.Find("Wheel/ExtendWheelButton").GetComponent<UIEventTrigger>().Remove("onPress", "MoveWheel");
            this.transform.Find("Wheel/ExtendWheelButton").GetComponent<UIEventTrigger>().Remove("onRelease", "MoveWheel");

            this.transform.Find("Wheel/RetractWheelButton").GetComponent<UIEventTrigger>().Remove("onPress", "MoveWheel");
            this.transform.Find("Wheel/RetractWheelButton").GetComponent<UIEventTrigger>().Remove("onRelease", "MoveWheel");

            this.transform.Find("Hook/DropHookButton").GetComponent<UIEventTrigger>().Remove("onPress", "MoveHook");
            this.transform.Find("Hook/DropHookButton").GetComponent<UIEventTrigger>().Remove("onRelease", "MoveHook");

            this.transform.Find("Hook/RaiseHookButton").GetComponent<UIEventTrigger>().Remove("onPress", "MoveHook");
            this.transform.Find("Hook/RaiseHookButton").GetComponent<UIEventTrigger>().Remove("onRelease", "MoveHook");

            // Clearing the flag lets Update bind again the next time a crane is targeted.
            _ButtonsAlreadySet = false;
        }

        #endregion
    }
}
