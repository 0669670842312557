// DeepSpace: the star map. DeepSpaceController places the catalogue's stars around the Sun and lists
// them in the StarMenu; the camera flies to a chosen star while the Milky Way fades out.
using UnityEngine;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// The star prefabs' colours, in DeepSpaceController.StarColors order (red, orange, yellow,
        /// yellowish, white, blue); each prefab and its material are named after its colour class.
        /// </summary>
        private static readonly (string name, Color color)[] DeepSpaceStarColors =
        {
            ("RedStar", new Color(1f, 0.45f, 0.3f)),
            ("OrangeStar", new Color(1f, 0.7f, 0.4f)),
            ("YellowStar", new Color(1f, 0.9f, 0.6f)),
            ("YellowishStar", new Color(1f, 0.96f, 0.85f)),
            ("WhiteStar", new Color(0.95f, 0.97f, 1f)),
            ("BlueStar", new Color(0.65f, 0.75f, 1f)),
        };

        [Scene("DeepSpace")]
        public static void DeepSpace()
        {
            // The camera starts on the Milky Way at the origin, looking at it; CameraController makes
            // this its home position.
            GameObject camera = MainCamera(new Vector3(0f, 0f, -150f));
            camera.GetComponent<CameraController>().ClippingPlane = camera.GetComponent<Camera>();
            Database();

            // The galaxy: the Milky Way and the Sun at its centre, the camera's two stops, and the
            // catalogue stars DeepSpaceController adds under Stars.
            GameObject galaxy = Make("GalaxySystem");
            galaxy.AddComponent<GalacticSystemController>();
            DeepSpaceController deepSpace = galaxy.AddComponent<DeepSpaceController>();
            deepSpace.MilkyWay = Make("MilkyWay", galaxy.transform);
            deepSpace.MilkyWay.AddComponent<FadeMilkyWay>();
            Make<SgtNebulaStarfield>("MilkyWay Clouds", deepSpace.MilkyWay.transform);
            Make<SgtEllipticalStarfield>("Galactic Center", deepSpace.MilkyWay.transform);
            deepSpace.Sun = Make("Sun", galaxy.transform);
            Make("CameraHomePosition", galaxy.transform);
            Make("CameraSunPosition", galaxy.transform).transform.position = new Vector3(0f, 0f, -5f);
            deepSpace.Stars = Make("Stars", galaxy.transform).transform;
            deepSpace.Observer = camera.GetComponent<Camera>();
            deepSpace.StarXmlFile = Text("XML/StarConfiguration");
            deepSpace.StarPrefabs = new GameObject[DeepSpaceStarColors.Length];
            for (int i = 0; i < DeepSpaceStarColors.Length; i++)
            {
                deepSpace.StarPrefabs[i] = DeepSpaceStarPrefab(DeepSpaceStarColors[i].name, DeepSpaceStarColors[i].color);
            }

            MenuController menuController = Menus();
            menuController.GalaxySystem = galaxy.transform;
            Transform menus = menuController.transform;

            // The star menu MenuController opens: the go-to buttons' scroll view, its scroll bar and
            // the back button (MoonMenuController's, as in the solar system's moon menu).
            GameObject starMenu = Menu("StarMenu", menus, typeof(StarSubMenuController), typeof(MoonMenuController));
            starMenu.transform.localPosition = new Vector3(6.5f, 0f, 0f);
            deepSpace.StarMenu = starMenu;
            GameObject scrollView = Make("StarScrollView", starMenu.transform);
            scrollView.AddComponent<UIPanel>();
            scrollView.AddComponent<UIScrollView>();
            deepSpace.StarScrollView = scrollView.transform;
            Make<UIScrollBar>("StarScrollBarBackground", starMenu.transform).transform.localPosition = new Vector3(1.8f, 0f, 0f);
            MoonMenuController moonMenu = starMenu.GetComponent<MoonMenuController>();
            moonMenu.MenuCenterConnectors = new MoonMenuController.MenuCenterConnector[0];
            moonMenu.MoonSubMenuBackButton = Trigger("BackButton", starMenu.transform);
            moonMenu.MoonSubMenuBackButton.transform.localPosition = new Vector3(0f, 3.5f, 0f);
            Label("Label", moonMenu.MoonSubMenuBackButton.transform, "Back");
            deepSpace.GoToStar = DeepSpaceGoToStarPrefab();

            // The hover panel: slides in with the pointed star's details and its colour's image.
            GameObject hover = Make("SolarSystemSubMenu", menus, false);
            SolarSystemSubMenuController hoverPanel = hover.AddComponent<SolarSystemSubMenuController>();
            TweenPosition slide = hover.AddComponent<TweenPosition>();
            slide.from = new Vector3(-13f, -3f, 0f);
            slide.to = new Vector3(-6.5f, -3f, 0f);
            slide.enabled = false;
            hover.transform.localPosition = slide.from;
            Label("Label", hover.transform);
            hoverPanel.SolarSystemSubMenuImage = Make<UISprite>("Image", hover.transform);
            hoverPanel.SolarSystemAtlas = GameObject.CreateAsset("SolarSystemAtlas").AddComponent<UIAtlas>();

            // The navigation icons; their solar-system button flies to the Sun and loads SolarSystem.
            NavigationMenu(menus, new Vector3(-7.5f, 4.2f, 0f), Vector3.right);
            TutorialDialogMenu(menus);
            YesNoMenu(menus);
            // A purchase names the object through SpaceObjectController and pays on the HUD.
            SolarSystemMainMenu(menus);
            Make<SpaceObjectController>("SpaceObjectController");
            BuyMenus(menus);
            InventoryMenus(menus);

            DeepSpaceUILayer(menus.parent);
        }

        /// <summary>A star of one colour class: the SGT star the camera flies to, drawn in its colour, with the collider the pointer finds.</summary>
        private static GameObject DeepSpaceStarPrefab(string name, Color color)
        {
            GameObject star = GameObject.CreateAsset(name);
            star.transform.localScale = Vector3.one * 0.1f;
            star.AddComponent<SGT_Star>();
            star.AddComponent<SphereCollider>();
            Material material = new Material { name = name, color = color };
            star.AddComponent<MeshRenderer>().material = material;
            return star;
        }

        /// <summary>A go-to button of the star menu: DeepSpaceController writes the star's name on its label.</summary>
        private static GameObject DeepSpaceGoToStarPrefab()
        {
            GameObject button = GameObject.CreateAsset("GoToStar");
            button.AddComponent<UIEventTrigger>();
            button.AddComponent<BoxCollider>();
            Label("Label", button.transform);
            DeepSpaceUILayer(button.transform);
            return button;
        }

        /// <summary>Puts a UI hierarchy on the UI layer, where NGUI's camera looks for it.</summary>
        private static void DeepSpaceUILayer(Transform t)
        {
            t.gameObject.layer = LayerMask.NameToLayer("UI");
            for (int i = 0; i < t.childCount; i++)
            {
                DeepSpaceUILayer(t.GetChild(i));
            }
        }
    }
}
