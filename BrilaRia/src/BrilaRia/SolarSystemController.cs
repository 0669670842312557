using System;
using UnityEngine;

namespace BrilaRia
{
    /// <summary>
    /// Controls the operations of the solar system, including setting
    /// a target when the mouse cursor is over a planet (Where the solar system
    /// subMenu shows a blurb about the planet) and setting the target when
    /// the mouse is clicked on a planet.
    /// </summary>
    public class SolarSystemController : MonoBehaviour
    {
        /// <summary>
        /// This allows other scripts to enable or disable the background 
        /// stars (In the galaxy) so that they can not receive a click.  For example
        /// when the SelectMenu is opened the background stars are disabled.
        /// when the SelectMenu is closed the background stars are enabled.
        /// </summary>
        public static bool AllowSetTarget = true;

        public GameObject SpaceObjectMarkerPrefab;

        public float OnClickMouseMaxMagnitude = 5f;
        public float OnClickMouseMaxTime = 0.2f;
        private SgtSimpleOrbit _TempOrbitLine;

        /// <summary>
        /// A reference to the camera for the mouse pointer ray cast test
        /// </summary>
        private Camera _ClippingPlane;

        private Transform _OnClickTarget;
        private Vector3 _OnClickStartPosition;
        private float _OnClickStartTime;

        [HideInInspector]
        public bool OpenInventoryOnHoverOver = true;

        private static Transform _SolarSystem;

        /// <summary>
        /// Stores the static solar system root that GetPlanet searches, so GetPlanet is only usable
        /// after this Awake.
        /// </summary>
        private void Awake()
        {
            _SolarSystem = transform;
            // The sub menu is activated and snapped to its tween start so later
            // PlayForward/PlayReverse calls begin from the hidden position.
            MenuController.SolarSystemSubMenu.SetActive(true);
            MenuController.SolarSystemSubMenu.transform.position = MenuController.SolarSystemSubMenu.GetComponent<TweenPosition>().from;
            _ClippingPlane = Camera.main.GetComponent<CameraController>().ClippingPlane;
        }

        /// <summary>
        /// Every GUI front cycle: trace a ray from the mouse position through the 3D
        /// perspective space to the clipping plane (which is the inside of the
        /// camera).  If an intersect is found, assign that position to
        /// the SolarSystemMenu text.  If no intersect, turn off the temporary orbit line.
        /// </summary>
        private void OnGUI()
        {
            RaycastHit lHit;

            Ray lRay = _ClippingPlane.ScreenPointToRay(Input.mousePosition);
            CameraController lCamController = Camera.main.GetComponent<CameraController>();

            if (lCamController.InsideUIMenu() || Camera.main.GetComponent<SceneController>().MoviePlaying || IOController.Player.IsLaunching)
            {
                return; // do nothing when moving in the menu or after play
            }

            // this will intersect first at the planet rather than the underlying background star
            if (Physics.Linecast(Camera.main.transform.position, lRay.origin, out lHit) || Physics.Raycast(lRay, out lHit))
            {
                // don't try to set a target to one of the plane layers
                if (lHit.transform.tag == "LowPolySatellite")
                {
                    return;
                }

                if (AllowSetTarget)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        _OnClickTarget = lHit.transform;
                        _OnClickStartPosition = Input.mousePosition;
                        _OnClickStartTime = Time.time;
                    }

                    // A click counts only if press and release land on the same object, faster
                    // than OnClickMouseMaxTime (0.2 s) and with under OnClickMouseMaxMagnitude (5
                    // px) of movement; a longer drag does not retarget.
                    if (Input.GetMouseButtonUp(0) && _OnClickTarget != null && _OnClickTarget.transform.Equals(lHit.transform))
                    {
                        if (Time.time - _OnClickStartTime < OnClickMouseMaxTime)
                        {
                            if ((Input.mousePosition - _OnClickStartPosition).magnitude < OnClickMouseMaxMagnitude)
                            {
                                Camera.main.GetComponent<CameraController>().SetTarget(lHit.transform, true);
                            }
                        }
                    }
                }

