/*
 * Builds a two-column scroll list with one button per country from an XML configuration, and fills
 * the shared country sub-menu when a button is hovered. Awake deserializes the XML and stores it
 * through CountryConfiguration.EarthCountries, which Start then reads back, so Awake must run
 * first. Hovering a button opens the sub-menu and then fills it; clicking moves the camera to that
 * country.
 */
using System.Globalization;
using UnityEngine;

namespace BrilaRia
{
    public class CountryMenuController : MonoBehaviour
    {
        public TextAsset CountryConfigurationXml;
        public GameObject GotoCountyButtonPrefab;
        public Transform CountryScrollView;
        public UIEventTrigger CountryMenuBackButton;

        private void Awake()
        {
            CountryConfiguration.EarthCountries(CountryConfiguration.Deserialize(CountryConfigurationXml.text));
        }

        private void Start()
        {
            // The back button calls the camera controller's SolarSystemMenuBackButton.
            CountryMenuBackButton.Add("onClick", Camera.main.GetComponent<CameraController>(), "SolarSystemMenuBackButton");
            for (int iii = 0; iii < CountryConfiguration.EarthCountries().CountryList.Count; iii++)
            {
                Country lThisCountry = CountryConfiguration.EarthCountries().CountryList[iii];
                GameObject lGotoCountyButton = Instantiate(GotoCountyButtonPrefab);
                lGotoCountyButton.name = lThisCountry.CountryName;
                lGotoCountyButton.GetComponentInChildren<UILabel>().text = lThisCountry.CountryName;
                UIEventTrigger lSoIconEventHandler = lGotoCountyButton.GetComponent<UIEventTrigger>();
                // Both hover handlers fire in the order added, so the sub-menu is opened before
                // PopulateCountrySubMenu fills it.
                lSoIconEventHandler.Add("onHoverOver", MenuController.Instance, "OpenSubMenu", MenuController.CountrySubMenu);
                lSoIconEventHandler.Add("onHoverOver", this, "PopulateCountrySubMenu", lThisCountry);
                lSoIconEventHandler.Add("onClick", Camera.main.GetComponent<CameraController>(), "SetToCountry", lThisCountry);
                Vector3 lButtonLocalPosition = Vector3.zero;
                // childCount is read before the new button is parented, and the integer division
                // pairs buttons into rows 42 units apart. If the view starts with no children, the
                // third button sees 2 children, giving y = 335.6 - 42 = 293.6 and x = -115.
                lButtonLocalPosition.y = 335.6f - Mathf.Floor(CountryScrollView.childCount / 2) * 42;
                // Even indices go in the left column at -115, odd ones at 0.
                lButtonLocalPosition.x = iii % 2 == 0 ? -115 : 0;

                lGotoCountyButton.transform.SetParent(CountryScrollView, false);
                lGotoCountyButton.transform.localPosition = lButtonLocalPosition;
            }
        }


        /// <summary>
        /// Fills the sub-menu's name, text and flag for one country. Each bound keeps its sign only
        /// to choose a hemisphere letter: a North of -33.5 is shown as "Top: 33.50°S".
        /// </summary>
        public void PopulateCountrySubMenu(Country country)
        {
            GameObject lCountrySubMenu = MenuController.CountrySubMenu;
            UISprite lCountryFlag = lCountrySubMenu.transform.Find("CountryFlag").GetComponent<UISprite>();
            // Coordinate strings are cut by TruncString before parsing; they are parsed with the
            // invariant culture, so a dot is always the decimal separator.
            float lNorth = float.Parse(TruncMethods.TruncString(country.North, 2), CultureInfo.InvariantCulture);
            float lSouth = float.Parse(TruncMethods.TruncString(country.South, 2), CultureInfo.InvariantCulture);
            float lEast = float.Parse(TruncMethods.TruncString(country.East, 2), CultureInfo.InvariantCulture);
            float lWest = float.Parse(TruncMethods.TruncString(country.West, 2), CultureInfo.InvariantCulture);

            string lCountryInfo = "Capital: " + country.Capital + "\nContinent: " + country.Continent + "\nPopulation: " + TruncMethods.AddCommas(country.Population) + "\n"
                                  + string.Format("Top: {0:F2}°{1}\n", Mathf.Abs(lNorth), lNorth < 0 ? "S" : "N")
                                  + string.Format("Bottom: {0:F2}°{1}\n", Mathf.Abs(lSouth), lSouth < 0 ? "S" : "N")
                                  + string.Format("Left: {0:F2}°{1}\n", Mathf.Abs(lWest), lWest < 0 ? "W" : "E")
                                  + string.Format("Right: {0:F2}°{1}\n", Mathf.Abs(lEast), lEast < 0 ? "W" : "E")
                                  + "Area: " + TruncMethods.AddCommas(TruncMethods.TruncString(country.AreaInSqKm, 3)) + " km^2" ;
            

            // Flag sprites are looked up by the lower-cased country code.
            lCountryFlag.spriteName = country.CountryCode.ToLower();
            CountrySubMenuController lCountrySubMenuController = lCountrySubMenu.GetComponent<CountrySubMenuController>();
            lCountrySubMenuController.CountryNameLabel.text = country.CountryName;
            lCountrySubMenuController.CountryInformation.text = lCountryInfo;

            // If the atlas has the flag sprite, it is drawn at twice its atlas size; otherwise the
            // widget keeps its previous size.
            if (lCountryFlag.GetAtlasSprite() != null)
            {
                var lFlagScale = 2;
                lCountryFlag.width = lCountryFlag.GetAtlasSprite().width * lFlagScale;
                lCountryFlag.height = lCountryFlag.GetAtlasSprite().height * lFlagScale;
            }
        }
    }
}
