/*
 * Registers its own transform as the static root for star lookups by name. It also caches the main
 * camera's CameraController, through which GotoStar aims the camera. Lookups by name work only
 * after some instance's Awake has run, and the most recent one sets the root.
 */
using UnityEngine;

namespace BrilaRia
{
    public class GalacticSystemController : MonoBehaviour
    {

        private LayerMask _NoUIMask = 0;
        private CameraController _CameraController;
        private static Transform _GalacticSystem;
        private GalacticStar _LastStar;
        private string _GUIMessage;

        void Awake()
        {
            // Sets bits for the UI and 3DUI layers and then inverts them, so the mask covers every
            // other layer.
            _NoUIMask = (1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("3DUI"));
            _NoUIMask = ~_NoUIMask;

            // Updated before each step so the log names the step that threw.
            string errorMsg = "awake.";
            try
            {
                errorMsg = "set camera controller.";
                // set start action variables
                _CameraController = Camera.main.GetComponent<CameraController>();

                errorMsg = "set Galactic system transform.";
                _GalacticSystem = transform;

            }
            catch
            {
                Debug.LogError("Not able to initialize GalacticSystemController " + errorMsg);
            }
        }

        void Start()
        {
            MenuController.SolarSystemSubMenu.SetActive(true);
        }

        public static Transform GetStar(string starName)
        {
            // Searches recursively under the registered root for a child with the given name.
            return UtilityMethods.SearchChildRecursive(_GalacticSystem, starName);
        }

//Public Methods
        public void GotoStar(Transform star)
        {
            _CameraController.SetTarget(star);
        }
    }
}