                //check if camera is focused on Earth and the country sub menu is open. If so, do nothing.
                if (lCamController && lCamController.Target && lCamController.Target.name.Equals("Earth") &&
                    MenuController.CurrentSubMenu == MenuController.CountrySubMenu)
                {
                    return;
                }

                UISprite lSolarSpriteMenu = MenuController.SolarSystemSubMenuController.SolarSystemSubMenuImage;

                // The hovered object's name doubles as its sprite name; names without a matching
                // sprite fall back to "Default".
                if (lSolarSpriteMenu.atlas.GetListOfSprites(lHit.collider.transform.name).size > 0)
                {
                    lSolarSpriteMenu.spriteName = lHit.collider.transform.name;
                }
                else
                {
                    lSolarSpriteMenu.spriteName = "Default";
                }

                // The sun has no orbit line, so any temporary line is hidden and the rest is
                // skipped.
                if (lHit.collider.transform.name == "Sun")
                {
                    if (_TempOrbitLine)
                    {
                        _TempOrbitLine.GetComponent<LineRenderer>().enabled = false;
                    }
                    return;
                }

                SgtSimpleOrbit lOrbit = lHit.collider.GetComponentInParent<SgtSimpleOrbit>();

                // Only one temporary moon line is lit at a time; the previous one is hidden when
                // the hovered orbit changes.
                if (_TempOrbitLine && _TempOrbitLine != lOrbit)
                {
                    _TempOrbitLine.GetComponent<LineRenderer>().enabled = false;
                }

