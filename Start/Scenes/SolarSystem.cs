// SolarSystem: the main scene. SolarSystemLoader places and scales the Sun, the planets, Ceres, the
// asteroid belt and the moons from the planet and moon data; the main camera flies between them.
// MenuController's menus: the HUD (MainMenu), the navigation bar, the planet icons (SolarSystemMenu)
// and the hover panel (SolarSystemSubMenu), the moon and country menus, the history panel
// (DialogSubMenu) and the yes/no pop-up. The other menus come through the partial methods below.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>The bodies orbiting the Sun: rocky ones (SGT_Planet) first, then the gas giants (SGT_GasGiant).</summary>
        private static readonly string[] SolarSystemRockyBodies = { "Mercury", "Venus", "Earth", "Mars", "Ceres" };
        private static readonly string[] SolarSystemGasGiants = { "Jupiter", "Saturn", "Uranus", "Neptune" };

        /// <summary>The planets with an icon in the solar system menu.</summary>
        private static readonly string[] SolarSystemIconPlanets = { "Mercury", "Venus", "Earth", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune" };

        // The contract, mission, dialog, high-score, launch and R&D menus, each built in its own file.
        static partial void SolarSystemContracts(Transform menus);
        static partial void SolarSystemMissions(Transform menus);
        static partial void SolarSystemDialog(Transform menus);
        static partial void SolarSystemHighscores(Transform menus);
        static partial void SolarSystemLaunch(Transform menus);
        static partial void SolarSystemRnD(Transform menus);

        [Scene("SolarSystem")]
        public static void SolarSystem()
        {
            // Above the ecliptic, looking down at the Sun; CameraController makes this distance its
            // home zoom, and CameraHomePosition is where it flies back to.
            Vector3 home = new Vector3(0f, 2000f, -2000f);
            GameObject camera = MainCamera(home);
            camera.GetComponent<CameraController>().ClippingPlane = camera.GetComponent<Camera>();
            Database();

            MenuController menuController = Menus();
            Transform menus = menuController.transform;
            SolarSystemMainMenu(menus);
            NavigationMenu(menus, new Vector3(-8f, 3.5f, 0f), Vector3.down);
            SolarSystemPlanetMenu(menus);
            SolarSystemHoverMenu(menus);
            SolarSystemMoonMenu(menus);
            SolarSystemCountryMenu(menus);
            SolarSystemCountrySubMenu(menus);
            SolarSystemHistoryMenu(menus);
            YesNoMenu(menus);
            SolarSystemInventoryMenu(menus);
            SolarSystemBuyMenu(menus);
            SolarSystemContracts(menus);
            SolarSystemMissions(menus);
            SolarSystemDialog(menus);
            SolarSystemHighscores(menus);
            SolarSystemLaunch(menus);
            SolarSystemRnD(menus);

            // The player's objects are placed under Inventory (SolarSystemController, orbit scaling).
            menuController.Inventory = Make("Inventory").transform;
            // Made after the menus: SolarSystemController and SolarSystemLoader wake up after
            // MenuController has found them.
            menuController.SolarSystem = SolarSystemBodies(home).transform;
            Make<SpaceObjectController>("SpaceObjectController");
        }

        /// <summary>
        /// The solar system root (MenuController.SolarSystem): SolarSystemController, whose GetPlanet
        /// searches it, and SolarSystemLoader, which sizes and places what is under it.
        /// </summary>
        private static GameObject SolarSystemBodies(Vector3 home)
        {
            GameObject system = Make("SolarSystem");
            system.AddComponent<SolarSystemController>().SpaceObjectMarkerPrefab = InventoryMarkerPrefab();
            SolarSystemLoader loader = system.AddComponent<SolarSystemLoader>();
            loader.PlanetXmlFile = Text("XML/PlanetConfiguration");
            loader.MoonXmlFile = Text("XML/MoonConfiguration");
            loader.DefaultMoonPrefab = SolarSystemMoonPrefab();
            loader.SpecialMoonPrefabs = new List<GameObject>();
            loader.GotoMoonButtonPrefab = SolarSystemButtonPrefab("GotoMoonButton");
            loader.DefaultMoonTexture = Resources.Load<Texture2D>("SolarSystem/Textures/DefaultMoon");
            Transform t = system.transform;

            GameObject sun = Make("Sun", t);
            sun.AddComponent<SgtRotate>();
            sun.AddComponent<SphereCollider>();
            Make("CameraHomePosition", t).transform.position = home;

            // Each body orbits the Sun (SgtSimpleOrbit, its line drawn by a LineRenderer) and spins
            // (SgtRotate); the loader adds its collider and sets every figure from the data.
            foreach (string name in SolarSystemRockyBodies)
            {
                SolarSystemPlanet(name, t, sun.transform).AddComponent<SGT_Planet>();
            }
            foreach (string name in SolarSystemGasGiants)
            {
                SolarSystemPlanet(name, t, sun.transform).AddComponent<SGT_GasGiant>();
            }
            // Jupiter's clouds are a video the camera pauses when it leaves Jupiter.
            PlayVideoMaterial clouds = Make<PlayVideoMaterial>("Clouds", t.Find("Jupiter"));
            clouds.VideoClips = new[] { Resources.Load<VideoClip>("SolarSystem/Videos/JupiterClouds") };

            // The belt is sized by the loader and the camera; orbit scaling tests its collider's bounds.
            GameObject belt = Make("AsteroidBelt", t);
            belt.AddComponent<SGT_AsteroidRing>();
            belt.AddComponent<SphereCollider>().radius = 0f;

            loader.Lights = Make("Lights", t).transform;
            loader.EarthSatellites = Make("EarthSatellites", t).transform;
            loader.Moons = Make("Moons", t).transform;
            return system;
        }

        private static GameObject SolarSystemPlanet(string name, Transform system, Transform sun)
        {
            GameObject planet = Make(name, system);
            SgtSimpleOrbit orbit = planet.AddComponent<SgtSimpleOrbit>();
            orbit.Center = sun;
            orbit.OrbitalLine = true;
            planet.AddComponent<SgtRotate>();
            return planet;
        }

        /// <summary>The moon the loader copies for each moon of the data: its orbit, its SGT body, its collider and orbit line.</summary>
        private static GameObject SolarSystemMoonPrefab()
        {
            GameObject moon = GameObject.CreateAsset("Moon");
            moon.AddComponent<SgtSimpleOrbit>();
            moon.AddComponent<SGT_Planet>();
            moon.AddComponent<SphereCollider>();
            // A moon's orbit line shows while it or its planet is pointed at.
            moon.AddComponent<LineRenderer>().enabled = false;
            return moon;
        }

        /// <summary>A list button (go to a moon, a country): an event trigger with its collider and label.</summary>
        private static GameObject SolarSystemButtonPrefab(string name)
        {
            GameObject button = GameObject.CreateAsset(name);
            button.AddComponent<UIEventTrigger>();
            button.AddComponent<BoxCollider>();
            Label("Label", button.transform);
            return button;
        }

        /// <summary>
        /// The HUD: credits, R&amp;D and reputation (each a label with its tool-tip on hover and a
        /// button), the experience bar, and the clock, which opens the history panel.
        /// </summary>
        private static void SolarSystemMainMenu(Transform menus)
        {
            GameObject mainMenu = Make("MainMenu", menus);
            mainMenu.transform.localPosition = new Vector3(0f, 4.5f, 0f);
            MainMenuController hud = mainMenu.AddComponent<MainMenuController>();
            Transform t = mainMenu.transform;
            // Game time runs 24 times faster than real time: one TimeRatio is 24 game seconds a second.
            hud.TimeRatio = 1f;
            hud.CreditsButton = Trigger("CreditsButton", t);
            hud.CreditsLabel = SolarSystemHudLabel("CreditsLabel", t, -5f);
            hud.CreditsButton.transform.localPosition = new Vector3(-5.6f, 0f, 0f);
            hud.RnDButton = Trigger("RnDButton", t);
            hud.RnDLabel = SolarSystemHudLabel("RnDLabel", t, -3f);
            hud.RnDButton.transform.localPosition = new Vector3(-3.6f, 0f, 0f);
            hud.ReputationButton = Trigger("ReputationButton", t);
            hud.ReputationLabel = SolarSystemHudLabel("ReputationLabel", t, -1f);
            hud.ReputationButton.transform.localPosition = new Vector3(-1.6f, 0f, 0f);
            hud.ExperienceBar = Make<UISprite>("ExperienceBar", t);
            hud.ExperienceBar.gameObject.AddComponent<UIEventTrigger>();
            hud.ExperienceBar.gameObject.AddComponent<BoxCollider>();
            hud.ExperienceBar.transform.localPosition = new Vector3(1.5f, 0f, 0f);
            hud.TimeLabel = SolarSystemHudLabel("TimeLabel", t, 5f);
            UILabel tooltip = Label("Tooltip", t);
            tooltip.transform.localPosition = new Vector3(0f, -0.6f, 0f);
            tooltip.gameObject.SetActive(false);
            hud.Tooltip = tooltip.transform;
        }

        /// <summary>A HUD value: a label that is also hovered and clicked.</summary>
        private static UILabel SolarSystemHudLabel(string name, Transform hud, float x)
        {
            UILabel label = Label(name, hud);
            label.gameObject.AddComponent<UIEventTrigger>();
            label.gameObject.AddComponent<BoxCollider>();
            label.transform.localPosition = new Vector3(x, 0f, 0f);
            return label;
        }

        /// <summary>
        /// The menu opened on the Sun: one icon per planet (its sprite, button sprite and name label,
        /// which ResetIcons rewrites); a click flies the camera to it, a second opens its sub-menu.
        /// </summary>
        private static void SolarSystemPlanetMenu(Transform menus)
        {
            GameObject menu = Menu("SolarSystemMenu", menus, typeof(SolarSystemMenuController));
            menu.transform.localPosition = new Vector3(0f, -4.3f, 0f);
            SolarSystemMenuController controller = menu.GetComponent<SolarSystemMenuController>();
            controller.Buttons = new SolarSystemMenuController.PlanetIconConnector[SolarSystemIconPlanets.Length];
            for (int i = 0; i < SolarSystemIconPlanets.Length; i++)
            {
                string planet = SolarSystemIconPlanets[i];
                UIEventTrigger icon = Trigger(planet + "Icon", menu.transform);
                icon.transform.localPosition = new Vector3(-7f + 2f * i, 0f, 0f);
                icon.gameObject.AddComponent<UISprite>().spriteName = planet;
                icon.gameObject.AddComponent<UIButton>().normalSprite = planet;
                Label("Label", icon.transform, planet);
                controller.Buttons[i] = new SolarSystemMenuController.PlanetIconConnector
                {
                    Name = planet,
                    SpriteName = planet,
                    Button = icon
                };
            }
        }

        /// <summary>
        /// The hover panel: slides in with the facts of the body under the pointer and its image.
        /// It starts inactive; SolarSystemController wakes it.
        /// </summary>
        private static void SolarSystemHoverMenu(Transform menus)
        {
            GameObject hover = Make("SolarSystemSubMenu", menus, false);
            SolarSystemSubMenuController panel = hover.AddComponent<SolarSystemSubMenuController>();
            SolarSystemSlide(hover, new Vector3(-13f, -1f, 0f), new Vector3(-6.5f, -1f, 0f));
            Label("Details", hover.transform);
            panel.SolarSystemSubMenuImage = Make<UISprite>("Image", hover.transform);
            panel.SolarSystemAtlas = GameObject.CreateAsset("SolarSystemAtlas").AddComponent<UIAtlas>();
            panel.SpaceObjectAtlas = GameObject.CreateAsset("SpaceObjectAtlas").AddComponent<UIAtlas>();
            panel.CityImageAtlas = GameObject.CreateAsset("CityImageAtlas").AddComponent<UIAtlas>();
            panel.SolarSystemSubMenuImage.atlas = panel.SolarSystemAtlas;
        }

        /// <summary>A sub-menu's slide: hidden at from, shown at to (MenuController plays it).</summary>
        private static TweenPosition SolarSystemSlide(GameObject subMenu, Vector3 from, Vector3 to)
        {
            TweenPosition slide = subMenu.AddComponent<TweenPosition>();
            slide.from = from;
            slide.to = to;
            slide.enabled = false;
            subMenu.transform.localPosition = from;
            return slide;
        }

        /// <summary>
        /// The moon menu of the gas giants: one list per planet in the scroll view, which the loader
        /// fills with a go-to button per moon; the back button returns to the solar system menu.
        /// </summary>
        private static void SolarSystemMoonMenu(Transform menus)
        {
            GameObject menu = Menu("MoonMenu", menus, typeof(MoonMenuController));
            menu.transform.localPosition = new Vector3(6.5f, 0f, 0f);
            MoonMenuController controller = menu.GetComponent<MoonMenuController>();
            GameObject scrollView = Make("MoonScrollView", menu.transform);
            scrollView.AddComponent<UIPanel>();
            controller.MoonScrollView = scrollView.AddComponent<UIScrollView>();
            controller.MenuCenterConnectors = new MoonMenuController.MenuCenterConnector[SolarSystemGasGiants.Length];
            for (int i = 0; i < SolarSystemGasGiants.Length; i++)
            {
                controller.MenuCenterConnectors[i] = new MoonMenuController.MenuCenterConnector
                {
                    Name = SolarSystemGasGiants[i],
                    Menu = Make(SolarSystemGasGiants[i] + "MoonMenu", scrollView.transform).transform
                };
            }
            controller.MoonSubMenuBackButton = Trigger("BackButton", menu.transform);
            controller.MoonSubMenuBackButton.transform.localPosition = new Vector3(0f, 3.5f, 0f);
            Label("Label", controller.MoonSubMenuBackButton.transform, "Back");
        }

        /// <summary>Earth's country menu: a button per country of the data (made by CountryMenuController) and a back button.</summary>
        private static void SolarSystemCountryMenu(Transform menus)
        {
            GameObject menu = Menu("CountryMenu", menus, typeof(CountryMenuController));
            menu.transform.localPosition = new Vector3(6.5f, 0f, 0f);
            CountryMenuController controller = menu.GetComponent<CountryMenuController>();
            controller.CountryConfigurationXml = Text("XML/CountryConfiguration");
            controller.GotoCountyButtonPrefab = SolarSystemButtonPrefab("GotoCountryButton");
            controller.CountryScrollView = Make("CountryScrollView", menu.transform).transform;
            controller.CountryMenuBackButton = Trigger("BackButton", menu.transform);
            controller.CountryMenuBackButton.transform.localPosition = new Vector3(0f, 3.5f, 0f);
            Label("Label", controller.CountryMenuBackButton.transform, "Back");
        }

        /// <summary>The country panel a country button fills on hover: flag, name and facts.</summary>
        private static void SolarSystemCountrySubMenu(Transform menus)
        {
            GameObject panel = Make("CountrySubMenu", menus);
            CountrySubMenuController controller = panel.AddComponent<CountrySubMenuController>();
            SolarSystemSlide(panel, new Vector3(-13f, -1f, 0f), new Vector3(-6.5f, -1f, 0f));
            controller.CountryFlag = Make<UISprite>("CountryFlag", panel.transform);
            controller.CountryNameLabel = Label("CountryNameLabel", panel.transform);
            controller.CountryInformation = Label("CountryInformation", panel.transform);
        }

        /// <summary>The history panel the clock opens: the player's past events and a close button.</summary>
        private static void SolarSystemHistoryMenu(Transform menus)
        {
            GameObject panel = Make("DialogSubMenu", menus);
            DialogSubMenuController controller = panel.AddComponent<DialogSubMenuController>();
            SolarSystemSlide(panel, new Vector3(0f, -12f, 0f), new Vector3(0f, 0f, 0f));
            controller.DialogSubMenuDetails = Label("DialogSubMenuDetails", panel.transform);
            controller.ExitButton = Trigger("ExitButton", panel.transform);
        }

        /// <summary>The menu the navigation's inventory button opens; its contents come with the inventory.</summary>
        private static void SolarSystemInventoryMenu(Transform menus)
        {
            InventoryMenus(menus);
        }

        /// <summary>The menu the navigation's buy button opens; its contents come with the catalogue.</summary>
        private static void SolarSystemBuyMenu(Transform menus)
        {
            BuyMenus(menus);
        }
    }
}
