/*
 * Builds the deep-space star field and its star menu from a star XML asset. Awake keeps the XML
 * text, and Start calls LoadStars and hooks the Milky Way's FadeIn to the moon submenu's back
 * button. LoadStars deserializes the text into StarConfiguration's shared galactic system. For
 * each star at a positive distance, it places a color-matched prefab relative to the Sun and adds
 * a scroll-list button. That button aims the main camera's CameraController at the star and fades
 * the Milky Way out, so the back button and the star buttons toggle the same fade.
 */
using UnityEngine;

namespace BrilaRia
{    
    public class DeepSpaceController : MonoBehaviour
    {
        public TextAsset StarXmlFile;
        public GameObject StarMenu;
        public GameObject Sun;
        public Transform Stars;
        public GameObject GoToStar;
        public GameObject MilkyWay;
        public Transform StarScrollView;
        /// <summary>
        /// Indexed by the StarColors ordinal, so the six entries must follow the enum order Red to
        /// Blue.
        /// </summary>
        public GameObject[] StarPrefabs = new GameObject[6];
        public Camera Observer;
        public float RadiusScale = 10.0f;

        /// <summary>
        /// Cached XML text; if it stays empty, LoadStars uses whatever
        /// StarConfiguration.GalacticSystem() already holds.
        /// </summary>
        private string _StarConfiguration = string.Empty;

        /// <summary>
        /// Ordinals double as StarPrefabs indices, ordered from the largest MagB minus MagV value
        /// to the smallest.
        /// </summary>
        public enum StarColors
        {
            Red,
            Orange,
            Yellow,
            Yellowish,
            White, 
            Blue
        }

        void Awake()
        {
            if (StarXmlFile == null)
            {
                Debug.LogError("Configuration XMLs not set in solar system.");
            }
            if (StarPrefabs.Length == 0)
            {
                Debug.LogError("No Star prefabs set");
            }
            // The text is read here so LoadStars in Start can parse it after every object's Awake
            // has run.
            _StarConfiguration = StarXmlFile.text;
        }

        // Use this for initialization
        void Start()
        {
            LoadStars();

            // Adding the Fade MilkyWay script to the moon sub menue back button
            UIEventTrigger MoonMenuBackButton = MenuController.StarMenu.GetComponent<MoonMenuController>().MoonSubMenuBackButton;
            // The back button restores the Milky Way that each GoTo button fades out.
            MoonMenuBackButton.Add("onClick", MilkyWay.GetComponent<FadeMilkyWay>(), "FadeIn");
        }

        private void LoadStars()
        {
            if (_StarConfiguration != string.Empty)
            {
                // Stores the parsed system as shared state; every later GalacticSystem() call
                // reads it.
                StarConfiguration.GalacticSystem(StarConfiguration.Deserialize(_StarConfiguration));
            }

            if (StarConfiguration.GalacticSystem().GalacticStarList != null && StarConfiguration.GalacticSystem().GalacticStarList.Count > 0)
            {
                if (StarPrefabs == null)
                    return;
                foreach (var s in StarConfiguration.GalacticSystem().GalacticStarList)
                {
                    // Stars with a DistanceScalar of zero or less get no object and no menu
                    // button.
                    if (s.DistanceScalar > 0)
                    {
                        // Picking the star prefab by the star's color index
                        float ColorIndex = s.MagB - s.MagV;
                        int var = 0;
                        // Thresholds are checked from highest down, so the first one met wins,
                        // e.g. 0.65 fails 0.68, passes 0.44 and picks Yellowish (index 3).
                        if (ColorIndex >= 1.64f)
                        {
                            var = (int)StarColors.Red;
                        }
                        else if (ColorIndex >= 1.15f)
                        {
                            var = (int)StarColors.Orange;
                        }
                        else if (ColorIndex >= 0.68f)
                        {
                            var = (int)StarColors.Yellow;
                        }
                        else if (ColorIndex >= 0.44f)
                        {
                            var = (int)StarColors.Yellowish;
                        }
                        else if (ColorIndex >= -0.17f)
                        {
                            var = (int)StarColors.White;
                        }
                        else
                        {
                            var = (int)StarColors.Blue;
                        }

                        GameObject newStar = (GameObject)Instantiate(StarPrefabs[var]);
                        newStar.name = s.Designation;

                        // The position below reads XPos, YPos and ZPos after this unit conversion,
                        // so the call must stay before it.
                        s.ConvertToNewUnit("ly");

                        // Coordinates are offsets from the Sun, not from the world origin.
                        newStar.transform.position = new Vector3(s.XPos, s.YPos, s.ZPos) + Sun.transform.position;
                        newStar.transform.SetParent(Stars);

                        // Setting the star's camera to the obsevation cam
                        SGT_Star starToAddCamera = newStar.GetComponent<SGT_Star>();
                        starToAddCamera.StarObserver = Observer;
                        SGT_SurfaceTexture newSurfaceTexture = starToAddCamera.SurfaceTexture;

                        // Setting all the star's information for the star menu
                        GameObject GoToStarButton = (GameObject)Instantiate(GoToStar);
                        GoToStarButton.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
                        GoToStarButton.GetComponentInChildren<UILabel>().text = newStar.name;
                        GoToStarButton.name = "GoTo" + newStar.name;

                        // Setting up the UI Panel Lisseners
                        GoToStarButton.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(Camera.main.GetComponent<CameraController>(), "SetTarget"));
                        // Looked up by the designation just given to newStar; it is passed as the
                        // SetTarget delegate's first parameter, so a click targets this star's
                        // Transform.
                        Transform targetStar = GalacticSystemController.GetStar(newStar.name);
                        GoToStarButton.GetComponent<UIEventTrigger>().onClick.Find(x => x.methodName == "SetTarget").parameters[0].value = targetStar;

                        GoToStarButton.GetComponent<UIEventTrigger>().Add("onClick", MilkyWay.GetComponent<FadeMilkyWay>(), "FadeOut");

                        // Calculating the position of the text boxes in the star scrollview
                        Vector3 buttonPosition = Vector3.zero;
                        // childCount does not yet include this button, because SetParent comes
                        // later, so the +1 counts it. Odd counts go in the left column and even
                        // counts in the right. With rows 40 apart, counts 1 and 2 give y = -20 and
                        // counts 3 and 4 give y = -60.
                        float totalButton = StarScrollView.transform.childCount + 1;
                        if (totalButton % 2 != 0)
                        {
                            buttonPosition.x = -57.5f;
                            buttonPosition.y = -((totalButton / 2 * 40));
                        }
                        else
                        {
                            buttonPosition.x = 57.5f;
                            buttonPosition.y = -(((totalButton - 1) / 2 * 40));

                        }
                        GoToStarButton.transform.position = buttonPosition;
                        // worldPositionStays is false, so buttonPosition becomes the local
                        // position under the scroll view.
                        GoToStarButton.transform.SetParent(StarScrollView, false);
                    }
                }
                //Scrolling the star list to the top
                StarScrollView.parent.Find("StarScrollBarBackground").GetComponent<UIScrollBar>().value = 0f;
                StarScrollView.GetComponent<UIScrollView>().ResetPosition();
            }
        }
    }    

}