                // collider is a moon, do not show moon orbits while a planet is targeted
                if (Camera.main.GetComponent<CameraController>().Target)
                {
                    // Moon lines are shown on hover only while a target is set and that target is
                    // not itself a moon.
                    if (!Camera.main.GetComponent<CameraController>().Target.GetComponent<SgtSimpleOrbit>() ||
                        !Camera.main.GetComponent<CameraController>().Target.GetComponent<SgtSimpleOrbit>().IsMoon)
                    {
                        // only for moons
                        if (lOrbit)
                        {
                            if (lOrbit.IsMoon)
                            {
                                lOrbit.GetComponent<LineRenderer>().enabled = true;
                                _TempOrbitLine = lOrbit;
                            }
                        }
                    }
                }
            }
            else
            {
                if (_TempOrbitLine)
                {
                    _TempOrbitLine.GetComponent<LineRenderer>().enabled = false;
                }
            }
        }

        /// <summary>
        /// Builds the scene object for a space object and parents it under the inventory; returns
        /// null if any step throws.
        /// </summary>
        private Transform InstantiateSpaceObject(SpaceObject spaceObject)
        {
            string lErrorPosition = string.Empty;

            try
            {
                GameObject lSpaceObjectGameObject;

                // The Luna surface prefab made here is replaced by the switch below, which
                // instantiates again for every type.
                if (MenuController.InSurfaceScene && !spaceObject.InOrbit && spaceObject.CenterOfGravity == "Luna")
                {
                    lSpaceObjectGameObject = (GameObject)Instantiate(Resources.Load(spaceObject.InventoryType + "/" + spaceObject.SpaceObjectType));
                }
                else if (!MenuController.InSolarSystem)
                {
                    return null; //can't add an object to the solar system if not in the solar system.
                }

                switch (spaceObject.InventoryType)
                {
                    case Enumerations.InventoryType.RocketShip:
                        lSpaceObjectGameObject = (GameObject)Instantiate(Resources.Load(spaceObject.InventoryType + "/Space/" + spaceObject.SpaceObjectType));
                        lSpaceObjectGameObject.transform.localScale = new Vector3(.1f, .1f, .1f);
                        if (IOController.Player.IsLaunching && IOController.Player.RocketId == spaceObject.ObjectId)
                        {
                            MenuController.LaunchMenu.SetActive(true);
                            RocketSolarSystemController lComponent = lSpaceObjectGameObject.AddComponent<RocketSolarSystemController>();
                            lComponent.LaunchedFromScene = true;
                            MenuController.LaunchMenu.GetComponent<LaunchMenuController>().RocketInSpace = lComponent;
                        }
                        break;
                    case Enumerations.InventoryType.Robot:
                        lSpaceObjectGameObject = (GameObject)Instantiate(Resources.Load(spaceObject.InventoryType + "/" + spaceObject.SpaceObjectType));
                        lSpaceObjectGameObject.transform.localScale = new Vector3(.05f, .05f, .05f);
                        // This layer is set again for all types after the switch.
                        UtilityMethods.SetLayerRecursively(lSpaceObjectGameObject, LayerMask.NameToLayer(spaceObject.CenterOfGravity.ToString()));
                        break;
                    case Enumerations.InventoryType.Facility:
                        if (spaceObject.SpaceObjectType.ToString().Contains("Mine"))
                        {
                            lSpaceObjectGameObject = (GameObject)Instantiate(Resources.Load(spaceObject.InventoryType + "/MineCart"));
                        }
                        else {
                            lSpaceObjectGameObject = (GameObject)Instantiate(Resources.Load(spaceObject.InventoryType + "/" + spaceObject.SpaceObjectType));
                        }
                        lSpaceObjectGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        break;
                    case Enumerations.InventoryType.Product:
                        // A product whose prefab fails to load is drawn as a cube so it still
                        // appears and can be selected.
                        try
                        {
                            lSpaceObjectGameObject = (GameObject)Instantiate(Resources.Load(spaceObject.InventoryType + "/" + spaceObject.SpaceObjectType));
                            lSpaceObjectGameObject.transform.localScale = new Vector3(.25f, .25f, .25f);
                            UtilityMethods.SetLayerRecursively(lSpaceObjectGameObject, LayerMask.NameToLayer(spaceObject.CenterOfGravity.ToString()));
                        }
                        catch
                        {
                            Debug.LogError("Error Instantiating: " + spaceObject.SpaceObjectType + " " + spaceObject.ObjectId);
                            // Fallback primitives get a SpaceObjectComponent because
                            // SpaceObjectXML is set on that component further down.
                            lSpaceObjectGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
                            lSpaceObjectGameObject.transform.localScale = new Vector3(.25f, .25f, .25f);
                            lSpaceObjectGameObject.AddComponent<SpaceObjectComponent>();
                        }
                        break;
                    default:
                        lSpaceObjectGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                        lSpaceObjectGameObject.transform.localScale = new Vector3(5f, 5f, 5f);
                        lSpaceObjectGameObject.AddComponent<SpaceObjectComponent>();
                        break;
                }
                //allow planet textures to show on landed objects
                UtilityMethods.SetLayerRecursively(lSpaceObjectGameObject, LayerMask.NameToLayer(spaceObject.CenterOfGravity.ToString()));

                MeshRenderer[] lMeshRendererChildren = lSpaceObjectGameObject.GetComponentsInChildren<MeshRenderer>();

                foreach (MeshRenderer lMesh in lMeshRendererChildren)
                {
                    //disable shadows so object selection works correctly (isTransparent shader)
                    lMesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }

                // Every object needs a sphere collider so the hover raycasts in both controllers
                // can find it.
                if (!lSpaceObjectGameObject.transform.GetComponent<SphereCollider>())
                {
                    lSpaceObjectGameObject.AddComponent<SphereCollider>();
                }

                // determine properties of visit display object.
                SphereCollider lSphereCollider = lSpaceObjectGameObject.transform.GetComponent<SphereCollider>();

                // raise center to account for lower left pivot point for labels only. and corporations
                if (spaceObject.InventoryType != (Enumerations.InventoryType.RocketShip) && spaceObject.InventoryType != Enumerations.InventoryType.Product)
                {
                    // Height/2 raises the collider to the middle of objects whose pivot sits at
                    // the bottom; a height of 4 gives a centre at y = 2.
                    lSphereCollider.center = new Vector3(0, (float)spaceObject.Height / 2, 0);
                }
                lSphereCollider.radius = 0.001f;
                // As a tiny trigger the collider can still be hit by raycasts without physically
                // pushing other bodies.
                lSphereCollider.isTrigger = true;


                // lErrorPosition records the last step reached so the error log shows where
                // instantiation failed.
                lErrorPosition = "could not set object id or parent to inventory transform.";
                lSpaceObjectGameObject.name = spaceObject.SpaceObjectType + " " + spaceObject.ObjectId;
                lSpaceObjectGameObject.transform.parent = MenuController.Instance.Inventory;

                lErrorPosition = "could not set SpaceObjectXML.";
                lSpaceObjectGameObject.GetComponent<SpaceObjectComponent>().SpaceObjectXML = spaceObject;

                lErrorPosition = "could not set GameObjectComponents.";
                SpaceObjectController.SetGameObjectComponents(lSpaceObjectGameObject);

                return lSpaceObjectGameObject.transform;
            }
            catch
            {
                Debug.LogError("Error Instantiating: " + spaceObject.SpaceObjectType + " " + spaceObject.ObjectId + " " + lErrorPosition);
                return null;
            }
        }

        /// <summary>
        /// Objects in orbit are built and placed on an orbit around their centre of gravity;
        /// surface objects are only grouped into coordinate markers and null is returned.
        /// </summary>
        public Transform InstantiateInventoryObject(SpaceObject spaceObject)
        {
            if (!MenuController.InSolarSystem)
            {
                return null; //can't add an object to the solar system if not in the solar system.
            }

            //object exists in 'outer space'...orbiting a planet or moon
            if (spaceObject.InOrbit)
            {
                // lNewObject is null if instantiation failed, in which case null is returned.
                Transform lNewObject = this.InstantiateSpaceObject(spaceObject);

                if (lNewObject == null)
                {
                    return null;
                }

                Transform lPlanet = GetPlanet(spaceObject.CenterOfGravity);

                SgtSimpleOrbit lOrbit = lNewObject.gameObject.AddComponent<SgtSimpleOrbit>();

                lOrbit.Center = lPlanet;
                // Orbiting objects are marked as moons so their lines follow the moon show and
                // hide rules.
                lOrbit.IsMoon = true;
                lOrbit.OrbitalLine = true;
                lOrbit.OrbitalLineMaterial = new Material(Shader.Find("Legacy Shaders/Self-Illumin/Diffuse"));

                if (spaceObject.InventoryType == Enumerations.InventoryType.RocketShip || spaceObject.SpaceObjectType.Equals(Enumerations.SpaceObjectType.ISS))
                {
                    if (spaceObject.SpaceObjectType.Equals(Enumerations.SpaceObjectType.ISS))
                    {
                        //Earth rotation divided by 15.5 orbits per day
                        lOrbit.Period = lPlanet.GetComponent<SgtRotate>().Period / 15.5f;
                    }
                    else
                    {
                        // set to planet rotation speed.
                        lOrbit.Period = lPlanet.GetComponent<SgtRotate>().Period;
                    }
                }

                if (spaceObject.SpaceObjectType.Equals(Enumerations.SpaceObjectType.ISS))
                {
                    // match rotation to orbital speed
                    if (!lNewObject.GetComponent<SgtRotate>())
                    {
                        lNewObject.gameObject.AddComponent<SgtRotate>();
                    }
                    // Matching spin period to orbit period keeps the same side facing the planet.
                    lNewObject.GetComponent<SgtRotate>().Period = lOrbit.Period;
                }

                SGT_GasGiant lGasGiant = lPlanet.GetComponent<SGT_GasGiant>();

                if (lGasGiant != null)
                {
                    // The 0.5 offset keeps the orbit just outside the atmosphere or surface.
                    lOrbit.Radius = lGasGiant.AtmosphereRadius + 0.5f;
                }
                else
                {
                    lOrbit.Radius = lPlanet.GetComponent<SGT_Planet>().SurfaceRadius + 0.5f;
                }

                //check how zoomed in/out the planets are
                if (MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().IsOrbitExpanded)
                {
                    // In expanded view the radius is divided by DistanceRadiusRatio to follow the
                    // planet scaling.
                    lOrbit.Radius = lOrbit.Radius * (1 / PlanetConfiguration.SolarSystem().DistanceRadiusRatio);
                }

                //offset the moons and satellite starting positions if more than 1 second elapsed since last (invite) time;
                //otherwise, recently added objects start at same place (looks bad).
                if (DateTime.Now.Subtract(spaceObject.InventoryTime).TotalSeconds > 1)
                {
                    //this is how many seconds elapsed in real world since the machine added the robot so multiply by time ratio
                    double lStartingAngle = DateTime.Now.Subtract(spaceObject.InventoryTime).TotalSeconds * MenuController.MainMenu.GetComponent<MainMenuController>().TimeRatio;
                    //eliminate float error
                    lStartingAngle = lStartingAngle % Mathf.Abs(lOrbit.Period);
                    //then starting angle is fraction of 360 degrees (2xpi) elapsed since last invite
                    lOrbit.StartingAngle = (float)(lStartingAngle / lOrbit.Period * Math.PI * 2);
                }

                return lNewObject;
            }
            else // object sits on the surface of a planet and is grouped under a marker at its coordinates
            {
                bool lCoordinateMarkerFound = false;

                foreach (SpaceObjectMarker lSOMarker in MenuController.Instance.Inventory.gameObject.GetComponentsInChildren<SpaceObjectMarker>())
                {
                    // The marker name is built by hand here but by SOMarkerCoordinate below; both
                    // must give the same text or duplicate markers appear at one spot.
                    if (lSOMarker.name.Equals("SOMarker " + spaceObject.CenterOfGravity + " " + spaceObject.Coordinates[0] + " " + spaceObject.Coordinates[1]))
                    {
                        //add spaceobject to the marker with the matching coordinate
                        lSOMarker.GetComponent<SpaceObjectMarker>().ObjectsAtThisLocation.Add(spaceObject);
                        lCoordinateMarkerFound = true;
                        break;
                    }
                }

                if (!lCoordinateMarkerFound)
                {
                    GameObject lSOMarker = GameObject.Instantiate(SpaceObjectMarkerPrefab);
                    lSOMarker.transform.parent = MenuController.Instance.Inventory;
                    lSOMarker.name = UtilityMethods.SOMarkerCoordinate(spaceObject);
                    lSOMarker.GetComponent<SpaceObjectMarker>().ObjectsAtThisLocation.Add(spaceObject);
                    lSOMarker.GetComponent<SpaceObjectComponent>().SpaceObjectXML = spaceObject;
                    UtilityMethods.SetLayerRecursively(lSOMarker, LayerMask.NameToLayer(spaceObject.CenterOfGravity.ToString()));
                }
                return null;
            }
        }

        /// <summary>
        /// Creates a placeholder rocket with id "0", tied to the player's RocketId so
        /// InstantiateSpaceObject attaches the launch controller, before switching scenes.
        /// </summary>
        public void StartRocketLaunch()
        {
            IOController.Player.IsLaunching = true;
            IOController.Player.RocketId = "0";
            SpaceObject lSpaceObjectXML = new RocketShip("ACMERocket");
            lSpaceObjectXML.ObjectId = "0";
            lSpaceObjectXML.InOrbit = true;
            lSpaceObjectXML.LastAction = Enumerations.Action.Launch;
            lSpaceObjectXML.LastActionTime = DateTime.Now;
            // The first two values are read as latitude and longitude by the marker naming code.
            lSpaceObjectXML.Coordinates = new float[3] { 28.474f, -80.577f, 1f };
            InstantiateInventoryObject(lSpaceObjectXML);
            SpaceObjectController.AddSpaceObjectToList(lSpaceObjectXML);
            Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
        }

        /// <summary>
        /// Reverses StartRocketLaunch: targets the sun, clears the launch state, re-enables menu
        /// colliders, saves the player and restores planet orbit lines.
        /// </summary>
        public void StopRocketLaunch()
        {
            Camera.main.GetComponent<CameraController>().SetTarget(GetPlanet("Sun"), false);
            IOController.Player.IsLaunching = false;
            IOController.Player.RocketId = null;
            MenuController.Instance.EnableColliders(MenuController.NavigationMenu);
            MenuController.Instance.EnableColliders(MenuController.MainMenu);
            MenuController.Instance.EnableColliders(MenuController.SolarSystemMenu);
            MenuController.Instance.OpenMenu(MenuController.SolarSystemMenu);
            IOController.SavePlayer();
            ShowAllOrbitLines();
        }

        /// <summary>
        /// Only moon line renderers are turned off; planets have OrbitalLine cleared instead.
        /// </summary>
        public void HideAllOrbitLines()
        {
            SgtSimpleOrbit[] lSgtSimpleOrbits = this.gameObject.GetComponentsInChildren<SgtSimpleOrbit>();

            foreach (SgtSimpleOrbit lOrbit in lSgtSimpleOrbits)
            {
                if (lOrbit.IsMoon)
                {
                    HideMoonOrbitLine(lOrbit.transform);
                }
                else
                {
                    lOrbit.OrbitalLine = false;
                }
            }
        }

        /// <summary>
        /// Moon lines stay as they are; they are shown only on hover or by LineRendererController.
        /// </summary>
        public void ShowAllOrbitLines()
        {
            SgtSimpleOrbit[] lSgtSimpleOrbits = this.gameObject.GetComponentsInChildren<SgtSimpleOrbit>();

            foreach (SgtSimpleOrbit lOrbit in lSgtSimpleOrbits)
            {
                if (!lOrbit.IsMoon)
                {
                    lOrbit.OrbitalLine = true;
                    if (lOrbit.GetComponent<LineRenderer>())
                    {
                        lOrbit.GetComponent<LineRenderer>().enabled = true;
                    }
                }
            }
        }

        public void ShowMoonOrbitLine(Transform moon)
        {
            if (moon.GetComponent<LineRenderer>())
            {
                moon.GetComponent<LineRenderer>().enabled = true;
            }
        }

        public void HideMoonOrbitLine(Transform moon)
        {
            if (moon.GetComponent<LineRenderer>())
            {
                moon.GetComponent<LineRenderer>().enabled = false;
            }
        }

        /// <summary>
        /// Depends on Awake having set the root; returns whatever SearchChildRecursive finds for
        /// that name.
        /// </summary>
        public static Transform GetPlanet(string name)
        {
            return UtilityMethods.SearchChildRecursive(_SolarSystem, name);
        }

        /// <summary>
        /// Switches orbit lines on a target change: selecting a planet shows its moons' lines,
        /// selecting a moon hides them, and returning to the sun restores the last target's lines.
        /// </summary>
        public static void LineRendererController(Transform targetPlanet, Transform lastTargetPlanet)
        {
            //force moon's orbit lines to be visible when their planet is targeted
            switch (targetPlanet.name)
            {
                case "Earth":
                    SolarSystemController.GetPlanet("Luna").GetComponent<LineRenderer>().enabled = true;
                    break;
                case "Mars":
                    SolarSystemController.GetPlanet("Deimos").GetComponent<LineRenderer>().enabled = true;
                    SolarSystemController.GetPlanet("Phobos").GetComponent<LineRenderer>().enabled = true;
                    break;
                case "Deimos":
                case "Phobos":
                    SolarSystemController.GetPlanet("Deimos").GetComponent<LineRenderer>().enabled = false;
                    SolarSystemController.GetPlanet("Phobos").GetComponent<LineRenderer>().enabled = false;
                    break;
                case "Luna":
                    SolarSystemController.GetPlanet("Luna").GetComponent<LineRenderer>().enabled = false;
                    break;
                case "Sun":
                    //allow line to be disabled after re-enabling it when hovering over the moon's parent planet (planet's orbit line can't be dismissed otherwise)
                    if (lastTargetPlanet.GetComponent<LineRenderer>() != null)
                    {
                        lastTargetPlanet.GetComponent<LineRenderer>().enabled = true;
                    }
                    //re-enable the parent planet's orbit line when the last target was a moon
                    if (lastTargetPlanet.GetComponent<SgtSimpleOrbit>() != null && lastTargetPlanet.GetComponent<SgtSimpleOrbit>().IsMoon)
                    {
                        lastTargetPlanet.GetComponent<SgtSimpleOrbit>().Center.GetComponent<LineRenderer>().enabled = true;
                    }
                    break;
                default:
                    if (targetPlanet.GetComponent<LineRenderer>() != null)
                    {
                        targetPlanet.GetComponent<LineRenderer>().enabled = false;
                    }
                    break;
            }
        }
    }
}
