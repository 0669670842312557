/*
 * Drives an astronaut from on-screen arrow buttons. Start binds the press of each wired arrow to a
 * handler that sets one movement flag on CurrentAstronaut, and binds its release to StopAstronaut.
 * Activate swaps to the astronaut menu and picks the astronaut under the main camera's current
 * target.
 */
using UnityEngine;

namespace BrilaRia
{
    public class AstronautMenuController : MonoBehaviour
    {
        public UIEventTrigger UpArrow, DownArrow, LeftArrow, RightArrow;
        /// <summary>
        /// Assigned by Activate. The handlers write its button flags, so it must be set before any
        /// arrow is pressed.
        /// </summary>
        public AstronautController CurrentAstronaut;

        private void Start()
        {
            // Handlers are bound by method-name string, so renaming a handler below means changing
            // its matching string here.
            UpArrow.Add("onPress", this, "MoveAstronautForward");
            UpArrow.Add("onRelease", this, "StopAstronaut");

            LeftArrow.Add("onPress", this, "MoveAstronautLeft");
            LeftArrow.Add("onRelease", this, "StopAstronaut");

            RightArrow.Add("onPress", this, "MoveAstronautRight");
            RightArrow.Add("onRelease", this, "StopAstronaut");
        }
        public void Activate()
        {
            MenuController.Instance.CloseCurrentMenu();
            MenuController.Instance.OpenMenu(MenuController.AstronautMenu);
            CameraController mainCameraController = Camera.main.GetComponent<CameraController>();
            CurrentAstronaut = mainCameraController.Target.GetComponentInChildren<AstronautController>();
        }

        /// <summary>
        /// Clears all three flags, so releasing any one arrow also stops movement begun by another
        /// arrow that is still held.
        /// </summary>
        public void StopAstronaut()
        {
            CurrentAstronaut.ForwardButton = false;
            CurrentAstronaut.LeftButton = false;
            CurrentAstronaut.RightButton = false;
        }

        public void MoveAstronautForward()
        {
            CurrentAstronaut.ForwardButton = true;
        }

        public void MoveAstronautLeft()
        {
            CurrentAstronaut.LeftButton = true;
        }

        public void MoveAstronautRight()
        {
            CurrentAstronaut.RightButton = true;
        }
    }
}
