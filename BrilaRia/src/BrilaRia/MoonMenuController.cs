/*
 * Ties named centres of gravity to their moon submenus and shows those submenus inside one scroll
 * view. Start fills in any missing centre transform from SolarSystemController by name and wires
 * the back button. In the solar system scene the back button calls the camera's
 * SolarSystemMenuBackButton and every submenu starts hidden. In other scenes it points the camera
 * at the galaxy's MilkyWay. The public SetMoonMenuActive overloads find a connector by its menu
 * object or by its name and pass it to the private overload.
 */
using UnityEngine;

namespace BrilaRia
{
    public class MoonMenuController : MonoBehaviour
    {
        /// <summary>
        /// Serializable so that connector entries can be set up in the inspector.
        /// </summary>
        [System.Serializable]
        public class MenuCenterConnector
        {
            public string Name;
            public Transform Center;
            public Transform Menu;
        }

        public MenuCenterConnector[] MenuCenterConnectors;

        public UIScrollView MoonScrollView;
        public UIEventTrigger MoonSubMenuBackButton;

        void Start()
        {
            for (int i = 0; i < MenuCenterConnectors.Length; ++i)
            {
                MenuCenterConnector lConnector = MenuCenterConnectors[i];

                // Only empty Center slots are filled, so a centre assigned in the inspector is
                // kept.
                if (lConnector.Center == null)
                {
                    lConnector.Center = SolarSystemController.GetPlanet(lConnector.Name);
                }
            }
                            
            if (MenuController.InSolarSystem)
            {
                MoonSubMenuBackButton.Add("onClick",
                    Camera.main.GetComponent<CameraController>(),
                    "SolarSystemMenuBackButton", null);

                foreach (Transform child in MoonScrollView.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }

            else
            {
                Transform lMilkyWayTransform = MenuController.Instance.GalaxySystem.Find("MilkyWay");

                MoonSubMenuBackButton.Add("onClick", Camera.main.GetComponent<CameraController>(),
                    "SetTarget", lMilkyWayTransform);
            }
        }

        /// <summary>
        /// In the solar system this hides every scroll view child and then shows only the
        /// connector's menu. In any scene it resets the scroll and refreshes the panel. Array.Find
        /// gives null when nothing matches, so in the solar system the name or menu passed in must
        /// match a connector.
        /// </summary>
        private void SetMoonMenuActive( MenuCenterConnector connector)
        {
            if (MenuController.InSolarSystem)
            {
                foreach (Transform child in MoonScrollView.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }

            if (MenuController.InSolarSystem)
            {
                connector.Menu.gameObject.SetActive(true);
            }

            // Move scroll panel back to top and update new list options in panel
            MoonScrollView.ResetPosition();
            MoonScrollView.GetComponent<UIPanel>().Refresh();

        }

        public void SetMoonMenuActive( GameObject moonMenu)
        {
            // Matches by GameObject identity, and the first matching connector wins.
            MenuCenterConnector lConnector = System.Array.Find(MenuCenterConnectors, conn => conn.Menu.gameObject == moonMenu);

            SetMoonMenuActive(lConnector);
        }

        public void SetMoonMenuActive( string centerName)
        {
            MenuCenterConnector lConnector = System.Array.Find(MenuCenterConnectors, conn => conn.Name == centerName);

            SetMoonMenuActive(lConnector);
        }
    }
}
