/*
 * Runs a rocket-landing minigame on a Unity rigidbody. OnEnable sets the rocket's mass, fuel bar
 * and starting velocity, and places it above the landing target using values from a difficulty
 * table. Each Update frame turns the nine-slot InputsBoolArray into signed per-axis values in
 * _ConvertedInputs, drains the fuel bar and tracks touchdown. FixedUpdate turns those same values
 * into torque and ConstantForce thrust. The fuel sprite's fillAmount holds the remaining fuel, and
 * the thrust ratio, burn rates and rigidbody mass are recomputed from it. Collision callbacks
 * count landing legs resting on the target, call CrashLanding on a bad contact, and a two-second
 * calm touchdown sets _Succeeded; coroutines then run the fins, navigation arrow, low-fuel blink
 * and EndGame, which saves the outcome and loads the solar system scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BrilaRia
{
    /// <summary>
    /// A class to represent a LandingController. 
    /// </summary>

    public class LandingController : MonoBehaviour
    {
        [HeaderAttribute("Debug Options")]
        [TooltipAttribute("Set to true for easy landing of rocket")]
        public bool TestMode;
        [TooltipAttribute("Set difficulty for testing purposes")]
        [RangeAttribute(1, 25)]
        public int TestDifficulty = 1;
        [TooltipAttribute("Turn on to see landing information")]
        public bool DebugLanding;
        /// <summary>
        /// One label per landing leg, matched by index to LandingLegs, so this needs at least
        /// LandingLegs.Count entries whenever DebugLanding is on.
        /// </summary>
        public Transform[] DebugDisplays;
        [TooltipAttribute("Starting Reentry velocity (in m/s)")]
        public float ReentryVelocity = 400f;
        [HeaderAttribute("Physical Rocket Properties")]
        [TooltipAttribute("Mass of the empty rocket (in MegaGreams)")]
        public float RocketMass = 22.2f;
        [TooltipAttribute("Mass of full complement of fuel for the rocket (in MegaGrams)")]
        public float PropellentMass = 409.5f;
        [TooltipAttribute("Check to set a consistent mass of rocket mass + percentage of Static Propellent (set below) of fuel mass during flight")]
        public bool UseStaticMass;
        [TooltipAttribute("Percentage of propellent mass used for static mass")]
        [RangeAttribute(0f, 1f)]
        public float StaticPropellentPercentage;
        [TooltipAttribute("Starting percentage of fuel left upon rentry (in decimal form, e.g. .29 instead of 29%")]
        [RangeAttribute(0f, 1f)]
        public float FuelPercentOnReentry;
        [TooltipAttribute("Percent value where fuel meter appears to be empty")]
        [RangeAttribute(0f, 1f)]
        public float FuelCutoff;
        [TooltipAttribute("Fuel Burn rate at max throttle for main engine (Megagrams per second)")]
        public float BurnRate = 2.527f; //Megagrams per second, get from mass flow rate of cryogenic engine
        [TooltipAttribute("Main Engine Thrust in kiloNewtons")]
        public float VerticalEngineThrust = 7607f;
        [TooltipAttribute("Small Thrusters Thrust in kiloNewtons")]
        public float ManeuverThrust = 1200f;
        [TooltipAttribute("Value of force supplied by fins (in kiloNewtons)")]
        public float AeroDynamicManeuverForce = 0.15f;
        [TooltipAttribute("Check if Top Thrusters are present in addition to bottom thrusters")]
        public bool TopThrustersPresent = true;
        [TooltipAttribute("All GameObjects of thrusters being used (including Main Thruster), max of 5 if no top thrusters, 9 if top are present")]
        public GameObject[] Thrusters = new GameObject[9];
        [TooltipAttribute("All GameObjects for the control fins (must be 4 objects)")]
        public Transform[] Fins = new Transform[4];
        [TooltipAttribute("Max angle that the aerodynamic fins can rotate")]
        public float MaxFinAngle = 45f;
        [TooltipAttribute("List of GameObjects that act as the rocket's landing legs")]
        public List<Transform> LandingLegs = new List<Transform>();
        [HeaderAttribute("Game Properties")]
        [TooltipAttribute("Maximum safe landing speed of the rocket, Rocket explodes if exceeded when landing  (in m/s)")]
        public float MaxSafeLandingSpeed = 100f;  //m/s
        [TooltipAttribute("Altitude above Landing target at which the rocket is unrecoverable, causing a failure")]
        public float MaxAltitude = 22000f;
        [HeaderAttribute("Landing Gear Warning")]
        [TooltipAttribute("Height to activate the warning UI")]
        public float WarningHeight;
        [TooltipAttribute("Maximum reputation to enable the warning")]
        public int WarningReputationMaximum;
        [TooltipAttribute("Camera that is used for Secondary display of rocket")]
        public Transform SecondaryCamera;
        [TooltipAttribute("Label that displays Messages regarding player's success or failure")]
        public UILabel FalconGameLabel;
        [HeaderAttribute("Explosion Objects")]
        [TooltipAttribute("Reference to Explosion object")]
        public GameObject Explosion;
        public GameObject Crater;
        public GameObject ExplosionLocation;
        public GameObject WaterSplash;
        public GameObject NewGlennDust;
        /// <summary>
        /// Its fillAmount is the only record of remaining fuel; mass, thrust ratio and the
        /// out-of-fuel state are all derived from it.
        /// </summary>
        private UISprite _FuelTank;
        /// <summary>
        /// Recomputed on each fueled Update frame as BurnRate * _ThrustRatio / PropellentMass.
        /// </summary>
        private float _BurnRatePercent;                               //Amount of BurnRate as a percentage of total mass
        private ConstantForce _Engine;
        /// <summary>
        /// 0 when top thrusters are present and -4 otherwise; it is added to Thrusters.Length to
        /// form the thruster loop bound.
        /// </summary>
        private int _TopThrustersInUse;
        [HideInInspector]
        public bool IsExploding { get; private set; }
        [HideInInspector]
        public bool StrafeThrustersOn;
        /// <summary>
        /// This order gives each input slot its index: 0-3 top, 4 main engine, 5-8 bottom. Update
        /// negates the odd slots other than 4, so each pair (0,1), (2,3), (5,6) and (7,8) sums to
        /// +1, -1 or 0 on one axis.
        /// </summary>
        public enum AxesEnum { TopRight, TopLeft, TopReverse, TopForward, Thrust, BottomRight, BottomLeft, BottomForward, BottomReverse };

        //Sensor Information
        private Transform _Ground;
        /// <summary>
        /// Also serves as the viewport margin for showing the pad distance in DisplayNavArrow and
        /// as the divisor for TerminalVelocity: 9.81 / 0.01 gives 981 under default gravity.
        /// </summary>
        public const float AltScaleBottomOffset = 0.01f;
        public const float AltScaleTopOffset = .98f;
        /// <summary>
        /// Rounded height above the object tagged "Terrain"; refreshed each Update while not
        /// exploding, and set to 0 when the rocket is destroyed.
        /// </summary>
        public int Altitude { get; private set; }
        //Unity variables
        private Transform _MainCamera;
        /// <summary>
        /// Index 0 holds the secondary camera's starting offset and rotation, and index 1 holds the
        /// main camera's; _CamPosition picks which one the main camera uses.
        /// </summary>
        private List<Vector3> _OrigCameraPosOffset = new List<Vector3>();
        private List<Quaternion> _OrigCameraRotation = new List<Quaternion>();
        /// <summary>
        /// Starts at 1 to match _InOrigPosition being true; ToggleCamera keeps 1 paired with true
        /// and 0 paired with false.
        /// </summary>
        private int _CamPosition = 1;
        private Vector3 _SecCamPositionOffset;
        /// <summary>
        /// FinControl runs while the rocket is higher than this above the ground, and fin torque
        /// replaces the top thrusters' torque while _MovingFins is true.
        /// </summary>
        private float _FinTransition = 50f;
        public Rigidbody RB { get; private set; }
        private Animator _FalconAnimator;
        /// <summary>
        /// Vertical velocity after FixedUpdate's speed clamp; feeds the sideways drift force and
        /// the landing-speed checks in OnCollisionEnter.
        /// </summary>
        private float _LastVelocity;
        public float TerminalVelocity { get; private set; }
        private Vector3 _CameraRelativeControl = Vector3.zero;
        private bool _MovingFins;
        private float _SmallThrustBurnPercent;
        private int _SmallThrustersFiring;
        [HideInInspector]
        public bool[] InputsBoolArray = new bool[9];
        /// <summary>
        /// Each slot is 1, -1 or 0. Update builds them, and FixedUpdate and FinControl read them.
        /// </summary>
        private int[] _ConvertedInputs = new int[9];
        private bool _OutOfFuel;
        private bool _FuelWarning;
        /// <summary>
        /// Scales thrust and burn with the remaining fuel: in Update it runs linearly from 0.16 at
        /// an empty bar to 1 at a full one.
        /// </summary>
        private float _ThrustRatio;
        //Landing Variables
        private float _StrafeCutoffDistance;
        /// <summary>
        /// The target collider's half height added to the target's position height;
        /// StrafeThrustersOn measures height from this value.
        /// </summary>
        private float _LandingPadTop;
        /// <summary>
        /// Grows only while _Touchdown holds and the summed absolute velocity is under 1; any
        /// thruster firing or motion resets it to 0.
        /// </summary>
        private float _SettleElapsedTime;   //Used to track stability necessary for landing
        private float _SettleTime = 2f;
        /// <summary>
        /// Landing-leg transforms currently resting on the landing target, with no duplicates;
        /// three or more means touchdown.
        /// </summary>
        private List<Transform> _ColliderList = new List<Transform>();
        public LandingMenuController LandingMenuController { get; set; }
        [HideInInspector]
        public bool Succeeded { get { return _Succeeded; } }
        private bool _Succeeded;
        private bool _Touchdown;
        private bool _HasLeftAtmosphere;
        private bool _InOrigPosition = true;
        private bool _GameEnding;
        public bool ThrusterPressed;
        //Landing Gear Variables
        private bool _AnimationPlay;
        /// <summary>
        /// Normalized time of the "OpenLandingLegs" clip, stepped by 0.3 per second toward 1 or 0,
        /// so a full open takes about 3.3 seconds.
        /// </summary>
        private float _AnimationTime;
        private bool _UsingFourArrows;
        /// <summary>
        /// Makes the first contact with the landing target switch the camera only once.
        /// </summary>
        private bool _AutoToggleOnce;
        private float _StaticMass;
        private float _StaticFuelAmount;
        private RocketLandingDifficulty _DiffValues;
        private SpaceObject _FalconSpaceObject;

        /**
         * Call this function when the script is initialized or 'woken' by Unity.
         */
        void OnEnable()
        {
            //Disable all Rocket Spacechips in the Player's inventory
            IOController.SpaceObjectList.FindAll(so => so is RocketShip && so.ObjectId == IOController.Player.RocketId).ForEach(so =>
            {
                (so as RocketShip).InOrbit = false;
                // Each rocket entry matching the player's RocketId is marked as out of orbit and
                // saved before the minigame begins.
                IOController.SaveSpaceObject(so, false);
                return;
            });

            // With debugging on, each leg gets a label that starts reading False; otherwise
            // DebugLanding is forced off, so the collision code skips label updates.
            if (DebugLanding && DebugDisplays != null)
            {
                for (int i = 0; i < LandingLegs.Count; i++)
                {
                    DebugDisplays[i].gameObject.SetActive(true);
                    DebugLandingDisplay(DebugDisplays[i].GetComponent<UILabel>(), "Leg " + LandingLegs[i].name + ": False");
                }
            }
            else
            {
                DebugLanding = false;
                foreach (Transform t in DebugDisplays)
                {
                    t.gameObject.SetActive(false);
                }
            }
            if (FalconGameLabel == null)
            {
                // Falls back to a scene lookup by name when the inspector field is empty.
                FalconGameLabel = GameObject.Find("FalconGameLabel").GetComponent<UILabel>();
            }
            FalconGameLabel.transform.SetParent(MenuController.Instance.transform);

            _FalconAnimator = transform.GetComponent<Animator>();

            FixResolution.SetCamera(SecondaryCamera.GetComponent<Camera>());
            _MainCamera = Camera.main.transform;
            // The offset is captured while the camera is still parented, then the camera is
            // detached; Update reapplies the offset each frame, so the camera follows position
            // without taking on the rocket's rotation.
            _SecCamPositionOffset = SecondaryCamera.position - transform.position;
            SecondaryCamera.SetParent(null);
            _FuelTank = MenuController.LandingMenu.transform.Find("FuelTankStage1/FuelStage1").GetComponent<UISprite>();
            RB = GetComponent<Rigidbody>();
            // With StaticPropellentPercentage 0.5: 22.2 + 409.5 * 0.5 = 226.95.
            _StaticMass = RocketMass + (PropellentMass * StaticPropellentPercentage);
            // The same static share expressed in fuel-bar space: with cutoff 0.1 and percentage
            // 0.5, 0.9 * 0.5 + 0.1 = 0.55.
            _StaticFuelAmount = (1f - FuelCutoff) * StaticPropellentPercentage + FuelCutoff;
            // Without static mass this is the full tank until the first fueled Update recomputes
            // it from the fuel bar.
            RB.mass = UseStaticMass ? _StaticMass : PropellentMass + RocketMass;
            // Needs RB, _MainCamera and _SecCamPositionOffset already set above. It must run
            // before the next line because it sets ReentryVelocity, which is 0 when a storyline
            // dialog holds the rocket kinematic.
            SetStartingPosition();
            RB.velocity = -Vector3.up * ReentryVelocity;
            _Engine = GetComponent<ConstantForce>();
            _TopThrustersInUse = TopThrustersPresent ? 0 : -4; //For reading InputsBoolArray in the engine-script
            _FuelTank.fillAmount = FuelPercentOnReentry * (1f - FuelCutoff) + FuelCutoff;
            // A reentry fuel percentage of 0 gives a fill equal to the cutoff, so the rocket
            // starts out of fuel.
            _OutOfFuel = _FuelTank.fillAmount <= FuelCutoff ? true : false;
            // Starting ratio is 1 while vertical velocity is below 4 * MaxSafeLandingSpeed, which
            // any downward velocity satisfies with a positive limit; otherwise it runs from 0.25
            // to 1 by fuel fraction. Update later replaces it with the 0.16-based curve.
            _ThrustRatio = (RB.velocity.y < 4 * MaxSafeLandingSpeed ? 1f : Mathf.Lerp(.25f, 1f, UseStaticMass ? (_StaticFuelAmount - FuelCutoff) / (1f - FuelCutoff) : (_FuelTank.fillAmount - FuelCutoff) / (1f - FuelCutoff)));
            _BurnRatePercent = BurnRate * _ThrustRatio / PropellentMass;
            // Small thrusters burn in proportion to their force over the main engine's: with the
            // defaults, 2.527 * (0.15 / 7607) / 409.5 is about 1.2e-7 of a tank per second each.
            _SmallThrustBurnPercent = BurnRate * (AeroDynamicManeuverForce / VerticalEngineThrust) * _ThrustRatio / PropellentMass;
            _Ground = GameObject.FindGameObjectWithTag("Terrain").transform;
            IsExploding = false;
            // FixedUpdate caps the rocket's total speed at this value.
            TerminalVelocity = Mathf.Abs(Physics.gravity.y) / AltScaleBottomOffset;   //To make sure it hits before the alt scale reaches its maximum
            //Setting up the Camera's positions
            _OrigCameraPosOffset.Add(SecondaryCamera.position - transform.position);
            _OrigCameraRotation.Add(SecondaryCamera.rotation);
            _OrigCameraPosOffset.Add(_MainCamera.position - transform.position);
            _OrigCameraRotation.Add(_MainCamera.rotation);
            _LandingPadTop = LandingMenuController.LandingTarget.GetComponent<Collider>().bounds.extents.y + LandingMenuController.LandingTarget.position.y;
            MenuController.Instance.DisableColliders(MenuController.MainMenu);
            //Reset the Difficulty labels.
            UILabel DifficultyLabel = MenuController.LandingMenu.transform.Find("DifficultyLabel").GetComponent<UILabel>();
            DifficultyLabel.text = "Difficulty: " + IOController.Player.LandingDifficulty;
            // When a nav arrow exists, it starts in single-arrow mode and a coroutine tracks the
            // target with it every frame.
            if (LandingMenuController.NavArrow)
            {
                SwitchFourArrows(false);
                LandingMenuController.NavArrow.SetActive(true);
                StartCoroutine(DisplayNavArrow());
            }

            // Waits for saved space objects to load, then picks the rocket record that EndGame
            // will save or remove.
            StartCoroutine(StartRocketFall());
        }

        //Use this function to see if the player has switched modes betewen staying a kinematic rigidbody or being affected by physics (such as an explosion)
        void Update()
        {
            // The rocket stays kinematic while either explanation dialog is open; on the first
            // frame after, physics resumes at the difficulty's reentry speed. The IsExploding
            // check stops a destroyed rocket, which DestroyRocket makes kinematic, from being
            // released again.
            if (IOController.Player.CurrentDialog != Enumerations.EventType.Falcon9MiniGameExplanation
                && IOController.Player.CurrentDialog != Enumerations.EventType.Falcon9TiltExplanation
                && RB.isKinematic && !IsExploding)
            {

                RB.isKinematic = false;
                RB.velocity = -Vector3.up * _DiffValues.ReentrySpeed;
                LandingMenuController.Invoke("MoveLandingInstructions", 15f);
            }


            if (!IsExploding && IOController.Player.Reputation < WarningReputationMaximum)
            {
                // A speedMulti above 0 means ToggleLandingGear last commanded the legs open, so
                // the warning clears.
                if (transform.position.y < WarningHeight && _FalconAnimator.GetFloat("speedMulti") <= 0)
                {
                    LandingMenuController.Warning.SetActive(true);
                }
                else
                {
                    LandingMenuController.Warning.SetActive(false);
                }
            }
            else
            {
                LandingMenuController.Warning.SetActive(false);
            }

            // if not crashed, successed, or floating in space, update status
            if (!_Succeeded && !_HasLeftAtmosphere)
            {
                // Success is read at the start of the frame after the settle timer reaches two
                // seconds. It clears every input and closes an open yes/no popup.
                _Succeeded = _SettleElapsedTime >= _SettleTime;
                if (_Succeeded)
                {
                    for (int i = 0; i < InputsBoolArray.Length; i++)
                    {
                        InputsBoolArray[i] = false;
                    }

                    if (MenuController.CurrentPopUpMenu && MenuController.CurrentPopUpMenu.Equals(MenuController.YesNoMenu))
                    {
                        MenuController.Instance.CloseCurrentPopUpMenu();
                    }

                }
                bool NotIdle = false;
                StrafeThrustersOn = (transform.position.y - _LandingPadTop) > _StrafeCutoffDistance;

                if (!IsExploding)
                {
                    Altitude = Mathf.RoundToInt(transform.position.y - _Ground.position.y);

                    _SmallThrustersFiring = 0;
                    if (!_OutOfFuel)
                    {
                        // With nine thrusters and top thrusters present, this covers slots 0-8.
                        for (int i = 0; i < Thrusters.Length + _TopThrustersInUse; i++)
                        {
                            // Slots 0-4 always pass; slots 5-8 are cleared in the array itself
                            // unless strafing is allowed, so a blocked strafe input does not
                            // linger.
                            InputsBoolArray[i] = InputsBoolArray[i] && (i <= 4 || StrafeThrustersOn);
                            _ConvertedInputs[i] = (InputsBoolArray[i] ? 1 : 0);
                            // For example, TopRight (0) pressed alone gives +1 and TopLeft (1)
                            // alone gives -1, and pressing both sums to 0 in FixedUpdate.
                            if (i % 2 != 0 && i != 4)
                                _ConvertedInputs[i] *= -1;
                            // While the fins steer, slots 0-3 still update _ConvertedInputs for
                            // fin control, but they neither fire thruster effects nor count toward
                            // small-thruster fuel use.
                            if (_MovingFins && i < 4)
                                continue;

                            if (i != 4)
                                _SmallThrustersFiring += Mathf.Abs(_ConvertedInputs[i]);
                            ThrusterFireControl(InputsBoolArray[i], i);
                        }
                        // The main engine or any counted small thruster makes the rocket active
                        // this frame.
                        NotIdle = InputsBoolArray[4] || _SmallThrustersFiring != 0;
                        // Example: a fill of 0.55 with cutoff 0.1 is a fraction of 0.5, giving
                        // 0.16 + 0.84 * 0.5 = 0.58. Static mass uses StaticPropellentPercentage as
                        // the fraction instead.
                        _ThrustRatio = Mathf.Lerp(.16f, 1f, UseStaticMass ? StaticPropellentPercentage : (_FuelTank.fillAmount - FuelCutoff) / (1f - FuelCutoff));
                        _BurnRatePercent = BurnRate * _ThrustRatio / PropellentMass;
                        _SmallThrustBurnPercent = BurnRate * (AeroDynamicManeuverForce / VerticalEngineThrust) * _ThrustRatio / PropellentMass; //Per second
                        if (NotIdle)
                        {
                            // Burn is a fraction of a full tank, multiplied by (1 - FuelCutoff) to
                            // fit bar space. Example: the main engine alone at ratio 1, with dt
                            // 0.02 and cutoff 0.1, removes 0.00617 * 0.02 * 0.9, about 0.000111,
                            // per frame.
                            _FuelTank.fillAmount -= ((_BurnRatePercent * _ConvertedInputs[4] + _SmallThrustBurnPercent * _SmallThrustersFiring) * Time.deltaTime
                                * (1f - FuelCutoff));
                            // Any firing cancels a pending landing, so the rocket must sit still
                            // with no thruster on for the whole settle time.
                            _SettleElapsedTime = 0f;
                            _Succeeded = false;
                            _Touchdown = false;
                        }

                        // For example, a fuel fraction of 0.29 gives 409.5 * 0.29 + 22.2 =
                        // 140.955.
                        RB.mass = UseStaticMass ? _StaticMass : PropellentMass * ((_FuelTank.fillAmount - FuelCutoff) / (1f - FuelCutoff)) + RocketMass;
                    }
                    else
                    {
                        // Out of fuel, only slots 0-3 are read, so their values still reach the
                        // fin torque in FixedUpdate; slot 4 and the strafe slots are ignored.
                        for (int i = 0; i < 4; i++)
                        {
                            _ConvertedInputs[i] = (InputsBoolArray[i] ? 1 : 0);
                            if (i % 2 != 0 && i != 4)
                                _ConvertedInputs[i] *= -1;
                            if (_MovingFins && i < 4)
                                continue;

                            if (i != 4)
                                _SmallThrustersFiring += Mathf.Abs(_ConvertedInputs[i]);
                            ThrusterFireControl(InputsBoolArray[i], i);
                        }
                    }
                    if (!_MovingFins)
                    {
                        // FinControl sets _MovingFins before its first yield, so a running copy
                        // keeps this check from starting another.
                        if (transform.position.y - _Ground.position.y > _FinTransition)
                        {
                            StartCoroutine(FinControl());
                        }
                    }

                    // Both cameras follow by position only; the main camera uses the offset that
                    // _CamPosition selects.
                    _MainCamera.position = _OrigCameraPosOffset[_CamPosition] + transform.position;
                    SecondaryCamera.position = transform.position + _SecCamPositionOffset;
                    // The warning starts once usable fuel drops under 10% of its range; with
                    // cutoff 0.1 that is below a fill of 0.19.
                    if (!_FuelWarning && _FuelTank.fillAmount - FuelCutoff < .1f * (1f - FuelCutoff))
                    {
                        _FuelWarning = true;
                        StartCoroutine(FuelWarning());
                    }
                }
                // On reaching the cutoff, every thruster effect stops and the engine force is
                // zeroed once; later frames take the out-of-fuel branch.
                if (!_OutOfFuel && _FuelTank.fillAmount <= FuelCutoff)
                {
                    _OutOfFuel = true;
                    for (int i = 0; i < Thrusters.Length; i++)
                    {
                        _ConvertedInputs[i] = 0;
                        ThrusterFireControl(false, i);
                    }

                    _Engine.relativeForce = Vector3.zero;
                }
                // The timer advances only while three legs are down and |vx| + |vy| + |vz| is
                // under 1; any other frame resets it to 0.
                _SettleElapsedTime = _Touchdown && Mathf.Abs(RB.velocity.x) + Mathf.Abs(RB.velocity.y) + Mathf.Abs(RB.velocity.z) < 1f ? _SettleElapsedTime + Time.deltaTime : 0f;
                // Uses the Altitude from this frame; once set, this flag with _Succeeded routes
                // later frames to EndGame.
                _HasLeftAtmosphere = Altitude > MaxAltitude || Vector3.Distance(LandingMenuController.LandingTarget.position, transform.position) > 4 * MaxAltitude;

                if (_AnimationPlay && _AnimationTime < 1)
                {
                    _AnimationTime += .3f * Time.deltaTime;
                }
                else if (!_AnimationPlay && _AnimationTime > 0)
                {
                    _AnimationTime -= .3f * Time.deltaTime;
                }
                // Playing the clip at an explicit normalized time each frame scrubs the legs to
                // _AnimationTime rather than letting the clip run on its own.
                _FalconAnimator.Play("OpenLandingLegs", 0, _AnimationTime);
            }
            else if (!_GameEnding)
            {
                // Reached after success or after leaving bounds; _GameEnding, set inside EndGame,
                // keeps this to a single run.
                StartCoroutine(EndGame(_Succeeded));
            }

            HoverOnDust();
        }

        //Method to create a dust effect where the downward raycast from the explosion location hits the landing objects
        private void HoverOnDust()
        {
            RaycastHit hit;
            // Needs the dust prefab and a Space press this frame. The ray reaches 120 units below
            // ExplosionLocation, and only objects tagged "LandingObjects" get dust, oriented to
            // the surface normal.
            if (NewGlennDust && Input.GetKeyDown(KeyCode.Space))
            {
                if (Physics.Raycast(ExplosionLocation.transform.position, -ExplosionLocation.transform.up, out hit, 120) && hit.collider.gameObject.tag == "LandingObjects")
                {
                    Instantiate(NewGlennDust, hit.point, Quaternion.LookRotation(hit.normal));
                }
            }
        }

        /**
       * Call this function at fixed intervals to update this object's physics.
       */
        void FixedUpdate()
        {

            // Nothing is applied while kinematic, which covers both the dialog hold and the state
            // after DestroyRocket.
            if (!RB.isKinematic)
            {

                int negator = 1;
                if (!IsExploding)
                {
                    if (_MovingFins)
                    {
                        // Fin torque takes x from slots 3+2 and z from slots 1+0, scaled by
                        // AeroDynamicManeuverForce; it runs even without fuel.
                        _CameraRelativeControl = new Vector3(_ConvertedInputs[3] + _ConvertedInputs[2], 0, _ConvertedInputs[1] + _ConvertedInputs[0]) * AeroDynamicManeuverForce * negator;
                        RB.AddRelativeTorque(_CameraRelativeControl);
                    }
                    if (!_OutOfFuel)
                    {
                        if (!_MovingFins)
                        {
                            // Without fins, the top thrusters supply the same torque pattern,
                            // scaled by ManeuverThrust and _ThrustRatio.
                            _CameraRelativeControl = new Vector3(_ConvertedInputs[3] + _ConvertedInputs[2], 0, _ConvertedInputs[1] + _ConvertedInputs[0]) * ManeuverThrust * _ThrustRatio * negator;
                            RB.AddRelativeTorque(_CameraRelativeControl);
                        }
                        // Bottom slots push sideways in local space, x from 6+5 and z from 7+8,
                        // and give zero while strafing is not allowed.
                        _CameraRelativeControl = (StrafeThrustersOn ? new Vector3(_ConvertedInputs[6] + _ConvertedInputs[5], 0, _ConvertedInputs[7] + _ConvertedInputs[8]) * ManeuverThrust : Vector3.zero);
                        // Example: a fuel fraction of 0.29 gives a ratio of 0.4036 and a thrust of
                        // about 3070 on a mass of 140.955, roughly 21.8 of upward acceleration
                        // against gravity's 9.81.
                        _Engine.relativeForce = (_ThrustRatio * VerticalEngineThrust * Vector3.up * negator * _ConvertedInputs[4]) + _CameraRelativeControl;
                    }



                }

                // World-space sideways force from the sines of the tilt about z and x, times mass,
                // times the change in vertical velocity since the last step and fixedDeltaTime. It
                // is reassigned every step, not accumulated.
                _Engine.force = new Vector3(-Mathf.Sin(transform.rotation.eulerAngles.z * Mathf.Deg2Rad) * RB.mass, 0, Mathf.Sin(transform.rotation.eulerAngles.x * Mathf.Deg2Rad)
                * RB.mass) * ((RB.velocity.y - _LastVelocity) * Time.fixedDeltaTime);


                // Capped before _LastVelocity is stored, so the collision checks see the capped
                // speed.
                RB.velocity = Vector3.ClampMagnitude(RB.velocity, TerminalVelocity);
                _LastVelocity = RB.velocity.y;
            }

        }

        /// <summary>
        /// OnCollisionStay also calls this on every physics step of contact, so the crash rules
        /// apply for as long as the rocket touches something, not only at first contact.
        /// </summary>
        void OnCollisionEnter(Collision other)
        {
            //If not crashed, check for touchdown
            if (!_AutoToggleOnce && other.transform.Equals(LandingMenuController.LandingTarget))
            {
                // The first touch of the target switches to the secondary view unless the player
                // has already switched.
                if (_InOrigPosition)
                {
                    ToggleCamera();
                }
                _AutoToggleOnce = true;
            }
            // Only contacts[0] is examined. A leg is added when that collider's name matches a
            // LandingLegs entry, the other body is the target, and the leg is not already listed.
            if (LandingLegs.Find(x => x.name.Equals(other.contacts[0].thisCollider.transform.name)) != null && other.transform.Equals(LandingMenuController.LandingTarget) && _ColliderList.Find(x => x.Equals(other.contacts[0].thisCollider.transform)) == null)
            {
                _ColliderList.Add(other.contacts[0].thisCollider.transform);
                if (DebugLanding)
                {
                    DebugLandingDisplay(DebugDisplays[LandingLegs.IndexOf(LandingLegs.Find(x => x.name.Equals(other.contacts[0].thisCollider.transform.name)))].GetComponent<UILabel>(), LandingLegs.Find(x => x.name.Equals(other.contacts[0].thisCollider.transform.name)).name + ": " + (_ColliderList.Find(x => x.Equals(other.contacts[0].thisCollider.transform)) != null));

                }
            }
            if (!IsExploding)
            {
                // It crashes on any of these: speed over the limit, a tag containing "Terrain", a
                // lean over 60 degrees above 30% of the limit, a lean over 30 degrees at or below
                // the limit, or _AnimationTime not past 1. Example: speed 40 with limit 100 and a
                // 35-degree lean crashes by the 30-degree rule.
                if (Mathf.Abs(_LastVelocity) > MaxSafeLandingSpeed || other.collider.gameObject.tag.Contains("Terrain") || (Vector3.Angle(transform.up, LandingMenuController.LandingTarget.transform.up) > 60 && Mathf.Abs(_LastVelocity) > MaxSafeLandingSpeed * .3f
                    || (Mathf.Abs(_LastVelocity) <= MaxSafeLandingSpeed && Vector3.Angle(transform.up, LandingMenuController.LandingTarget.transform.up) > 30) || _AnimationTime <= 1))
                {

                    CrashLanding(transform.position);
                }
                else
                {
                    // A safe contact counts as touchdown once three listed legs rest on the
                    // target.
                    _Touchdown = _ColliderList.Count >= 3;
                }
            }
        }

        void OnCollisionStay(Collision other)
        {
            OnCollisionEnter(other);
        }

        /// <summary>
        /// Removes at most one leg per call: the first listed leg that is missing from the exit
        /// contacts.
        /// </summary>
        void OnCollisionExit(Collision other)
        {
            if ((other.transform) == (LandingMenuController.LandingTarget))
            {
                foreach (Transform lColliderObjects in _ColliderList)
                {
                    bool foundContact = false;
                    for (int i = 0; i < other.contacts.Length; i++)
                    {

                        if (other.contacts[i].thisCollider.transform == lColliderObjects)
                        {
                            foundContact = true;
                            break;
                        }
                    }
                    _Touchdown = _ColliderList.Count >= 3;

                    if (!foundContact)
                    {
                        if (DebugLanding)
                        {
                            DebugLandingDisplay(DebugDisplays[LandingLegs.IndexOf(LandingLegs.Find(x => x.name.Equals(lColliderObjects.name)))].GetComponent<UILabel>(), LandingLegs.Find(x => x.name.Equals(lColliderObjects.name)).name + ": " + (_ColliderList.Find(x => x.Equals(lColliderObjects)) == null));

                        }
                        _ColliderList.Remove(lColliderObjects);
                        // Leaving the loop right after Remove stops the foreach from continuing
                        // over a list that has just changed, which would throw.
                        break;
                    }
                }
            }
        }

        private void DebugLandingDisplay(UILabel displayObject, string message)
        {
            displayObject.text = message;
            Debug.Log(message);
        }

        void SetStartingPosition()
        {
            // The difficulty table is built from the saved difficulty plus one.
            int lDifficulty = IOController.Player.LandingDifficulty + 1;
            //Handle Player's difficulty
            _DiffValues = new RocketLandingDifficulty(lDifficulty);

            Vector3 lOrigCamPosOffset = _MainCamera.position - transform.position;
            // Starts over the target's x and z at a height of StartingAltitude minus the target's
            // height; the horizontal offset is added below.
            transform.position = new Vector3(LandingMenuController.LandingTarget.position.x, _DiffValues.StartingAltitude - LandingMenuController.LandingTarget.position.y, LandingMenuController.LandingTarget.position.z);

            //See if there is a relevant Storyline event
            if (!_DiffValues.StorylineEvent.Equals(Enumerations.EventType.None) && !IOController.Player.PreviousEvents.Contains(_DiffValues.StorylineEvent))
            {
                // For a storyline event the player has not yet seen, the dialog is recorded and
                // saved, and the rocket is held kinematic with no reentry speed until Update sees
                // the dialog close.
                IOController.Player.CurrentDialog = _DiffValues.StorylineEvent;
                IOController.Player.DialogLocation = 0;
                IOController.SavePlayer();
                RB.isKinematic = true;
                ReentryVelocity = 0f;
            }
            else
            {
                ReentryVelocity = _DiffValues.ReentrySpeed;
                // Without a dialog the instructions move after 6 seconds; the dialog path in
                // Update uses 15.
                LandingMenuController.Invoke("MoveLandingInstructions", 6f);
            }
            FuelPercentOnReentry = _DiffValues.FuelPercent;
            float lHorizontalOffset = 1;
            float lLeanAngle = 0;

            // lCamHeight is the world distance from screen center to bottom middle at the far clip
            // plane, so starting offsets scale with the visible area.
            Vector3 lLowerMiddle = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 0, Camera.main.farClipPlane));
            Vector3 lCenter = Camera.main.ViewportToWorldPoint(new Vector3(.5f, .5f, Camera.main.farClipPlane));
            float lCamHeight = Vector3.Distance(lCenter, lLowerMiddle);

            lHorizontalOffset = UnityEngine.Random.Range(_DiffValues.MinRadPos * lCamHeight, _DiffValues.MaxRadPos * lCamHeight);
            // x and z come from two separate unit-circle samples, so each axis lands within plus
            // or minus lHorizontalOffset of the target.
            transform.position = new Vector3(UnityEngine.Random.insideUnitCircle.x * lHorizontalOffset, transform.position.y, UnityEngine.Random.insideUnitCircle.y * lHorizontalOffset) + LandingMenuController.LandingTarget.position;
            // Each bound gets its own random sign; for example, min 5 and max 15 with signs - and
            // + give a range of -5 to 15.
            lLeanAngle = UnityEngine.Random.Range(_DiffValues.MinLeanAngle * Mathf.Sign(UnityEngine.Random.Range(0f, 1f) - .5f), _DiffValues.MaxLeanAngle * Mathf.Sign(UnityEngine.Random.Range(0f, 1f) - .5f));
            // The same angle is applied about both x and z, on top of the current rotation.
            transform.rotation *= Quaternion.Euler(new Vector3(lLeanAngle, 0, lLeanAngle));
            _MainCamera.position = transform.position + lOrigCamPosOffset;
            SecondaryCamera.position = transform.position + _SecCamPositionOffset;
        }

        void SwitchFourArrows(bool useFourArrows)
        {
            // Shows or hides every child of the nav arrow and records the mode; DisplayNavArrow
            // calls this only when the mode has to change.
            if (useFourArrows)
            {
                for (int i = 0; i < LandingMenuController.NavArrow.transform.childCount; i++)
                {
                    LandingMenuController.NavArrow.transform.GetChild(i).gameObject.SetActive(true);
                }
                _UsingFourArrows = true;
            }
            else
            {
                for (int i = 0; i < LandingMenuController.NavArrow.transform.childCount; i++)
                {
                    LandingMenuController.NavArrow.transform.GetChild(i).gameObject.SetActive(false);
                }
                _UsingFourArrows = false;
            }
        }

        void ThrusterFireControl(bool firing, int thrusterLocation)
        {
            // The AudioSource's playing state works as the on/off flag, so repeated calls with the
            // same value do nothing, and the particles follow the audio.
            if (firing && !Thrusters[thrusterLocation].GetComponent<AudioSource>().isPlaying)
            {
                Thrusters[thrusterLocation].GetComponent<AudioSource>().Play();
                Thrusters[thrusterLocation].GetComponent<ParticleSystem>().Play();
            }
            else if (!firing && Thrusters[thrusterLocation].GetComponent<AudioSource>().isPlaying)
            {
                Thrusters[thrusterLocation].GetComponent<AudioSource>().Stop();
                Thrusters[thrusterLocation].GetComponent<ParticleSystem>().Stop();

            }
        }

        void CrashLanding(Vector3 explosionPoint)
        {
            // Pulls the main camera back 200 units along its forward axis before the rocket is
            // hidden.
            _MainCamera.position = _MainCamera.position + _MainCamera.transform.forward * -200;
            RB.constraints = RigidbodyConstraints.None;

            IsExploding = true;
            // Only the Camera component is destroyed; EndGame later deactivates the GameObject
            // itself.
            Destroy(SecondaryCamera.GetComponent<Camera>());
            if (Explosion)
            {
                Instantiate(Explosion, transform.position, Quaternion.identity);
            }

            DestroyRocket();

            // A crash during an EndGame that is already running, such as after leaving bounds,
            // does not start a second one.
            if (!_GameEnding)
            {
                StartCoroutine(EndGame(false));
            }
        }

        void DestroyRocket()
        {
            // The crater and splash raycasts run before the rocket is moved to (-500, -500, -500)
            // and frozen.
            CreateCrater();
            CreateSplash();
            RB.isKinematic = true;
            RB.useGravity = false;
            _Engine.enabled = false;
            transform.position = new Vector3(-500, -500, -500);
            Altitude = 0;
        }

        //Method to create a Crater on the surface of the terrain to signify explosion
        void CreateCrater()
        {
            Debug.DrawRay(ExplosionLocation.transform.position, ExplosionLocation.transform.forward * 40, Color.blue);
            RaycastHit hit;
            //Shoot a raycast in the direction of the off-wall terrain, if hit the terrain then create a crater that is perpindicular to its surface.
            if (Physics.Raycast(ExplosionLocation.transform.position, -ExplosionLocation.transform.up, out hit, 40) && hit.collider.gameObject.tag == "LandingObjects")
            {
                if (Crater)
                {
                    // Moving ExplosionLocation to the hit point means CreateSplash, called next,
                    // casts from the surface.
                    ExplosionLocation.transform.position = hit.point;
                    Instantiate(Crater, hit.point, Quaternion.LookRotation(hit.normal));
                }
            }
        }

        void CreateSplash()
        {
            RaycastHit hit;
            //Shoot a raycast downward, if it hits the water terrain then create a splash that is perpindicular to its surface.
            if (Physics.Raycast(ExplosionLocation.transform.position, -ExplosionLocation.transform.up, out hit, 40) && hit.collider.gameObject.tag == "Terrain")
            {
                Instantiate(WaterSplash, hit.point, Quaternion.LookRotation(hit.normal));
            }
        }

        /// <summary>
        /// Method to be called by the UI buttons to control the thrusters via the mouse.
        /// </summary>
        public void FireMainThruster()
        {
            // Only sets the main-engine slot; Update acts on it the next frame.
            InputsBoolArray[4] = true;

            ThrusterPressed = true;
        }

        /// <summary>
        /// Method to be called by the UI buttons to control the thrusters via the mouse.
        /// </summary>
        public void MainThursterRelease()
        {
            ThrusterPressed = false;
        }

        /// <summary>
        /// Method to force the Crash landing.
        /// </summary>
        public void SelfDestruct()
        {
            // Hides the button before forcing a crash at the current position.
            LandingMenuController.SelfDestructButton.gameObject.SetActive(false);
            CrashLanding(transform.position);
        }

        /// <summary>
        /// Method to reset the depth of the Nav Arrow in the event it becomes obscured from a transition.
        /// </summary>
        public void ResetArrowDepthOrder()
        {
            SpriteRenderer[] lSpriteList = LandingMenuController.NavArrow.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer item in lSpriteList)
            {
                // Each call raises every sprite's order by one, so repeated calls keep adding.
                item.sortingOrder += 1;
            }
        }

        /// <summary>
        /// Method to toggle between the original Camera view and the secondary viewpoint behind the rocket.
        /// </summary>
        public void ToggleCamera()
        {
            // The target index is the opposite of the current state, so with the 1/true and
            // 0/false pairing each call swaps the views.
            int lCamPosition = _InOrigPosition ? 0 : 1;

            if (_CamPosition != lCamPosition)
            {
                _CamPosition = lCamPosition;
                // The secondary camera takes the other index; the first call gives the main camera
                // index 0 (the secondary's view) and the secondary camera index 1 (the main's).
                _SecCamPositionOffset = _OrigCameraPosOffset[Mathf.Abs(_CamPosition - 1)];
                SecondaryCamera.rotation = _OrigCameraRotation[Mathf.Abs(_CamPosition - 1)];
                if (!IsExploding)
                {
                    // The main camera's rotation is left unchanged after an explosion.
                    _MainCamera.rotation = _OrigCameraRotation[_CamPosition];
                }
                _InOrigPosition = !_InOrigPosition;
            }

        }

        /// <summary>
        /// Method to toggle the landing gear legs.
        /// </summary>
        public void ToggleLandingGear()
        {
            // The flag and speedMulti flip together; drag rises by 0.005 when the legs are
            // commanded open and drops by the same amount when they are commanded closed.
            _AnimationPlay = !_AnimationPlay;
            if (_FalconAnimator.GetFloat("speedMulti") <= 0)
            {
                RB.drag += .005f;
                _FalconAnimator.SetFloat("speedMulti", 1f);
            }
            else
            {
                RB.drag -= .005f;
                _FalconAnimator.SetFloat("speedMulti", -1f);
            }
        }

        /// <summary>
        /// Method using a coroutine tied to the IOController to see if it has loaded the SpaceObjects yet.
        /// </summary>
        IEnumerator StartRocketFall()
        {
            // The rocket record is looked up only after the IOController loading flag is set.
            yield return new WaitUntil(() => IOController.FinishedLoadingSpaceObjects);
            _FalconSpaceObject = IOController.SpaceObjectList.Find(x => x.ObjectId == IOController.Player.RocketId);
            if (_FalconSpaceObject == null) //No falcon 9 means player deleted their save, we still want to open this scene so they can boot the game, just don't save player's falcon data.
            {
                _FalconSpaceObject = new RocketShip("Falcon9");
            }
        }

        /// <summary>
        /// Method to turn a menu's colliders off/on in separate yields to avoid clicking on conflicting menus.
        /// </summary>
        /// <param name="menu">The desired menu to change.</param>
        /// <param name="turnOnColliders">True to turn on, false to turn off.</param>
        IEnumerator ChangeMenuStatus(Transform menu, bool turnOnColliders)
        {
            // Colliders change after the frame finishes, so clicks handled this frame still see
            // the old state.
            yield return new WaitForEndOfFrame();
            BoxCollider[] lMenuColliders = menu.GetComponentsInChildren<BoxCollider>();
            foreach (var item in lMenuColliders)
            {
                item.enabled = turnOnColliders;
            }
        }

        /// <summary>
        /// Method to display the NavArrow to point the player to the landing target.
        /// </summary>
        IEnumerator DisplayNavArrow()
        {
            //We must wait until the end of the first yield to initialize the variable after giving it accurate parent references
            yield return new WaitForEndOfFrame();
            // Half the gap between the arrow sprite's width and the ArrowSub3 child's x offset;
            // added to the half width, it locates the arrow tip.
            float lGapToCenterPoint = (LandingMenuController.NavArrow.transform.Find("ArrowSub3").localPosition.x -
                LandingMenuController.NavArrow.GetComponent<UISprite>().width) / 2;
            Vector3 lArrowTip = new Vector3((LandingMenuController.NavArrow.GetComponent<UISprite>().width / 2) + lGapToCenterPoint, LandingMenuController.NavArrow.GetComponent<UISprite>().height / 2);
            Camera lUICamera = MenuController.Instance.transform.Find("UICamera").GetComponent<Camera>();
            // A pivot placed at the arrow tip; reparenting the arrow under it makes pivot
            // rotations swing the arrow around its tip.
            GameObject lRotationLocation = new GameObject("ArrowPoint");
            lRotationLocation.transform.parent = MenuController.LandingMenu.transform;
            lRotationLocation.transform.localScale = Vector3.one;
            lRotationLocation.transform.position = LandingMenuController.NavArrow.transform.position + lArrowTip;
            LandingMenuController.NavArrow.transform.parent = lRotationLocation.transform;
            LandingMenuController.NavArrow.transform.localPosition = new Vector3(-((LandingMenuController.NavArrow.GetComponent<UISprite>().width / 2) + lGapToCenterPoint), 0f);
            while (!IsExploding && !_GameEnding)
            {
                if (_InOrigPosition)
                {
                    LandingMenuController.NavArrow.SetActive(true);
                    Vector3 lLandingPadScreenPoint = Camera.main.transform.GetComponent<Camera>().WorldToViewportPoint(LandingMenuController.LandingTarget.position);
                    // The target point is clamped to the viewport rectangle [0.2, 0.9] by [0.22,
                    // 0.9], so the arrow stays on screen.
                    Vector2 lScreenPoint = new Vector3(Mathf.Clamp(lLandingPadScreenPoint.x, .2f, .9f), Mathf.Clamp(lLandingPadScreenPoint.y, .22f, .9f));
                    lRotationLocation.transform.position = lUICamera.ViewportToWorldPoint(lScreenPoint);
                    // Drops z to 0, keeping the pivot in the UI plane.
                    lRotationLocation.transform.position = new Vector3(lRotationLocation.transform.position.x, lRotationLocation.transform.position.y);
                    Vector3 lRocketScreenPoint = Camera.main.transform.GetComponent<Camera>().WorldToViewportPoint(transform.position);
                    lRocketScreenPoint = new Vector3(lRocketScreenPoint.x, lRocketScreenPoint.y);

                    // Points from the rocket's screen point to the pad's; for example, pad (0.5,
                    // 0.8) and rocket (0.5, 0.3) give atan2(0.5, 0) = 90 degrees.
                    lRotationLocation.transform.localRotation = _UsingFourArrows ? Quaternion.identity : Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(lScreenPoint.y - lRocketScreenPoint.y, lScreenPoint.x - lRocketScreenPoint.x) * Mathf.Rad2Deg));

                    if (_UsingFourArrows)
                    {
                        lRotationLocation.transform.Rotate(new Vector3(0, 0, 45));
                    }
                    // Within 0.15 viewport units of the pad, four arrows show instead, with the
                    // pivot turned 45 degrees.
                    if (Vector3.Distance(lScreenPoint, lRocketScreenPoint) <= .15f)
                    {
                        if (!_UsingFourArrows)
                            SwitchFourArrows(true);
                    }
                    else
                    {
                        if (_UsingFourArrows)
                            SwitchFourArrows(false);
                    }
                    // When the pad is outside [0.01, 0.99] of the viewport, the horizontal
                    // distance is shown; dx 300 and dz 400 read "500 m".
                    if (lLandingPadScreenPoint.x < AltScaleBottomOffset || lLandingPadScreenPoint.x > .99f || lLandingPadScreenPoint.y < AltScaleBottomOffset || lLandingPadScreenPoint.y > .99f)
                    {
                        LandingMenuController.PadDistanceDisplay.gameObject.SetActive(true);
                        LandingMenuController.PadDistanceDisplay.transform.rotation = Quaternion.identity;
                        LandingMenuController.PadDistanceDisplay.text = (Mathf.Sqrt(Mathf.Pow(LandingMenuController.LandingTarget.position.x - transform.position.x, 2) + Mathf.Pow(LandingMenuController.LandingTarget.position.z - transform.position.z, 2))).ToString("F0") + " m";
                    }
                    else
                    {
                        LandingMenuController.PadDistanceDisplay.gameObject.SetActive(false);
                    }
                }
                else
                {
                    LandingMenuController.NavArrow.SetActive(false);
                }
                // Runs once per frame until the rocket explodes or the game ends.
                yield return null;
            }
            LandingMenuController.NavArrow.SetActive(false);
        }



        /// <summary>
        /// Method to represent the end of the minigame.
        /// </summary>
        IEnumerator EndGame(bool landed = false)
        {
            float lStartTime = Time.time;
            float lMessageDuration = 3.0f;  //Seconds
            float lMessageFlipTime = .75f;      //Seconds
            int lFlipCounter = 1;
            // Set before any yield, so Update cannot start a second EndGame on the next frame.
            _GameEnding = true;
            // The message runs 3 seconds after a success and 5 otherwise.
            lMessageDuration = _Succeeded ? 3 : 5;
            // On leaving bounds without landing or exploding, the view switches to the secondary
            // camera and the rocket gets 600 of extra upward velocity.
            if (!landed && !IsExploding)
            {
                if (_InOrigPosition)
                {
                    ToggleCamera();
                }
                SecondaryCamera.transform.parent = transform.root;
                RB.velocity += new Vector3(0, 600, 0);
            }

            FalconGameLabel.text = landed ? "Success!" : "Rocket Lost";
            FalconGameLabel.color = (landed ? Color.white : Color.red);
            FalconGameLabel.gradientTop = landed ? Color.green : Color.white;
            FalconGameLabel.gradientBottom = Color.black;


            if (IsExploding)
            {
                FalconGameLabel.text = "Exploded...";
                // An explosion passes -1 to the difficulty update; a landing passes 3 to
                // difficulty and to reputation.
                MenuController.MainMenu.GetComponent<MainMenuController>().UpdateFalcon9LandingDifficulty(-1);
            }
            else if (landed)
            {
                FalconGameLabel.gameObject.SetActive(false);
                MenuController.LandingMenu.SetActive(false);
                SecondaryCamera.GetComponent<Camera>().enabled = false;
                MenuController.MainMenu.GetComponent<MainMenuController>().UpdateFalcon9LandingDifficulty(3);
                MenuController.MainMenu.GetComponent<MainMenuController>().UpdateReputation(3);
                MenuController.SpaceNewsMenu.GetComponent<SpaceNewsMenuController>().DisplaySpaceNews();
                // After this 8-second wait, the elapsed time already exceeds lMessageDuration, so
                // the blink loop below does not run for a landing.
                yield return new WaitForSeconds(8);
            }

            while (Time.time - lStartTime < lMessageDuration)
            {
                if (!landed)
                {
                    SecondaryCamera.LookAt(transform);
                }
                // Swaps the gradient colors at 0.75, 1.5, 2.25 seconds and so on.
                if (Time.time - lStartTime > lMessageFlipTime * lFlipCounter)
                {
                    Color lOrigColor = FalconGameLabel.gradientTop;
                    FalconGameLabel.gradientTop = FalconGameLabel.gradientBottom;
                    FalconGameLabel.gradientBottom = lOrigColor;
                    lFlipCounter++;
                }

                yield return null;
            }
            MenuController.LandingMenu.SetActive(false);
            SecondaryCamera.gameObject.SetActive(false);
            // A success saves the rocket record with its last action; any other outcome removes
            // it. The player is then saved before the scene switch.
            if (_Succeeded)
            {
                _FalconSpaceObject.LastAction = Enumerations.Action.InventoryWait;
                _FalconSpaceObject.LastActionTime = System.DateTime.Now;
                IOController.SaveSpaceObject(_FalconSpaceObject, false);
            }
            else
            {
                IOController.RemoveSpaceObject(_FalconSpaceObject);
            }
            IOController.Player.IsLaunching = false;
            IOController.SavePlayer();
            Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
        }

        /// <summary>
        /// Method to control the fin rotation based upon the inputs in the InputsBoolArray.
        /// </summary>
        IEnumerator FinControl()
        {
            float lElapsedTime = 0f;
            float lOpenTime = 1.5f;
            float lExtendedFinAngle = 90f;
            // Set before the first yield; Update stops firing top thrusters, and FixedUpdate uses
            // fin torque until this is cleared.
            _MovingFins = true;
            //Shut off thrusters as it's entering the period where rotating fins is possible
            for (int i = 0; i < 4; i++)
            {
                Thrusters[i].GetComponent<AudioSource>().Stop();
                Thrusters[i].GetComponent<ParticleSystem>().Stop();
            }

            // Opens over 1.5 seconds from identity to 90 degrees: Fins[3] and Fins[2] about X in
            // opposite directions, Fins[0] and Fins[1] about Y.
            while (lElapsedTime < lOpenTime)
            {
                lElapsedTime += Time.deltaTime;
                Fins[3].localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(-lExtendedFinAngle, 0, 0), lElapsedTime / lOpenTime);
                Fins[2].localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(lExtendedFinAngle, 0, 0), lElapsedTime / lOpenTime);
                Fins[0].localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(0, -lExtendedFinAngle, 0), lElapsedTime / lOpenTime);
                Fins[1].localRotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler(0, lExtendedFinAngle, 0), lElapsedTime / lOpenTime);
                yield return null;
            }

            // Steering parameter = (angle from the -MaxFinAngle end + input * MaxFinAngle * step)
            // / (2 * MaxFinAngle). Example: a centered fin (45 from the end) with input +1 at dt
            // 0.02 gives (45 - 0.9) / 90 = 0.49, a 0.9-degree move.
            while (transform.position.y - _Ground.position.y > _FinTransition)
            {
                Fins[3].localRotation = Quaternion.Slerp(Quaternion.Euler(Fins[3].localEulerAngles.x, -MaxFinAngle, 0),
                    Quaternion.Euler(Fins[3].localEulerAngles.x, MaxFinAngle, 0), (Quaternion.Angle(Quaternion.Euler(Fins[3].localEulerAngles.x, -MaxFinAngle, 0), Fins[3].localRotation) +
                    (_ConvertedInputs[0] + _ConvertedInputs[1]) * MaxFinAngle * -Time.deltaTime) / (2 * MaxFinAngle));
                Fins[2].localRotation = Quaternion.Slerp(Quaternion.Euler(Fins[2].localEulerAngles.x, -MaxFinAngle, 0),
                    Quaternion.Euler(Fins[2].localEulerAngles.x, MaxFinAngle, 0), (Quaternion.Angle(Quaternion.Euler(Fins[2].localEulerAngles.x, -MaxFinAngle, 0), Fins[2].localRotation) +
                    (_ConvertedInputs[0] + _ConvertedInputs[1]) * MaxFinAngle * -Time.deltaTime) / (2 * MaxFinAngle));
                // Fins[1] uses +Time.deltaTime while Fins[0] uses -Time.deltaTime, so the two turn
                // opposite ways for the same input.
                Fins[1].localRotation = Quaternion.Slerp(Quaternion.Euler(0, Fins[1].localEulerAngles.y, -MaxFinAngle),
                    Quaternion.Euler(0, Fins[1].localEulerAngles.y, MaxFinAngle), (Quaternion.Angle(Quaternion.Euler(0, Fins[1].localEulerAngles.y, -MaxFinAngle), Fins[1].localRotation) +
                    (_ConvertedInputs[3] + _ConvertedInputs[2]) * MaxFinAngle * Time.deltaTime) / (2 * MaxFinAngle));
                Fins[0].localRotation = Quaternion.Slerp(Quaternion.Euler(0, Fins[0].localEulerAngles.y, -MaxFinAngle),
                    Quaternion.Euler(0, Fins[0].localEulerAngles.y, MaxFinAngle), (Quaternion.Angle(Quaternion.Euler(0, Fins[0].localEulerAngles.y, -MaxFinAngle), Fins[0].localRotation) +
                    (_ConvertedInputs[3] + _ConvertedInputs[2]) * MaxFinAngle * -Time.deltaTime) / (2 * MaxFinAngle));
                yield return null;
            }

            // Retraction slerps from the current rotation each frame, so the motion eases in and
            // reaches identity at 1.5 seconds.
            lElapsedTime = 0f;
            while (lElapsedTime < lOpenTime)
            {
                lElapsedTime += Time.deltaTime;
                Fins[3].localRotation = Quaternion.Slerp(Fins[3].localRotation, Quaternion.identity, lElapsedTime / lOpenTime);
                Fins[2].localRotation = Quaternion.Slerp(Fins[2].localRotation, Quaternion.identity, lElapsedTime / lOpenTime);
                Fins[0].localRotation = Quaternion.Slerp(Fins[0].localRotation, Quaternion.identity, lElapsedTime / lOpenTime);
                Fins[1].localRotation = Quaternion.Slerp(Fins[1].localRotation, Quaternion.identity, lElapsedTime / lOpenTime);
                yield return null;
            }
            // Cleared only after retraction, so the top thrusters resume only once the fins are
            // closed.
            _MovingFins = false;
        }

        IEnumerator FuelWarning()
        {
            bool lIsRed = false;
            UIWidget lFuelWidget = _FuelTank.transform.parent.GetComponent<UIWidget>();
            // Blinks every half second of real time, which timeScale does not affect, while fuel
            // is above the cutoff but under 10% of its range; the widget is left red afterwards.
            while (_FuelTank.fillAmount - FuelCutoff < .1f * (1f - FuelCutoff) && _FuelTank.fillAmount - FuelCutoff > 0)
            {
                if (lIsRed)
                {
                    lFuelWidget.color = Color.white;
                }
                else
                {
                    lFuelWidget.color = Color.red;
                }
                lIsRed = !lIsRed;
                yield return new WaitForSecondsRealtime(.5f);
            }
            lFuelWidget.color = Color.red;
        }
    }
}
