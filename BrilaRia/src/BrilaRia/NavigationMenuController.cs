/*
 * Wires the four navigation-bar buttons in Start using NGUI event triggers. Hovering over an icon
 * highlights it and moving off clears the highlight through MenuController. Inventory and Buy open
 * their menus and play their button sounds. What the Solar System button does on click depends on
 * the current scene, and several handlers can be stacked on one onClick.
 */
using UnityEngine;

namespace BrilaRia
{
    public class NavigationMenuController : MonoBehaviour
    {
        public UIEventTrigger SettingsButton;
        public UIEventTrigger SolarSystemButton;
        public UIEventTrigger InventoryButton;
        public UIEventTrigger BuyButton;

        void Start()
        {
            // Icon will light up when your cursor hovers over it
            SettingsButton.Add("onHoverOver", MenuController.Instance, "SelectIcon", SettingsButton);
            SettingsButton.Add("onHoverOut", MenuController.Instance, "DeselectIcon", SettingsButton);
            // Despite its name, the Settings button quits the application through QuitGame.
            SettingsButton.Add("onClick", this, "QuitGame", null);

            // Icon will light up when your cursor hovers over it
            SolarSystemButton.Add("onHoverOver", MenuController.Instance, "SelectIcon", SolarSystemButton);
            SolarSystemButton.Add("onHoverOut", MenuController.Instance, "DeselectIcon", SolarSystemButton);
            SolarSystemButton.Add("onClick", this, "PlaySolarSystemButtonAudio", null);

            // Inventory button
            InventoryButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.InventoryMenu);
            InventoryButton.Add("onHoverOver", MenuController.Instance, "SelectIcon", InventoryButton);
            InventoryButton.Add("onHoverOut", MenuController.Instance, "DeselectIcon", InventoryButton);
            InventoryButton.Add("onClick", this, "PlayInventoryButtonAudio", null);

            // Buy button
            BuyButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.BuyMenu);
            BuyButton.Add("onHoverOver", MenuController.Instance, "SelectIcon", BuyButton);
            BuyButton.Add("onHoverOut", MenuController.Instance, "DeselectIcon", BuyButton);
            BuyButton.Add("onClick", this, "PlayBuyMenuButtonAudio", null);

            // In the solar system scene the click points the camera at the Sun and opens the solar
            // system menu. In any other scene it switches to the "SolarSystem" scene.
            if (MenuController.InSolarSystem)
            {
                CameraController lCam = Camera.main.GetComponent<CameraController>();

                // Icon will take you to a top-down view of the solar system
                SolarSystemButton.Add("onClick", lCam, "SetTarget", SolarSystemController.GetPlanet("Sun"));
                SolarSystemButton.Add("onClick", MenuController.Instance, "OpenMenu", MenuController.SolarSystemMenu);
            }
            else
            {
                SceneController lSceneController = Camera.main.GetComponent<SceneController>();
                SolarSystemButton.Add("onClick", lSceneController, "SwitchSceneName", "SolarSystem");
            }

            // This check is separate from the one above, so in deep space these handlers are added
            // on top of whichever branch ran. The click also targets the deep-space Sun and fades
            // out the MilkyWay.
            if(MenuController.InDeepSpace)
            {
                Transform lTarget = MenuController.Instance.GalaxySystem.GetComponent<DeepSpaceController>().Sun.transform;
                SolarSystemButton.Add("onClick", Camera.main.GetComponent<CameraController>(), "SetTarget", lTarget);

                Transform lMilkyWay = MenuController.Instance.GalaxySystem.GetComponent<DeepSpaceController>().MilkyWay.transform;
                SolarSystemButton.Add("onClick", lMilkyWay.GetComponent<FadeMilkyWay>(), "FadeOut", null);
            }
        }

        /// <summary>
        /// Each audio handler plays only when its button carries an AudioSource; otherwise the
        /// click is silent.
        /// </summary>
        public void PlaySolarSystemButtonAudio()
        {
            if (SolarSystemButton.GetComponent<AudioSource>())
            {
                SolarSystemButton.GetComponent<AudioSource>().Play();
            }
        }

        public void PlayInventoryButtonAudio()
        {
            if (InventoryButton.GetComponent<AudioSource>())
            {
                InventoryButton.GetComponent<AudioSource>().Play();
            }
        }

        public void PlayBuyMenuButtonAudio()
        {
            if (BuyButton.GetComponent<AudioSource>())
            {
                BuyButton.GetComponent<AudioSource>().Play();
            }
        }

        public void QuitGame()
        {
            Application.Quit();
        }

        public void SetPayCheckAmountAndDate()
        {
        }
    }
}
