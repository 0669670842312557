/*
 * Runs a rocket's launch in the solar system view. It places the rocket on its launch pad, climbs
 * it with rising speed while tilting and enlarging it, and drops its sub-stages. The launch then
 * ends in one of two ways: the rocket enters orbit and delivers its assigned space objects, or it
 * falls back and explodes. Update is the per-frame driver: LaunchedFromScene starts smoke and
 * launch prep, Launching runs once, Fly runs once the orbit display has expanded, and RocketStatus
 * selects crash physics, delivery or the closing scene switch. The public methods SwitchSubStage
 * and SetImmediateCrashToTrue steer the flight toward orbit or a crash. Progress is kept through
 * IOController saves of the player and the rocket's SpaceObject, while menus, inventory and camera
 * are reached through MenuController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace BrilaRia
{
    public class RocketSolarSystemController : MonoBehaviour
    {
        /// <summary>
        /// On places the first engine effect; StageSwitch places the effect for the stage that
        /// takes over after a separation.
        /// </summary>
        public enum EngineCommand { On, StageSwitch }
        /// <summary>
        /// Update reacts to Flying (questions shown each frame), Crashing (physics fall), Success
        /// (delivery starts) and Completed (scene switch); DeliverAssignees sets Delivering while
        /// it works.
        /// </summary>
        public enum RocketStatusEnum { Flying, Crashing, Success, Delivering, Completed, Exploding }

        /// <summary>
        /// Can be set from outside; Update reads it every frame, and DeliverAssignees and
        /// RocketFail set it to Completed when they finish.
        /// </summary>
        public RocketStatusEnum RocketStatus = RocketStatusEnum.Flying;

        /// <summary>
        /// Set in Start to the count of all sub-stages with stage zero included, unlike
        /// _StageCount.
        /// </summary>
        [HideInInspector]
        public int NumberOfStages;
        /// <summary>
        /// When true, the crash hides the rocket and explodes it at its centre of mass after a
        /// delay instead of waiting for it to hit the planet.
        /// </summary>
        [HideInInspector]
        public bool ImmediateCrash;

        [Tooltip("Secondary camera for watching the rocket launch")]
        public Camera SideCamera;
        [Tooltip("Latitude from the launch point where the rocket enters orbit")]
        public float OrbitEnterPosition = 20.0f;
        [Tooltip("The height above the Launch Planet where the rocket flips over and starts heading back towards the planet")]
        public float ControlAltitude = 2.0f;
        [Tooltip("Acceleration of rocket")]
        public float RocketAcceleration = 4.0f;
        [Tooltip("Degrees per second that the rocket will rotate back towards Launch Planet")]
        public float AttitudeControlSpeed = 30.0f;
        /// <summary>
        /// When set, the next Update spawns launch smoke and starts launch prep, then clears it
        /// again so this happens once.
        /// </summary>
        [HideInInspector]
        public bool LaunchedFromScene;
        [Tooltip("Starting scale of the rocket model")]
        public float StartRocketScale = 0.1f;
        [Tooltip("The largest scale value the rocket will be during launch")]
        public float DesiredRocketScale = 0.2f;
        [Tooltip("How fast the rocket increases in scale")]
        public float ScalingSpeed = 2.0f;
        [Tooltip("How far away the side camera starts from the rocket")]
        public float CameraHighLightDistance = 4000.0f;

        /// <summary>
        /// While true, Fly no longer moves the rocket upward and Update calls CrashRocket each
        /// frame instead.
        /// </summary>
        [HideInInspector]
        public bool Crashing;
        /// <summary>
        /// Distance from the planet's centre minus its surface radius, refreshed by Fly each frame
        /// before it drives the tilt.
        /// </summary>
        [HideInInspector]
        public float CurrentAltitude;
        /// <summary>
        /// Climb speed while flying and fall speed while crashing; Fly moves the rocket UpSpeed/100
        /// units per second and CrashRocket UpSpeed/10.
        /// </summary>
        [HideInInspector]
        public float UpSpeed;

        /// <summary>
        /// Resolved in Start from the rocket's CenterOfGravity; placement, altitude, falling and
        /// the crash check are all measured against it.
        /// </summary>
        [HideInInspector]
        public GameObject LaunchPlanet;

        // Start Launch Pad
        private Vector3 _LaunchPadPosition;

        /// <summary>
        /// Set by Launching, which makes Update call Launching only a single time.
        /// </summary>
        bool _RocketLaunched;
        /// <summary>
        /// Set by StartSmoke; together with _RocketLaunched being false it makes Update call
        /// Launching.
        /// </summary>
        bool _LaunchPrepping;
        /// <summary>
        /// Set by SwitchSubStage when a question succeeds; the next Fly call then runs the orbit
        /// entry.
        /// </summary>
        bool _EnterOrbit;
        /// <summary>
        /// Once true, Update stops calling Fly; it is set on orbit entry and again at the end of
        /// DeliverAssignees.
        /// </summary>
        bool _MissionFinished;

        /// <summary>
        /// Stays zero until the first launch pad placement, which both orients the model and copies
        /// RocketAcceleration here; EnterOrbit zeroes it again.
        /// </summary>
        float _Acceleration;

        /// <summary>
        /// Moons of the launch planet; their SGT_Planet components are switched off during launch
        /// and back on after orbit entry or a crash.
        /// </summary>
        List<Transform> _MoonList = new List<Transform>();

        /// <summary>
        /// Mean offset of the solid colliders' centres from the rocket's position, in world units
        /// as measured when Start runs.
        /// </summary>
        Vector3 _CenterOfMass = new Vector3();
        /// <summary>
        /// Distance to the planet centre recorded by Launching; RocketScale only grows the rocket
        /// once it is farther out than this.
        /// </summary>
        float _StartDistanceFromPlanetCenter;
        float _StageCount;
        /// <summary>
        /// Stage currently burning, starting at 1 because stage 0 is the booster; compared against
        /// each SubStageController's integer StageNumber.
        /// </summary>
        float _CurrentStageNumber;
        /// <summary>
        /// Starting scale divided by starting distance, so growth per unit of extra distance is
        /// proportional to the rocket's initial size.
        /// </summary>
        float _RocketScaleRatio;

        GameObject _CurrentStage;
        /// <summary>
        /// Effect from the most recent engine command; CrashRocket and SwitchSubStage stop it.
        /// </summary>
        ParticleSystem _CurrentParticleSystem;
        /// <summary>
        /// Non-null while the launch site marker is hidden, which tells
        /// ToggleSurfaceAssociatedSurfaceMarker whether to hide or restore.
        /// </summary>
        GameObject _TurnedOffMarker;

        SpaceObject _RocketSpaceObject;
        /// <summary>
        /// Last object delivered by DeliverAssignees; SetCameraTarget moves the camera to it.
        /// </summary>
        SpaceObject _Assignee;
        /// <summary>
        /// All SubStageController children, stage 0 included, collected once in Start.
        /// </summary>
        SubStageController[] _SubStageArray;
        /// <summary>
        /// Makes RocketFail run its save and menu work only once.
        /// </summary>
        bool _AlreadyCrashed;
        /// <summary>
        /// Holds the pending explosion coroutine so CrashRocket starts it only once.
        /// </summary>
        private IEnumerator _DelayExplosion;
        /// <summary>
        /// Keeps the Completed branch of Update from switching scenes more than once.
        /// </summary>
        bool _SwitchingScenes;

        /// <summary>
        /// Sets up the menus for launch, measures the centre of mass, then resolves the rocket's
        /// SpaceObject and launch planet. It also collects the stages and the planet's moons, all
        /// of which Fly, CrashRocket and the explosion read later.
        /// </summary>
        private void Start()
        {
            // unload the solar system menu
            MenuController.Instance.CloseMenu(MenuController.SolarSystemMenu);

            // disable collider of other menus
            MenuController.Instance.DisableColliders(MenuController.MainMenu);
            MenuController.Instance.DisableColliders(MenuController.NavigationMenu);

            // hide Launch Button
            MenuController.LaunchMenuController.LaunchButton.gameObject.SetActive(false);

            // get center of mass    
            int iColliders = 1;
            // get child colliders
            foreach (Collider lCollider in GetComponentsInChildren<Collider>())
            {
                if (!lCollider.isTrigger)
                {
                    // Running mean of each solid collider's centre's offset from the rocket's position.
                    // With the first centre at (2,0,0) the result is (2,0,0). Adding a second at
                    // (0,4,0) gives ((2,0,0)+(0,4,0))/2 = (1,2,0). Trigger colliders are skipped.
                    _CenterOfMass += (lCollider.bounds.center - transform.position - _CenterOfMass) / iColliders;
                    iColliders++;
                }
            }

            // make rigidbody kinematic
            if (transform.GetComponentInChildren<Rigidbody>() != null)
            {
                // Only the first child Rigidbody is made kinematic so physics leaves it in place
                // while scripts move it; Update turns physics on for this object's own Rigidbody
                // when a crash begins.
                transform.GetComponentInChildren<Rigidbody>().isKinematic = true;
            }

            // Looked up by the player's RocketId; every later step reads this SpaceObject's
            // Coordinates, Assignees and CenterOfGravity.
            _RocketSpaceObject = IOController.SpaceObjectList.Find(x => x.ObjectId == IOController.Player.RocketId);

            LaunchPlanet = SolarSystemController.GetPlanet(_RocketSpaceObject.CenterOfGravity).gameObject;

            // set scale
            transform.localScale = new Vector3(StartRocketScale, StartRocketScale, StartRocketScale);


            _SubStageArray = GetComponentsInChildren<SubStageController>();

            _StageCount = _SubStageArray.Length == 0 ? 0 : _SubStageArray.Length - 1; //Exclude Stage zero, the booster rocket

            _CurrentStageNumber = 1;

            // With stages numbered 0, 1 and 2 this picks stage 1; SingleOrDefault throws if two
            // children share that number.
            SubStageController lCurrentStage = _SubStageArray.SingleOrDefault(x => x.StageNumber == _CurrentStageNumber);

            _CurrentStage = lCurrentStage.gameObject;

            // find moon
            if (LaunchPlanet.GetComponent<SGT_Planet>() != null)
            {

                // Earth and Mars take their moons by fixed path; a name that only contains one of
                // these words without equalling it reaches the switch, matches no case and adds no
                // moon.
                if (LaunchPlanet.name.Contains("Earth") || LaunchPlanet.name.Contains("Mars"))
                {
                    switch (LaunchPlanet.name)
                    {
                        case "Earth":
                            _MoonList.Add(MenuController.Instance.SolarSystem.Find("Moons/Luna"));
                            break;
                        case "Mars":
                            _MoonList.Add(MenuController.Instance.SolarSystem.Find("Moons/Deimos"));
                            _MoonList.Add(MenuController.Instance.SolarSystem.Find("Moons/Phobos"));
                            break;
                    }
                }
                else
                {
                    // Other planets take every configured moon whose ParentName contains the
                    // planet's name.
                    foreach (Moon moon in MoonConfiguration.Moons().MoonList.FindAll(x => x.ParentName.Contains(LaunchPlanet.name)))
                    {
                        _MoonList.Add(MenuController.Instance.SolarSystem.Find("Moons/" + moon.MoonName));

                        Debug.Log(moon.MoonName + " added to MoonList");
                    }
                }

            }

            //Disable the ablity to view or select the origin surface marker when launching
            Invoke("ToggleSurfaceAssociatedSurfaceMarker", Time.deltaTime);

            //Give the correct number of destinations that the rocket will be making
            NumberOfStages = _SubStageArray.Length;
        }

        /// <summary>
        /// Nothing happens until the launch menu has a QuestionController. Launch prep and
        /// Launching run as soon as their flags allow, while flight, questions and falling wait for
        /// the orbit display to finish expanding. The status checks below run on every frame.
        /// </summary>
        private void Update()
        {

            if (MenuController.LaunchMenuController.QuestionController == null)
            {
                return;
            }

            // calibrate rocket position if launched from Unity scene
            if (LaunchedFromScene)
            {
                StartSmoke();
            }

            if (!_RocketLaunched && _LaunchPrepping)
            {
                // Runs once, since Launching sets _RocketLaunched and this check then fails.
                Launching();
            }
            if (MenuController.SolarSystemMenuController.IsOrbitExpanded && MenuController.SolarSystemMenuController.OrbitsFinishedExpanding)
            {
                if (!_MissionFinished && !Crashing)
                {
                    Fly();
                }
                if (RocketStatus == RocketStatusEnum.Flying)
                {
                    // Called every frame for as long as the status stays Flying.
                    MenuController.LaunchMenuController.QuestionController.ShowQuestion();
                }
                if (Crashing)
                {
                    CrashRocket();
                }
            }
            if (RocketStatus == RocketStatusEnum.Crashing)
            {
                // Uses the Rigidbody on this object itself, not the child made kinematic in Start;
                // ImmediateCrash set here makes CrashRocket schedule the delayed explosion.
                GetComponent<Rigidbody>().isKinematic = false;
                Crashing = true;
                UpSpeed = 0f;
                ImmediateCrash = true;
            }

            if (RocketStatus == RocketStatusEnum.Success)
            {
                if (IOController.Player.IsLaunching)
                {
                    // IsLaunching is cleared and saved right after, so delivery starts only once
                    // even though the status stays Success until delivery changes it.
                    StartCoroutine(DeliverAssignees());
                    IOController.Player.IsLaunching = false;
                    IOController.SavePlayer();
                }
            }
            if (RocketStatus == RocketStatusEnum.Completed && !_SwitchingScenes)
            {
                _SwitchingScenes = true;

                //Check to see if we can land on another Surface
                SpaceObject lRocketSpaceObject = SpaceObjectController.GetSpaceObject(IOController.Player.RocketId);
                // The cast runs before the null check; casting a null reference just yields null.
                LandingMenuController.RocketToLand = (RocketShip)lRocketSpaceObject;

                if (lRocketSpaceObject != null)
                {
                    // landing scene for each launch site
                    Dictionary<Vector3, string> lLandingScenes = new Dictionary<Vector3, string>();
                    // Keys compare exact float components, so the rocket's Coordinates must equal
                    // one of these exactly: (28.474, -80.577, 1) loads FalconLanding, and any
                    // other site falls back to SolarSystem.
                    lLandingScenes.Add(new Vector3(28.474f, -80.577f, 1f), "FalconLanding");
                    lLandingScenes.Add(new Vector3(28.574f, -80.577f, 1f), "FalconLanding");
                    lLandingScenes.Add(new Vector3(31.42f, -104.75f, 1f), "NewShepardLanding");

                    Vector3 lLaunchSite = new Vector3(lRocketSpaceObject.Coordinates[0], lRocketSpaceObject.Coordinates[1], lRocketSpaceObject.Coordinates[2]);
                    if (lLandingScenes.ContainsKey(lLaunchSite))
                    {
                        Camera.main.GetComponent<SceneController>().SwitchSceneName(lLandingScenes[lLaunchSite]);
                    }
                    else
                    {
                        Debug.Log("No landing scene from that launch site!?");
                        Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
                    }
                }
            }


        }

        /// <summary>
        /// Turns off the rocket's orbit motion, starts launch prep and spawns two smoke effects
        /// parented to the launch planet that are removed after 10 seconds. Clearing
        /// LaunchedFromScene makes Update call this only once, and the moons' SGT_Planet components
        /// are switched off until orbit entry or a crash.
        /// </summary>
        void StartSmoke()
        {
            GetComponent<SgtSimpleOrbit>().enabled = false;
            _LaunchPrepping = true;
            LaunchedFromScene = false;
            GameObject lSmoke1 = Instantiate(Resources.Load(@"SolarSystem/Smoke1"), LaunchPlanet.transform.TransformPoint(_LaunchPadPosition), Quaternion.identity) as GameObject;
            lSmoke1.transform.SetParent(LaunchPlanet.transform, false);
            Destroy(lSmoke1, 10.0f);

            GameObject lSmoke2 = Instantiate(Resources.Load(@"SolarSystem/Smoke2"), LaunchPlanet.transform.TransformPoint(_LaunchPadPosition), Quaternion.identity) as GameObject;
            lSmoke2.transform.SetParent(LaunchPlanet.transform, false);
            Destroy(lSmoke2, 10.0f);
            foreach (Transform moon in _MoonList)
            {
                moon.GetComponent<SGT_Planet>().enabled = false;
            }
        }
        /// <summary>
        /// Grows the rocket each frame in proportion to how far it has climbed past its starting
        /// distance, until its x scale reaches DesiredRocketScale. With start scale 0.1 at distance
        /// 50 the ratio is 0.002, so at distance 60 with ScalingSpeed 2 the growth is 10 × 0.002 ×
        /// 2 = 0.04 per second. The last step can carry the scale past DesiredRocketScale.
        /// </summary>
        void RocketScale()
        {
            float lDistanceFromCenter = Vector3.Distance(LaunchPlanet.transform.position, transform.position);
            if (lDistanceFromCenter > _StartDistanceFromPlanetCenter)
            {
                if (transform.localScale.x < DesiredRocketScale)
                {
                    float lScalingValue = (lDistanceFromCenter - _StartDistanceFromPlanetCenter) * _RocketScaleRatio * ScalingSpeed;
                    lScalingValue = lScalingValue * Time.deltaTime;
                    transform.localScale =
                        new Vector3(transform.localScale.x + lScalingValue,
                            transform.localScale.y + lScalingValue,
                            transform.localScale.z + lScalingValue);
                    // The zoom limits grow by a share of the current scale on every growing frame
                    // and are never reduced here, so they add up over the whole climb.
                    Camera.main.GetComponent<CameraController>().ZoomMinDistance += transform.localScale.x * 0.5f;
                    Camera.main.GetComponent<CameraController>().ZoomMaxDistance += transform.localScale.x;
                    Camera.main.GetComponent<CameraController>().DesiredDistance += transform.localScale.x * .1f;
                }
            }
        }
        /// <summary>
        /// Prepares the view and engine, then records the starting distance and the scale ratio
        /// that RocketScale uses. Fly only climbs after _RocketLaunched is set, so these values
        /// exist before RocketScale first runs.
        /// </summary>
        void Launching()
        {
            MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().IOrbitRadiusChange(true, true);

            // set target to rocket
            Camera.main.GetComponent<CameraController>().SetInstantTarget(transform);

            if (MenuController.InSolarSystem)
            {
                MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().FadeOrbitLines();
            }
            _RocketLaunched = true;
            EngineCommander(EngineCommand.On);
            _StartDistanceFromPlanetCenter = Vector3.Distance(LaunchPlanet.transform.position, transform.position);
            _RocketScaleRatio = transform.localScale.x / _StartDistanceFromPlanetCenter;
        }
        /// <summary>
        /// Spawns a particle effect at the current stage, parents it there and sizes it to the
        /// rocket, keeping its ParticleSystem so it can be stopped later.
        /// </summary>
        void EngineCommander(EngineCommand command)
        {
            if (command == EngineCommand.On)
            {
                GameObject lEngine = Instantiate(Resources.Load(@"SolarSystem/SmokeTrail"), _CurrentStage.transform.position, Quaternion.identity) as GameObject;
                lEngine.transform.parent = _CurrentStage.transform;

                lEngine.transform.localScale = transform.localScale;
                lEngine.name = "EngineOn";
                _CurrentParticleSystem = lEngine.GetComponent<ParticleSystem>();
            }
            else if (command == EngineCommand.StageSwitch)
            {
                // SwitchSubStage calls this before raising _CurrentStageNumber, so the number is
                // the stage just dropped; with stages 0, 1 and 2 (_StageCount 2), the switch from
                // stage 1 gets a SmokeTrail and the one from stage 2 gets Smoke3.
                if (_CurrentStageNumber == _StageCount)
                {
                    GameObject lEngine = Instantiate(Resources.Load(@"SolarSystem/Smoke3"), _CurrentStage.transform.position, Quaternion.identity) as GameObject;
                    lEngine.transform.parent = _CurrentStage.transform;
                    lEngine.transform.localScale = transform.localScale;
                    lEngine.name = "OutSpace";
                    _CurrentParticleSystem = lEngine.GetComponent<ParticleSystem>();
                }
                else
                {
                    GameObject lEngine = Instantiate(Resources.Load(@"SolarSystem/SmokeTrail"), _CurrentStage.transform.position, Quaternion.identity) as GameObject;
                    lEngine.transform.parent = _CurrentStage.transform;
                    lEngine.transform.localScale = transform.localScale;
                    lEngine.name = "StageSwitch";
                    _CurrentParticleSystem = lEngine.GetComponent<ParticleSystem>();
                }

            }
        }
        /// <summary>
        /// Places the rocket on the launch planet's surface at the given coordinates and turns it
        /// so its up axis points away from the planet centre.
        /// </summary>
        void SetRocketInLaunchPad(float longitude, float latitude)
        {

            float lPlanetRadius = LaunchPlanet.GetComponent<SGT_Planet>().SurfaceRadius;
            _LaunchPadPosition = UtilityMethods.CoordinatesToPosition(longitude, latitude, lPlanetRadius);

            // put rocket in position
            transform.position = LaunchPlanet.transform.TransformPoint(_LaunchPadPosition);

            // direct rocket toward center
            Vector3 lToCenterVec = LaunchPlanet.transform.position - transform.position;
            Vector3 lAxis = Vector3.Cross(lToCenterVec, transform.up);
            // Rotating by 180 minus the current angle between up and the centre direction leaves
            // up pointing outward; if up already points outward the angle is 180 and nothing
            // turns.
            float lAngle = 180.0f - Vector3.Angle(lToCenterVec, transform.up);
            transform.rotation = Quaternion.AngleAxis(lAngle, lAxis) * transform.rotation;

            // rotate rocket model according to launch site
            if (_Acceleration == 0.0f)
            {
                // Turns the model about the radial axis by an angle taken from its right axis and
                // the earlier rotation axis; setting _Acceleration right after limits this to the
                // first placement.
                float lAngleAdjust = 180.0f - Vector3.Angle(lAxis, transform.right);
                transform.rotation = Quaternion.AngleAxis(-lAngleAdjust, lToCenterVec) * transform.rotation;
                _Acceleration = RocketAcceleration;
            }


        }



        /// <summary>
        /// While climbing, places the rocket on its pad on the first call, then tilts, moves,
        /// speeds up and scales it every frame. After a successful stage switch it runs the orbit
        /// entry, and it keeps the side camera aimed at the rocket.
        /// </summary>
        void Fly()
        {
            if (_RocketLaunched && !_EnterOrbit && !Crashing)
            {
                // The first placement also sets _Acceleration, so on this first frame the rocket
                // moves with UpSpeed still at zero.
                if (!_RocketPositionSet)
                {
                    SetRocketInLaunchPad(_RocketSpaceObject.Coordinates[0], _RocketSpaceObject.Coordinates[1]);

                    _RocketPositionSet = true;
                }
                CurrentAltitude = Vector3.Distance(transform.position, LaunchPlanet.transform.position) - LaunchPlanet.GetComponent<SGT_Planet>().SurfaceRadius;

                // rotate rocket
                Vector3 lToCenterVec = LaunchPlanet.transform.position - transform.position;
                float lAngleWithUp = Vector3.Angle(lToCenterVec, transform.up);
                float lRotValue = CurrentAltitude / ControlAltitude;
                // Mathf.Lerp clamps its factor to 0..1, so the wanted tilt grows from 0 at the
                // surface to 90 degrees at ControlAltitude and stays there; at altitude 1 with
                // ControlAltitude 2 the factor is 0.5 and the tilt 45.
                float lRotAngle = Mathf.Lerp(0.0f, 90.0f, lRotValue);
                // The turn amount is the target 180 − lRotAngle minus the current angle to the
                // centre direction: up pointing straight outward (180) with 45 wanted gives −45.
                // The factor 4 only lengthens the axis.
                transform.Rotate(Vector3.Cross(lToCenterVec, transform.up * 4.0f), 180.0f - lRotAngle - lAngleWithUp);

                // fly rocket
                float lSpeedDegree = UpSpeed / 100.0f * Time.deltaTime;
                // Speed is divided by 100, so at the 150 cap the rocket covers 1.5 units per
                // second.
                transform.position = transform.position + transform.up * lSpeedDegree;


                // set speed
                UpSpeed += _Acceleration * Time.deltaTime;
                // With RocketAcceleration 4 the speed reaches 40 after 10 seconds and the 150 cap
                // after 37.5 seconds.
                UpSpeed = Mathf.Clamp(UpSpeed, -150.0f, 150.0f);


                RocketScale();
            }

            // Runs once after SwitchSubStage sets _EnterOrbit, because it sets _MissionFinished
            // and Update stops calling Fly after that.
            if (_EnterOrbit && !_MissionFinished)
            {
                MenuController.LaunchMenuController.Pads.enabled = false;
                EnterOrbit();
                _MissionFinished = true;
                if (SideCamera != null)
                {
                    SideCamera.depth = 0;
                    SideCamera.enabled = false;
                }
                foreach (Transform moon in _MoonList)
                {
                    moon.GetComponent<SGT_Planet>().enabled = true;
                }
            }

            if (SideCamera != null)
            {
                SideCamera.transform.LookAt(transform.position);
            }

            // Reached in the same call that finished the orbit entry, so the player save and
            // camera coroutine start on that frame.
            if (_MissionFinished)
            {
                IOController.Player.IsLaunching = false;
                IOController.SavePlayer();

                // switch menu
                StartCoroutine(SetCameraTarget());
            }
        }


        /// <summary>
        /// Set after the first pad placement in Fly so the rocket is placed only once.
        /// </summary>
        bool _RocketPositionSet = false;
        void FlipAroundFirstState()
        {
        }

        /// <summary>
        /// Stops acceleration, starts delivering the payload, reopens the solar system menu and
        /// hides the launch menu. This second call of ToggleSurfaceAssociatedSurfaceMarker, after
        /// the deferred one from Start, shows the launch site marker again.
        /// </summary>
        void EnterOrbit()
        {
            _Acceleration = 0.0f;

            // Deliver Assignees
            StartCoroutine(DeliverAssignees());

            // hide countdown
            MenuController.LaunchMenuController.SetLaunchControlsVisability(false);

            // opens the solar system menu
            MenuController.Instance.OpenMenu(MenuController.SolarSystemMenu);

            //Enable the ablity to view and select the origin surface marker when done launching
            ToggleSurfaceAssociatedSurfaceMarker();

            // turn off camera
            MenuController.LaunchMenu.SetActive(false);
        }

        /// <summary>
        /// Marks each of the rocket's assignees as delivered and replaces its inventory model and
        /// icon. It then spawns each one at the rocket's position and starts all their orbits
        /// together before setting Completed. EnterOrbit and the Success branch of Update both
        /// start it.
        /// </summary>
        private IEnumerator DeliverAssignees(float launchInterval = 5, bool deliverImmediately = false)
        {


            List<SpaceObject> lDeliverableObjects = new List<SpaceObject>();

            //If the rocket is carrying assignee's
            if (_RocketSpaceObject.Assignees.Count > 0)
            {
                RocketStatus = RocketStatusEnum.Delivering;
                //For each one of the assignee's
                for (int i = 0; i < _RocketSpaceObject.Assignees.Count; i++)
                {
                    string lAssignee = _RocketSpaceObject.Assignees[i];
                    //This shouldn't happen
                    if (lAssignee.Equals(_RocketSpaceObject.ObjectId))
                    {
                        Debug.Log("Don't mess with myself.");
                        continue;
                    }
                    //For each of the space Objects
                    for (int j = 0; j < IOController.SpaceObjectList.Count; j++)
                    {
                        SpaceObject lSpaceObject = IOController.SpaceObjectList[j];
                        //When you find an assignee within the list of space Objects
                        if (lSpaceObject.ObjectId.Equals(lAssignee))
                        {
                            // Any exception in these steps is logged, and the loop goes on to the
                            // next assignee.
                            try
                            {
                                //Deliver the assignee - Since we're on the solarSystem Scene, we can remove destroy the assignee's object
                                //and its icon on the inventory
                                lSpaceObject.InOrbit = true;
                                lSpaceObject.AssignedTo = string.Empty;
                                lDeliverableObjects.Add(lSpaceObject);

								IOController.SaveSpaceObject(lSpaceObject);
                                // Overwritten for each delivered object, so SetCameraTarget
                                // follows the last one.
                                _Assignee = lSpaceObject;

                                // Models and icons are found by the name pattern "type id", the
                                // icon with an added "MenuItem " prefix.
                                Transform lAssigneeModel = MenuController.Instance.Inventory.Find(lSpaceObject.SpaceObjectType + " " + lSpaceObject.ObjectId);

                                if (lAssigneeModel)
                                {
                                    DestroyImmediate(lAssigneeModel.gameObject);
                                }
                                else
                                {
                                    Debug.Log("Could not destroy assignee model.  " + lSpaceObject.SpaceObjectType);
                                }

                                Transform lAssigneeIcon = MenuController.InventoryMenu.transform.Find("InventoryMenuScrollView/InventoryMenuGrid/MenuItem " + lSpaceObject.SpaceObjectType + " " + lSpaceObject.ObjectId);
                                if (lAssigneeIcon)
                                {
                                    DestroyImmediate(lAssigneeIcon.gameObject);
                                }
                                else
                                {
                                    Debug.Log("Could not destroy assignee icon.  " + lSpaceObject.SpaceObjectType);
                                }


                                //Check to make sure where the icons are supposed to be
                                if (MenuController.InventoryMenu.GetComponent<InventoryMenuController>().InsertInventoryIcon(lSpaceObject))
                                {
                                    Debug.Log("Successfully inserted new inventory icon");
                                }

                            }
                            catch
                            {
                                Debug.LogError(transform.name + " Error!");
                            }
                            // Saving moved it to the end of the list, where this loop would meet it again.
                            break;
                        }
                    }
                }

                // One frame passes after marking, and only when there were assignees.
                yield return null;
            }

            // empty _RocketSpaceObject.Assignees
            _RocketSpaceObject.Assignees.Clear();
            // The rocket itself is saved as out of orbit once its payload list is cleared.
            _RocketSpaceObject.InOrbit = false;
            IOController.SaveSpaceObject(_RocketSpaceObject);

            #region deliver space objects
            //Spawn the model of each delivered object at the rocket and start its orbit
            if (lDeliverableObjects.Count > 0)
            {
                List<SgtSimpleOrbit> lOrbits = new List<SgtSimpleOrbit>();

                foreach (SpaceObject lDeliverable in lDeliverableObjects)
                {
                    lDeliverable.InOrbit = true;
                    //iterate through each product to spawn the model, and set the orbit
                    Transform lNewSO = MenuController.SolarSystemController.InstantiateInventoryObject(lDeliverable);
                    yield return null;
                    SgtSimpleOrbit lSimpleOrbit = lNewSO.GetComponent<SgtSimpleOrbit>();
                    lSimpleOrbit.enabled = false;
                    lSimpleOrbit.transform.position = transform.position;
                    lSimpleOrbit.transform.rotation = transform.rotation;
                    lOrbits.Add(lSimpleOrbit);


                    // Spacing between spawns; with the default 5 seconds and three objects, the
                    // orbits all start together about 15 seconds after the first spawn.
                    yield return new WaitForSeconds(launchInterval);
                }
                lOrbits.ForEach(x => x.enabled = true);
            }
            #endregion
            // Mission Complete
            _MissionFinished = true;

            // Completed makes Update switch to the landing scene.
            RocketStatus = RocketStatusEnum.Completed;
        }

        /// <summary>
        /// Per-frame fall: stops the engine effect and moves the rocket toward the planet centre at
        /// UpSpeed/10 units per second. It turns at most 3 degrees per second toward facing along
        /// its up axis with its own up toward the centre. It also adds 0.98 per second to UpSpeed,
        /// so from zero, after 2 seconds UpSpeed is 1.96 and the fall 0.196 units per second.
        /// </summary>
        void CrashRocket()
        {
            // Keeping the coroutine in _DelayExplosion means an immediate crash schedules just one
            // explosion, one second later.
            if (ImmediateCrash && _DelayExplosion == null)
            {
                _DelayExplosion = DelayExplosion(1f);
                StartCoroutine(_DelayExplosion);
            }
            if (_CurrentParticleSystem.isPlaying)
            {
                _CurrentParticleSystem.Stop();
            }

            float lSpeedDegree = UpSpeed / 10.0f * Time.deltaTime;
            transform.position = transform.position + (LaunchPlanet.transform.position - transform.position).normalized * lSpeedDegree;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(transform.up, -(transform.position - LaunchPlanet.transform.position)), Time.deltaTime * 3f);
            UpSpeed += Time.deltaTime * 9.8f / 10f;
        }

        /// <summary>
        /// Explodes the rocket when ImmediateCrash is set, or when it hits the launch planet
        /// (matched by name) while crashing, then hands over to RocketFail.
        /// </summary>
        void OnCollisionEnter(Collision collision)
        {
            if (LaunchPlanet != null)
            {
                if (ImmediateCrash || (collision.transform.name.Equals(LaunchPlanet.name) && Crashing))
                {
                    MenuController.LaunchMenu.GetComponent<LaunchMenuController>().ExplodeFuelTanks();

                    // The immediate path never reads collision.contacts, which lets DelayExplosion
                    // call this with a newly constructed Collision. An offset of (0, 2, 0), scale
                    // 0.2 and position (10, 0, 0) give (10, 0.4, 0).
                    Vector3 explosionCoords = ImmediateCrash ? _CenterOfMass * transform.localScale.x + transform.position : collision.contacts[0].point;

                    if (ImmediateCrash)
                    {
                        // Only the immediate path hides the rocket's renderers; a ground impact
                        // leaves them visible.
                        foreach (Renderer rocketComponent in GetComponentsInChildren<Renderer>())
                        {
                            rocketComponent.enabled = false;
                        }
                    }

                    //Use this for explosions
                    GameObject lExplosion = Instantiate(Resources.Load(@"SolarSystem/SolarFlare"), explosionCoords, Quaternion.identity) as GameObject;
                    // The explosion effect is removed after 1.5 seconds.
                    Destroy(lExplosion, 1.5f);
                    foreach (Transform moon in _MoonList)
                    {
                        moon.GetComponent<SGT_Planet>().enabled = true;
                    }
                    RocketFail();
                }
            }


        }
        /// <summary>
        /// Records the lost rocket once: saves the player, reopens the solar system menu and
        /// removes the rocket from the inventory. It then saves the rocket as landed now and out of
        /// orbit, and sets Completed.
        /// </summary>
        void RocketFail()
        {
            if (!_AlreadyCrashed)
            {
                _AlreadyCrashed = true;
                IOController.Player.IsLaunching = false;
                IOController.SavePlayer();

                //Makes game load the solar System 
                MenuController.Instance.OpenMenu(MenuController.SolarSystemMenu);

                //We have to delete the object we were using, that failed to launch.
                MenuController.InventoryMenu.GetComponent<InventoryMenuController>().DestroySpaceObject(_RocketSpaceObject);

                //Mark the lost rocket as landed, that way we can create a light/dark smoke cloud
                _RocketSpaceObject.LastAction = Enumerations.Action.Landing;
                _RocketSpaceObject.LastActionTime = DateTime.Now;
                _RocketSpaceObject.InOrbit = false;
                //We have to save the time this happenned in last action such that we can determine the appropriate smog cloud to create
                IOController.SaveSpaceObject(_RocketSpaceObject);

                IOController.Player.IsLaunching = false;
                IOController.SavePlayer();

                RocketStatus = RocketStatusEnum.Completed;
                // Calling Update directly runs its Completed branch now, so the scene switch
                // starts in this frame rather than the next.
                Update();
                // Shows the launch site marker again if it was hidden.
                ToggleSurfaceAssociatedSurfaceMarker();
            }
        }

        /// <summary>
        /// For multistaging rockets
        /// </summary>

        public void SwitchSubStage(bool questionSucceeded = false)
        {
            // remove stage 0
            _CurrentStage.transform.parent = null;
            // The flag is true only when stage 1 of a rocket whose type name contains Falcon9 is
            // dropped; the current speed and acceleration are passed along.
            _CurrentStage.GetComponent<SubStageController>().Separate(LaunchPlanet.transform, _CurrentStageNumber == 1 && _RocketSpaceObject.SpaceObjectType.ToString().Contains("Falcon9"), UpSpeed, _Acceleration);
            if (_CurrentParticleSystem != null)
            {
                _CurrentParticleSystem.Stop();
            }
            // A succeeded question ends the climb, and Fly runs the orbit entry on its next call.
            if (questionSucceeded)
            {
                // passed  -- to orbit
                _EnterOrbit = true;
            }
            else
            {
                // The next stage is looked up by number; if none exists, _CurrentStage keeps the
                // separated stage and the new engine effect is parented to it.
                SubStageController lNextStage = _SubStageArray.FirstOrDefault(x => x.StageNumber == _CurrentStageNumber + 1);
                if (lNextStage != null)
                {
                    _CurrentStage = lNextStage.gameObject;
                }
                EngineCommander(EngineCommand.StageSwitch);
            }

            // Raised in both branches, after EngineCommander has used the old number.
            _CurrentStageNumber += 1;
        }
        /// <summary>
        /// Hides the marker on the first call and shows it on the next, keeping it in
        /// _TurnedOffMarker. A marker matches when it shares the rocket's CenterOfGravity and all
        /// three coordinates are approximately equal. If none matches, nothing is stored, so the
        /// next call searches again instead of restoring.
        /// </summary>
        public void ToggleSurfaceAssociatedSurfaceMarker()
        {
            //Grab the rocket's origin destination
            //Go to the inventory Menu, find the marker that is at the origin position
            //de-activate it
            //After launching is completed, active it again
            float[] lRocketCoords = _RocketSpaceObject.Coordinates;
            if (_TurnedOffMarker == null)
            {
                foreach (SpaceObjectMarker lMarker in MenuController.Instance.Inventory.GetComponentsInChildren<SpaceObjectMarker>())
                {
                    float[] v = lMarker.GetComponent<SpaceObjectComponent>().SpaceObjectXML.Coordinates;
                    //Is this marker from the orign Planet?
                    if (_RocketSpaceObject.CenterOfGravity.Equals(lMarker.GetComponent<SpaceObjectComponent>().SpaceObjectXML.CenterOfGravity) &&
                        //Is this marker at the exact position!
                       Mathf.Approximately(v[0], lRocketCoords[0]) && Mathf.Approximately(v[1], lRocketCoords[1]) && Mathf.Approximately(v[2], lRocketCoords[2]))
                    {
                        _TurnedOffMarker = lMarker.gameObject;
                        _TurnedOffMarker.GetComponent<MeshRenderer>().enabled = false;
                        break;
                    }
                }
            }
            else
            {
                _TurnedOffMarker.GetComponent<MeshRenderer>().enabled = true;
                _TurnedOffMarker = null;
            }

        }
        /// <summary>
        /// Starts a crash that ends in a delayed explosion instead of waiting for impact; Update
        /// then calls CrashRocket each frame once the orbit display has expanded.
        /// </summary>
        public void SetImmediateCrashToTrue()
        {
            Crashing = true;
            ImmediateCrash = true;
        }

        /// <summary>
        /// Waits delayTime seconds, hides the launch controls and runs the collision handler, whose
        /// ImmediateCrash path produces the explosion.
        /// </summary>
        private IEnumerator DelayExplosion(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            MenuController.LaunchMenuController.SetLaunchControlsVisability(false);
            OnCollisionEnter(new Collision());
        }

        /// <summary>
        /// Started on orbit entry. After 0.2 seconds, and only if the camera is still on the
        /// rocket, it retargets: a product or robot's planet, another assignee's own object, or the
        /// Sun when nothing was delivered.
        /// </summary>
        private IEnumerator SetCameraTarget()
        {
            yield return new WaitForSeconds(0.2f);

            CameraController lCamera = Camera.main.GetComponent<CameraController>();
            if (lCamera.Target == transform)
            {
                if (_Assignee != null)
                {
                    Transform lAssigneeTransform;
                    // delivery Products and Robots to the planet the rocket launched
                    switch (_Assignee.InventoryType)
                    {
                        case Enumerations.InventoryType.Product:
                        case Enumerations.InventoryType.Robot:
                            lAssigneeTransform = SolarSystemController.GetPlanet(_Assignee.CenterOfGravity);
                            break;
                        default:
                            string lAssigneeName = _Assignee.SpaceObjectType + " " + _Assignee.ObjectId;
                            lAssigneeTransform = MenuController.Instance.Inventory.Find(lAssigneeName);
                            break;
                    }
                    lCamera.SetTarget(lAssigneeTransform, false);
                }
                else
                {
                    lCamera.SetTarget(MenuController.Instance.SolarSystem.Find("Sun"), false);
                }
            }

            // set travel mode
            if (_RocketSpaceObject.SpaceObjectType.Equals(Enumerations.SpaceObjectType.Falcon9))
            {
                _RocketSpaceObject.InOrbit = false;

                _RocketSpaceObject.LastAction = Enumerations.Action.Landing;
                _RocketSpaceObject.LastActionTime = DateTime.Now;

                IOController.SaveSpaceObject(_RocketSpaceObject);
                IOController.Player.IsLaunching = false;
                IOController.SavePlayer();
            }
            else
            {
                _RocketSpaceObject.InOrbit = true;
                MenuController.InventoryMenu.GetComponent<InventoryMenuController>().DestroySpaceObject(_RocketSpaceObject);
            }

            // waits for the camera to finish traveling
            while (!Camera.main.GetComponent<CameraController>().CompletedTravel)
            {
                yield return null;
            }

            // load landing scene
            if (_RocketSpaceObject.SpaceObjectType.Equals(Enumerations.SpaceObjectType.Falcon9))
            {
                // Loads only after the camera reports CompletedTravel; other rocket types stay in
                // the solar system here.
                Camera.main.GetComponent<SceneController>().SwitchSceneName("FalconLanding");
            }
        }

    }

}
