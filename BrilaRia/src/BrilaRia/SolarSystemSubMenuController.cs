/*
 * Each frame, fills the hover info panel with text and an image for whatever is under the mouse,
 * and slides the panel in or out with a TweenPosition. In the solar system it describes the Sun,
 * planets, moons, surface markers and inventory objects. In deep space it describes galactic stars
 * and picks a star image by colour index. Start must run before Update because Update relies on
 * the camera and scene controllers cached there.
 */
using UnityEngine;

namespace BrilaRia
{
    public class SolarSystemSubMenuController : MonoBehaviour
    {
        public UISprite SolarSystemSubMenuImage;
        public UIAtlas SolarSystemAtlas;
        public UIAtlas SpaceObjectAtlas;
        public UIAtlas CityImageAtlas;

        /// <summary>
        /// Cached in Start from the main camera's CameraController. The mouse ray is built from
        /// this camera.
        /// </summary>
        private Camera _ClippingPlane;
        private CameraController _CameraController;
        private SceneController _SceneController;

        private void Start()
        {
            _SceneController = Camera.main.GetComponent<SceneController>();
            _CameraController = Camera.main.GetComponent<CameraController>();
            _ClippingPlane = _CameraController.ClippingPlane;
        }

        /// <summary>
        /// The panel is first told to retract. Any early return leaves it retracting. Only a run
        /// that reaches the end slides it forward again.
        /// </summary>
        private void Update()
        {
            string lSolarSystemSubMenuText = string.Empty;
            UIAtlas lAtlas = SolarSystemAtlas;
            string lSpriteName = "Default";

            this.GetComponent<TweenPosition>().PlayReverse();

            if (_CameraController.InsideUIMenu() ||
                _SceneController.MoviePlaying ||
                IOController.Player.IsLaunching) // do nothing when moving in the menu or after play
            {
                return;
            }
            // While the destination pop-up is open, hovering shows nothing.
            if (MenuController.CurrentPopUpMenu != null && MenuController.CurrentPopUpMenu == MenuController.DestinationMenu)
            {
                return;
            }

            RaycastHit lRayCast;

            Ray lRay = _ClippingPlane.ScreenPointToRay(Input.mousePosition);

            // The linecast from the main camera to the ray origin catches objects between the
            // camera and the clipping plane. The raycast runs only if that linecast misses.
            // lRayCast holds whichever hit was found.
            if (!Physics.Linecast(Camera.main.transform.position, lRay.origin, out lRayCast) &&
                !Physics.Raycast(lRay, out lRayCast))
            {
                return;
            }

            if (MenuController.InSolarSystem)
            {
                // don't show a planet when hovering over a dynamic 'plane' satellite.
                if (lRayCast.transform.tag == "LowPolySatellite")
                {
                    return;
                }
                // dont' show solar system when over earth while zoomed
                if (MenuController.CurrentSubMenu == MenuController.CountrySubMenu)
                {
                    return;
                }

                // The collider's name becomes the sprite only when the current atlas contains a
                // sprite with that name. Otherwise the sprite stays "Default".
                if (SolarSystemSubMenuImage.atlas.GetListOfSprites(lRayCast.collider.transform.name).size > 0)
                {
                    lSpriteName = lRayCast.collider.transform.name;
                }

                // The Sun gets fixed text. The image chosen above is kept.
                if (lRayCast.collider.transform.name == "Sun")
                {
                    lSolarSystemSubMenuText = "Name: Sun\n";

                    lSolarSystemSubMenuText += 
                        "Period: (26° above equator): 25.38 days\n" +
                        "Orbital Period: (around Milky Way): 230M years\n" +
                        "Distance to Earth: 149.6M km\n" +
                        "Time for light to reach Earth: 8m 20s";
                }

                // GetComponentInParent lets a hit on a child collider of a body resolve to that
                // body's orbit.
                SgtSimpleOrbit lSgtSimpleOrbit = lRayCast.collider.GetComponentInParent<SgtSimpleOrbit>();
                SpaceObjectMarker lSpaceObjectMarker = lRayCast.collider.GetComponent<SpaceObjectMarker>();
                SpaceObjectComponent lSpaceObjectComponent = lRayCast.collider.GetComponent<SpaceObjectComponent>();

                // An orbit alone is not enough: the body must also carry SGT_Planet or
                // SGT_GasGiant. Orbiting inventory objects without those fall through to the
                // SpaceObjectComponent branch.
                if (lSgtSimpleOrbit && (lSgtSimpleOrbit.GetComponent<SGT_Planet>() || lSgtSimpleOrbit.GetComponent<SGT_GasGiant>()))
                {
                    if (lSgtSimpleOrbit.IsMoon)
                    {
                        Moon lMoon = MoonConfiguration.Moons().FindMoonByName(lSgtSimpleOrbit.transform.name);
                        lSolarSystemSubMenuText = lMoon.ToString();
                    }
                    else
                    {
                        Planet lPlanet = PlanetConfiguration.SolarSystem().FindPlanet(lSgtSimpleOrbit.transform.name);
                        lSolarSystemSubMenuText = lPlanet.ToString();
                    }
                }
                else if (lSpaceObjectMarker)
                {
                    // The city image is looked up from the coordinates of the first object grouped
                    // under this marker.
                    string lCityImage = CityConfiguration.EarthCities().FindNearestCity(lSpaceObjectMarker.ObjectsAtThisLocation[0].Coordinates).Image;
                    lSolarSystemSubMenuText = lSpaceObjectMarker.InfoToDisplay();

                    // The city atlas replaces the default only when it actually holds that city's
                    // image.
                    if (!string.IsNullOrEmpty(lCityImage) && CityImageAtlas.GetListOfSprites(lCityImage).size > 0)
                    {
                        lAtlas = CityImageAtlas;
                        lSpriteName = lCityImage;
                    }
                }
                else if (lSpaceObjectComponent)
                {
                    // The image name is the object's type plus "Image". For example, type ISS
                    // looks for "ISSImage" in SpaceObjectAtlas.
                    string lInfoImage = lSpaceObjectComponent.SpaceObjectXML.SpaceObjectType + "Image";
                    lSolarSystemSubMenuText = lSpaceObjectComponent.SpaceObjectXML.GetInfo();

                    if (SpaceObjectAtlas.GetListOfSprites(lInfoImage).size > 0)
                    {
                        lAtlas = SpaceObjectAtlas;
                        lSpriteName = lInfoImage;
                    }
                }
            }
            else if (MenuController.InDeepSpace && 
                UICamera.hoveredObject == null &&
                !Camera.main.transform.GetComponent<CameraController>().Target.name.Contains("MilkyWay"))
            {
                //correct for hovering over the label (which is a child object)
                Transform lStar = lRayCast.collider.transform;
                // Walks up the parents from the hit collider until it reaches either the
                // DistantStars background or an object with SGT_Star. If neither is found, lStar
                // ends up null.
                while (lStar && (!lStar.name.Contains("DistantStars") && !lStar.GetComponent<SGT_Star>()))
                {
                    lStar = lStar.parent;
                }
                // Hits on the DistantStars background leave the text empty and the sprite
                // "Default".
                if (lStar && !lStar.name.Contains("DistantStars"))
                {
                    // The star is matched by designation against its object name. With no match,
                    // the method returns and the panel stays retracting.
                    GalacticStar lGalacticStar = StarConfiguration.GalacticSystem().GalacticStarList.Find(x => x.Designation == lStar.name);
                    if (lGalacticStar == null)
                    {
                        return;
                    }
                    //change unit to avoid unnecessary decimals
                    lGalacticStar.Unit = "au";
                    lSolarSystemSubMenuText = lGalacticStar.ToString();

                    //color code the star based on luminance score (B-V bandpass filter, BP-RP Gaia filter)
                    //https://en.wikipedia.org/wiki/Color_index#/media/File:Bv_vs_spectral_type_and_temperature_(line).svg
                    float lBandVColor = lGalacticStar.MagB - lGalacticStar.MagV;
                    if (lBandVColor >= 1.64f)
                    {
                        lSpriteName = "RedStar";
                    }
                    else if (lBandVColor >= 1.15f)
                    {
                        lSpriteName = "OrangeStar";
                    }
                    else if (lBandVColor >= .68f)
                    {
                        lSpriteName = "YellowStar";
                    }
                    else if (lBandVColor >= .44f)
                    {
                        lSpriteName = "YellowStar";
                    }
                    else if (lBandVColor >= -.17f)
                    {
                        lSpriteName = "WhiteStar";
                    }
                    else // < -.17
                    {
                        lSpriteName = "BlueStar";
                    }

                    // This slides the panel found through MenuController forward, separately from
                    // the forward play on this object at the end.
                    MenuController.SolarSystemSubMenu.GetComponent<TweenPosition>().PlayForward();
                }
            }

            //display text
            this.GetComponentInChildren<UILabel>().text = lSolarSystemSubMenuText;

            // The atlas stays SolarSystemAtlas unless a city or space-object image was found
            // above.
            SolarSystemSubMenuImage.atlas = lAtlas;
            SolarSystemSubMenuImage.spriteName = lSpriteName;

            // Reached on every path without an early return, so the panel slides in even when the
            // text is empty.
            this.GetComponent<TweenPosition>().PlayForward();
        }
    }
}
