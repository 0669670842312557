/*
 * Builds a scaled solar system at startup from two XML text assets. Awake stores the parsed planet
 * and moon configurations as static instances, then sizes the Sun, sizes the planets and gives
 * them colliders, orbits, rotation and a per-planet light, and configures the asteroid belt. It
 * then spawns the moons with their menu buttons and starts a coroutine that re-picks moon angles
 * until the moons stop overlapping. The ratio fields and _SunRadius are written early and read by
 * every later step, so the call order in Awake matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BrilaRia
{
    public class SolarSystemLoader : MonoBehaviour
    {
        public GameObject DefaultMoonPrefab;
        public List<GameObject> SpecialMoonPrefabs;
        public GameObject GotoMoonButtonPrefab;
        public GameObject LowPolySatellitePrefab;
        public int SatellitesAroundEarth = 100;
        public Texture DefaultMoonTexture;

        public TextAsset PlanetXmlFile;
        public TextAsset MoonXmlFile;

        [Header("Children")]
        public Transform Lights;
        public Transform EarthSatellites;
        public Transform Moons;

        /// <summary>
        /// The three ratios are read once in Awake and divide every period, radius and distance
        /// below. A larger _TimeRatio gives shorter periods, and a larger radius or distance ratio
        /// gives a smaller model.
        /// </summary>
        private float _TimeRatio;
        private float _RadiusRatio;
        private float _DistanceRatio;
        /// <summary>
        /// Scaled Sun radius from SetSun. Planet orbit radii and the asteroid belt add it, so their
        /// distances count outward from the Sun's surface.
        /// </summary>
        private float _SunRadius;

        void Awake()
        {
            PlanetConfiguration.SolarSystem(PlanetConfiguration.Deserialize(PlanetXmlFile.text));
            MoonConfiguration.Moons(MoonConfiguration.Deserialize(MoonXmlFile.text));
            _TimeRatio = MenuController.MainMenu.GetComponent<MainMenuController>().TimeRatio;

            _RadiusRatio = PlanetConfiguration.SolarSystem().PlanetRadiusRatio;
            _DistanceRatio = PlanetConfiguration.SolarSystem().DistanceRadiusRatio;

            // SetSun must come first because of _SunRadius. GenerateMoons must follow SetPlanets
            // because moon orbit radii read the parent's already-scaled SurfaceRadius or
            // AtmosphereRadius.
            SetSun();
            SetPlanets();

            GenerateEarthSatellites();
            GenerateAsteroidBelt();
            GenerateMoons();

            // Runs across later frames, after every object created here exists.
            StartCoroutine(PeventOverlappingMoonPositions());
        }

        void SetSun()
        {
            GameObject lSun = SolarSystemController.GetPlanet("Sun").gameObject;
            Star lSunSettings = PlanetConfiguration.SolarSystem().SolarStar;
            // Example: Radius 700000 with _RadiusRatio 1000 gives a uniform scale of 70.
            _SunRadius = lSunSettings.Radius / _RadiusRatio / 10f;
            lSun.transform.localScale = new Vector3(_SunRadius, _SunRadius, _SunRadius);
            // Example: RotationPeriod 24 with _TimeRatio 1 gives 3600 / 7, about 514.3.
            lSun.GetComponent<SgtRotate>().Period = 3600f * (lSunSettings.RotationPeriod / 24) / _TimeRatio / 7;
        }

        void SetPlanets()
        {
            foreach (Planet lPlanetSettings in PlanetConfiguration.SolarSystem().Planets)
            {
                GameObject lPlanet = SolarSystemController.GetPlanet(lPlanetSettings.PlanetName).gameObject;

                if (lPlanet)
                {
                    // Get data from components
                    SGT_Planet lPlanetData = (SGT_Planet)lPlanet.GetComponent("SGT_Planet");
                    SGT_GasGiant lPlanetDataGasGiant = (SGT_GasGiant)lPlanet.GetComponent("SGT_GasGiant");
                    // Each planet gets the layer named after it. Its tunneling sphere, its light
                    // and its moons share that layer, so the planet's light reaches only them.
                    lPlanet.layer = LayerMask.NameToLayer(lPlanet.name);

                    // Add Sphere Collider to each planet
                    SphereCollider lPlanetSphereCollider = lPlanet.AddComponent<SphereCollider>();
                    lPlanetSphereCollider.center = Vector3.zero;
                    lPlanetSphereCollider.isTrigger = false;

                    // Add Rigidbody to each planet
                    Rigidbody lRigidbody = lPlanet.AddComponent<Rigidbody>();
                    // Kinematic and gravity-free, so contacts register but the planet is neither
                    // pushed nor pulled down.
                    lRigidbody.isKinematic = true;
                    lRigidbody.useGravity = false;

                    // Create prefabs to help prevent tunneling
                    GameObject lPlanetTunnelingObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    lPlanetTunnelingObject.transform.parent = lPlanet.transform;
                    lPlanetTunnelingObject.transform.localPosition = Vector3.zero;
                    lPlanetTunnelingObject.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                    Destroy(lPlanetTunnelingObject.GetComponent<SphereCollider>());
                    lPlanetTunnelingObject.layer = LayerMask.NameToLayer(lPlanet.name);

                    if (lPlanetData != null)
                    {
                        lPlanetData.SurfaceTextureNormal = null;
                        lPlanetData.SurfaceRadius = (lPlanetSettings.Radius / _RadiusRatio);
                        // The collider reaches the top of the atmosphere, not only the surface.
                        lPlanetSphereCollider.radius = lPlanetData.SurfaceRadius + lPlanetData.AtmosphereHeight;
                        lPlanetTunnelingObject.transform.localScale = Vector3.one * ((lPlanetData.SurfaceRadius * 2) - 1);
                    }
                    else if (lPlanetDataGasGiant != null)
                    {
                        // Example: Radius 70000 with _RadiusRatio 100 gives an AtmosphereRadius of
                        // 350.
                        lPlanetDataGasGiant.AtmosphereRadius = (lPlanetSettings.Radius / _RadiusRatio) / 2;
                        lPlanetSphereCollider.radius = lPlanetDataGasGiant.AtmosphereRadius;
                        lPlanetTunnelingObject.transform.localScale = Vector3.one * ((lPlanetDataGasGiant.AtmosphereRadius * 2) - 1);

                        if (lPlanet.GetComponent<SGT_Ring>())
                        {
                            SGT_Ring lPlanetRing = lPlanet.GetComponent<SGT_Ring>();
                            // The ring sits 80000 / _RadiusRatio / 2 beyond the atmosphere, which
                            // is 400 units at ratio 100.
                            lPlanetRing.RingRadius = lPlanetDataGasGiant.AtmosphereRadius + (80000 / _RadiusRatio / 2);
                        }
                    }

                    SgtSimpleOrbit lPlanetOrbit = lPlanet.GetComponent<SgtSimpleOrbit>();
                    if (lPlanetOrbit != null)
                    {
                        // The orbit period is given in days and scaled by the time ratio
                        lPlanetOrbit.Period = 1314000f * (lPlanetSettings.OrbitPeriod / 365f) / _TimeRatio;
                        lPlanetOrbit.Oblateness = lPlanetSettings.Oblateness;
                        // Planet position should be reduced
                        lPlanetOrbit.Radius = (lPlanetSettings.Distance / _DistanceRatio) + _SunRadius;
                        lPlanetOrbit.Inclination = lPlanetSettings.Inclination;

                        // Start each planet orbit accordingly
                        DateTime lBaseDate = DateTime.Parse("06/01/2018", CultureInfo.InvariantCulture);
                        double lSecondsSinceBaseDate = DateTime.Now.Subtract(lBaseDate).TotalSeconds;
                        {
                            // The prefab's StartingAngle plus elapsed seconds divided by Period is
                            // taken as turns, multiplied by 2π and wrapped into [0, 2π). Example:
                            // 657000 seconds at Period 1314000 adds 0.5, so a start of 0 becomes
                            // π.
                            double lOrbitAngle = lPlanetOrbit.StartingAngle + (lSecondsSinceBaseDate / lPlanetOrbit.Period);
                            float lOrbitRads = (float)lOrbitAngle * Mathf.PI * 2;
                            lPlanetOrbit.StartingAngle = lOrbitRads % (Mathf.PI * 2);
                        }
                    }

                    // Rotate each planet
                    float planetRotation = Mathf.Abs((lPlanetOrbit.StartingAngle / (360 / lPlanetOrbit.Period) % 1) * 360);
                    float lnewRotationAngle = (360 + planetRotation + 90) % 360;
                    lPlanet.GetComponent<SgtRotate>().SetInitialRotation(new Vector3(0, lnewRotationAngle, 0));
                    lPlanet.GetComponent<SgtRotate>().Period = 3600f * (lPlanetSettings.RotationPeriod / 24) / _TimeRatio;

                    // Jupiter gets no light of its own. Its rotation is instead made to face the
                    // Sun.
                    if (lPlanetSettings.PlanetName != "Jupiter")
                    {
                        // Create a planet light that tracks each planet around the sun
                        GameObject planetLight = new GameObject(lPlanetSettings.PlanetName + "Light");
                        planetLight.transform.parent = Lights;
                        planetLight.transform.LookAt(lPlanet.transform);
                        // LookAtTarget keeps the directional light aimed at the planet as both of
                        // them move.
                        planetLight.AddComponent<LookAtTarget>().Target = lPlanet.transform;

                        Light planetLightComponent = planetLight.AddComponent<Light>();
                        planetLightComponent.type = LightType.Directional;
                        planetLightComponent.intensity = 1.25f;
                        planetLightComponent.shadows = LightShadows.Hard;
                        planetLightComponent.color = Color.white;
                        // A mask with only the planet's layer bit set. Layer 9, for example, gives
                        // 512.
                        planetLightComponent.cullingMask = 1 << LayerMask.NameToLayer(lPlanetSettings.PlanetName);
                        // The light's orbit copies the planet's period, inclination, oblateness
                        // and starting angle, so it circles the Sun in step with the planet.
                        SgtSimpleOrbit lightOrbit = planetLight.AddComponent<SgtSimpleOrbit>();
                        lightOrbit.Period = lPlanetOrbit.Period;
                        lightOrbit.Inclination = lPlanetOrbit.Inclination;
                        lightOrbit.Oblateness = lPlanetOrbit.Oblateness;
                        lightOrbit.StartingAngle = lPlanetOrbit.StartingAngle;
                        lightOrbit.OrbitalLine = false;

                        if (lPlanetData != null)
                        {
                            // The light orbits 100 units inside the planet's near surface, so it
                            // stays between the planet and the Sun.
                            lightOrbit.Radius = lPlanetOrbit.Radius - lPlanetData.SurfaceRadius - 100;
                            planetLightComponent.range = lPlanetData.SurfaceRadius + 100;
                        }
                        else if (lPlanetDataGasGiant != null)
                        {
                            lightOrbit.Radius = lPlanetOrbit.Radius - lPlanetDataGasGiant.AtmosphereRadius - 100;
                            planetLightComponent.range = lPlanetDataGasGiant.AtmosphereRadius + 100;
                        }
                        planetLight.layer = LayerMask.NameToLayer(lPlanetSettings.PlanetName);
                    }
                    else
                    {
                        lPlanet.GetComponent<SgtRotate>().LookAtTarget = SolarSystemController.GetPlanet("Sun");
                    }
                }
            }
        }

        void GenerateEarthSatellites()
        {
        }

        void GenerateAsteroidBelt()
        {
            // Generate a realistic asteroid surrounding the Sun
            GameObject lAsteroidBelt = SolarSystemController.GetPlanet("AsteroidBelt").gameObject;
            SGT_AsteroidRing lAsteroid = lAsteroidBelt.GetComponent<SGT_AsteroidRing>();
            float lEarthDistance = PlanetConfiguration.SolarSystem().FindPlanet("Earth").Distance;

            // Example: a scaled Earth distance of 100 with _SunRadius 70 gives radius 340, width
            // 190 and height 140.
            lAsteroid.RingRadius = (lEarthDistance / _DistanceRatio) * 2.7f + _SunRadius;
            lAsteroid.RingWidth = (lEarthDistance / _DistanceRatio) * 1.2f + _SunRadius;
            lAsteroid.RingHeight = (lEarthDistance / _DistanceRatio) * 1.4f;
            lAsteroid.RingDistribution = SGT_AsteroidRing.Distribution.Bates2;
            lAsteroid.RingAsteroidCount = 16000;
            lAsteroid.AsteroidRadiusMax = 4f;
            lAsteroid.AsteroidRadiusMin = .75f;

            Transform lCeres = MenuController.Instance.SolarSystem.Find("Ceres");

            // Both rates are degrees per unit of Ceres's current orbit period, which SetPlanets
            // has already rescaled if Ceres is a configured planet. The outer edge turns at one
            // seventh of the inner rate.
            lAsteroid.OrbitRateInner = 360 / lCeres.GetComponent<SgtSimpleOrbit>().Period;
            lAsteroid.OrbitRateOuter = 360 / lCeres.GetComponent<SgtSimpleOrbit>().Period / 7f;
        }

        void GenerateMoons()
        {
            // Reseeding with this fixed value on every iteration gives every moon the same
            // starting angle here. The coroutine later replaces these angles.
            int seed = 2018;
            foreach (Moon moonItr in MoonConfiguration.Moons().MoonList)
            {
                GameObject moon = null;
                foreach (GameObject specialMoon in SpecialMoonPrefabs)
                {
                    // The first special prefab whose name equals the moon's name is used.
                    // Otherwise the default prefab is used.
                    if (moonItr.MoonName.Equals(specialMoon.name))
                    {
                        moon = Instantiate(specialMoon);
                        moon.GetComponent<SGT_Planet>().enabled = false;
                        break;
                    }
                }

                if (moon == null)
                {
                    moon = Instantiate(DefaultMoonPrefab);
                }

                moon.name = moonItr.MoonName;
                moon.transform.parent = Moons;
                GameObject parentPlanet = SolarSystemController.GetPlanet(moonItr.ParentName).gameObject;
                SgtSimpleOrbit moonOrbit = moon.GetComponent<SgtSimpleOrbit>();
                moonOrbit.Center = parentPlanet.transform;

                // Sharing the parent's layer lets that planet's light reach the moon.
                moon.layer = LayerMask.NameToLayer(parentPlanet.name);

                moonOrbit.Period = 1314000f * (moonItr.OrbitPeriod / 365f) / _TimeRatio;
                Random.InitState(seed);
                // The int overload excludes its maximum, so the angle lies between 0 and 358.
                moonOrbit.StartingAngle = Random.Range(0, 359);

                // Inclination is stored as a string and parsed with the invariant culture, so it
                // throws if the text is not a valid number.
                moonOrbit.Inclination = float.Parse(moonItr.Inclination, CultureInfo.InvariantCulture);
                moonOrbit.Oblateness = moonItr.Oblateness;

                Shader shader = Shader.Find("Legacy Shaders/Self-Illumin/Diffuse");
                moonOrbit.OrbitalLineMaterial = new Material(shader);
                moonOrbit.OrbitalLine = true;
                moonOrbit.IsMoon = true;

                float parentRadiusScale;
                SGT_Planet parentPlanetData = parentPlanet.GetComponent<SGT_Planet>();
                if (parentPlanetData != null)
                {
                    parentRadiusScale = parentPlanetData.SurfaceRadius;
                }
                else if (parentPlanet.GetComponent<SGT_GasGiant>())
                {
                    parentRadiusScale = parentPlanet.GetComponent<SGT_GasGiant>().AtmosphereRadius;
                }
                else
                {
                    // Used when the parent has neither an SGT_Planet nor an SGT_GasGiant.
                    parentRadiusScale = 50;
                }
                // Example: Distance 400000000 at _RadiusRatio 1 gives 400. Adding a parent radius
                // of 10 gives 410, and multiplying by 2.84 gives an orbit radius of 1164.4.
                float ridiculousDistance = moonItr.Distance / 1000000f;
                float realisticDistance = ridiculousDistance / _RadiusRatio;
                float alignMoonWithPlanetRadius = realisticDistance + parentRadiusScale;

                moonOrbit.Radius = alignMoonWithPlanetRadius * 2.84f;

                if (moon.name == "Pan")
                {
                    // Overrides the inclination parsed from the configuration.
                    moonOrbit.Inclination = 27;
                }

                SgtRotate moonRotation = moon.AddComponent<SgtRotate>();
                // A RotationPeriod of 0 makes the moon spin once per orbit.
                if (moonItr.RotationPeriod != 0)
                {
                    moonRotation.Period = 3600f * (moonItr.RotationPeriod / 24) / _TimeRatio;
                }
                else
                {
                    moonRotation.Period = moonOrbit.Period;
                }

                SGT_Planet moonPlanetData = moon.GetComponent<SGT_Planet>();
                moonPlanetData.SurfaceRadius = moonItr.Radius;
                // Radii of 10 or less are used as given, while larger ones are scaled: 1737 at
                // ratio 100 becomes 17.37.
                if (moonItr.Radius > 10)
                {
                    moonPlanetData.SurfaceRadius = moonPlanetData.SurfaceRadius / _RadiusRatio;
                }
                if (moon.GetComponent<SphereCollider>())
                {
                    // The collider is 1% larger than the surface.
                    moon.GetComponent<SphereCollider>().radius = moonPlanetData.SurfaceRadius * 1.01f;
                }
                // Setup textures
                string textureName = moonItr.Texture;
                // A texture missing from Resources falls back to DefaultMoonTexture.
                Texture lMoonTexture = Resources.Load("SolarSystem/Textures/" + textureName) as Texture;
                if (lMoonTexture == null)
                {
                    lMoonTexture = DefaultMoonTexture;
                }
                moonPlanetData.SurfaceTextureDay.SetTexture(lMoonTexture);

                // Only moons of planets other than Earth and Mars get a menu button
                if (moonItr.ParentName != "Earth" && moonItr.ParentName != "Mars")
                {
                    GameObject gotoPlanetMoonButton = Instantiate(GotoMoonButtonPrefab);
                    gotoPlanetMoonButton.transform.position = new Vector3(0, 0, 0);
                    gotoPlanetMoonButton.GetComponentInChildren<UILabel>().text = moon.name;
                    gotoPlanetMoonButton.name = "GoTo" + moon.name + "(" + parentPlanet.transform.name + ")";
                    UIEventTrigger trigger = gotoPlanetMoonButton.GetComponent<UIEventTrigger>();
                    Transform moonPlanetTransform = SolarSystemController.GetPlanet(moon.name);
                    // Clicking the button targets the camera on the moon, and hovering shows or
                    // hides its orbit line.
                    trigger.Add("onClick", Camera.main.GetComponent<CameraController>(), "SetTarget", moonPlanetTransform);
                    trigger.Add("onHoverOver", GetComponent<SolarSystemController>(), "ShowMoonOrbitLine", moonPlanetTransform);
                    trigger.Add("onHoverOut", GetComponent<SolarSystemController>(), "HideMoonOrbitLine", moonPlanetTransform);
                    Transform moonListParent = MenuController.MoonMenu.GetComponent<MoonMenuController>().MoonScrollView.transform;
                    Transform specificMoonList = moonListParent.Find(parentPlanet.transform.name + "MoonMenu");
                    Vector3 localMoonPosition = Vector3.zero;
                    // Buttons fill two columns and step down 40 units per row, using integer
                    // division. Count 1 gives (-57.5, -20), count 2 gives (57.5, -20) and count 3
                    // gives (-57.5, -60).
                    int moonCount = specificMoonList.childCount + 1;
                    if (moonCount % 2 != 0)
                    {
                        localMoonPosition.x = -57.5f;
                        localMoonPosition.y = ((moonCount + 1) / 2 * -40) + 20;
                    }
                    else
                    {
                        localMoonPosition.x = 57.5f;
                        localMoonPosition.y = (moonCount / 2 * -40) + 20;
                    }
                    gotoPlanetMoonButton.transform.position = localMoonPosition;
                    // With worldPositionStays false, the position set above becomes the button's
                    // local position inside the parent planet's moon list.
                    gotoPlanetMoonButton.transform.SetParent(specificMoonList, false);
                }
            }
        }

        /// <summary>
        /// Waits until the movie is no longer playing. For each moon, it then keeps drawing a new
        /// starting angle until a sphere of the moon's collider radius touches only one collider,
        /// its own.
        /// </summary>
        IEnumerator PeventOverlappingMoonPositions()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => Camera.main.GetComponent<SceneController>().MoviePlaying == false);
            // Reseeding from the clock stops the angles from repeating on every run.
            Random.InitState((int)DateTime.Now.Ticks);
            SgtSimpleOrbit[] solarSystemMoons = Moons.GetComponentsInChildren<SgtSimpleOrbit>();
            foreach (SgtSimpleOrbit moon in solarSystemMoons)
            {
                Collider[] lHitColliders;
                do
                {
                    yield return new WaitForEndOfFrame();
                    // The int overload gives a value from 0 to 359.
                    moon.StartingAngle = Random.Range(0, 360);
                    // Layer mask -1 tests every layer, and trigger colliders count. A result
                    // greater than 1 means something besides the moon itself was hit.
                    lHitColliders = Physics.OverlapSphere(moon.transform.position, moon.GetComponent<SphereCollider>().radius, -1, QueryTriggerInteraction.Collide);
                }
                while (lHitColliders.Length > 1);
            }
        }
    }
}
