/*
 * Drives the scene camera around a chosen Transform: it orbits, pans and zooms from mouse and
 * touch input, keeps the camera out of colliders, and animates travel from one target to another.
 * SetTarget is the entry point for a new target; it works out the target's size, zoom limits and a
 * destination point (through CalcCameraTarget, which also starts FixTargetRotate), disables
 * colliders on the path and raises SwitchingToNewTarget. LateUpdate then either places the camera
 * from its rotation, distance and pan offset, or, while switching, moves it along AnimCurve until
 * _ElapsedTime reaches _CurrentTravelTime and CheckIfFinishedSwitchingTarget rebinds distance and
 * rotation to the reached pose. CompletedTravel gates further SetTarget calls and the RotatePlanet
 * coroutine that SetToCoordinate and SetToCountry start to fly to a point on the target and
 * geo-lock there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SpaceGraphicsToolkit;
using UnityEngine;

namespace BrilaRia
{
    
    public class CameraController : MonoBehaviour
    {
        /// <summary>
        /// Mouse button indices as passed to Input.GetMouseButton, GetMouseButtonDown and
        /// GetMouseButtonUp.
        /// </summary>
        private const int LEFTMOUSEBUTTON = 0;
        private const int RIGHTMOUSEBUTTON = 1;
        /// <summary>
        /// Threshold in SetTarget: a small moon whose |Period / SurfaceRadius| / 1000 is at least
        /// this value gets its radius scaled up by that quotient divided by this factor.
        /// </summary>
        private const float MOONCAMERAJITTERFACTOR = 1200f;

        //Target of where the camera should be pointing
        public Camera ClippingPlane;
        /// <summary>
        /// Body the camera orbits and looks at; outside a target switch, LateUpdate falls back to
        /// the Sun when it is null.
        /// </summary>
        public Transform Target;
        /// <summary>
        /// True while LateUpdate runs the travel animation; SetTarget raises it only when a
        /// previous target exists and the switch is not instant, and CheckIfFinishedSwitchingTarget
        /// clears it. Orbit, pan and zoom input is ignored while it is set.
        /// </summary>
        [HideInInspector] public bool SwitchingToNewTarget;
        /// <summary>
        /// World-space pan offset built from right and up movements; it is subtracted from the
        /// desired position every frame and zeroed when a target switch finishes.
        /// </summary>
        public Vector3 TargetOffset;
        /// <summary>
        /// Zoom distance that input changes; it is clamped to ZoomMinDistance..ZoomMaxDistance and
        /// followed smoothly by _CurrentDistance.
        /// </summary>
        public float DesiredDistance;
        /// <summary>
        /// Multiplies the pinch delta in pixels together with the current distance, so pinch steps
        /// grow with distance.
        /// </summary>
        public float TouchZoomRate;
        /// <summary>
        /// Cleared by SetTarget when a switch begins and set again when it finishes and on every
        /// frame outside a switch; while false, SetTarget (except during a launch), RotatePlanet
        /// and SolarSystemMenuBackButton do nothing.
        /// </summary>
        [HideInInspector] public bool CompletedTravel = true;
        /// <summary>
        /// When false, mouse and touch orbit, pan and zoom are ignored and the geo-locked spin in
        /// LateUpdate is skipped.
        /// </summary>
        [HideInInspector] public bool EnableOrbitAndGyro = true;

        //Camera specific fields
        [Tooltip("Multiples of SGT_SurfaceRadius, Only Needed for Planets")] [Range(1.1f, 5f)]
        public float MinZoomRange = 2;

        /// <summary>
        /// Lower zoom clamp; SetTarget recomputes it per target from _TargetSize and MinZoomRange,
        /// e.g. size / (5 - MinZoomRange) for planets, so the default MinZoomRange of 2 gives a
        /// third of the size.
        /// </summary>
        public float ZoomMinDistance = 1;
        /// <summary>
        /// MaxZoomRange feeds SetTarget's upper limit: for planets ZoomMaxDistance = _TargetSize ×
        /// MaxZoomRange / 4, so the default 20 gives five times the size.
        /// </summary>
        [Tooltip("Multiples of SGT_SurfaceRadius, Only Needed for Planets")] [Range(5f, 100f)]
        public float MaxZoomRange = 20;

        /// <summary>
        /// Upper zoom clamp; when the clamped DesiredDistance equals it exactly while the Sun is
        /// targeted in the solar system, LateUpdate asks PopUpGalaxyMenu to open.
        /// </summary>
        public float ZoomMaxDistance = 20;
        /// <summary>
        /// Limits for _YDegree, which is a pitch offset from the rotation captured when the drag
        /// began, not an absolute pitch.
        /// </summary>
        public int OrbitMinLimit = -80; //bottom angle limit for viewing the planet
        public int OrbitMaxLimit = 80; //top angle limit for viewing the planet

        /// <summary>
        /// Start overwrites this with the measured distance from camera to Target; before that it
        /// places the blank fallback target in front of the camera.
        /// </summary>
        public float DefaultDistance = 5f; //default distance from target when scene is loaded

        /// <summary>
        /// Scroll zoom step is axis × deltaTime × ZoomRate × |DesiredDistance|, so the step is
        /// proportional to the current distance.
        /// </summary>
        public int ZoomRate = 40; //speed at which the camera zooms in and out

        /// <summary>
        /// Mouse pan step is axis × PanSpeed × camera-to-target distance / 170; the touch pan uses
        /// TouchPanSpeed with the same distance scaling on pixel deltas.
        /// </summary>
        public float PanSpeed = 2f;
        public float TouchPanSpeed = 0.12f;

        /// <summary>
        /// Also the rate of the orbit rotation lerp, so it smooths rotation as well as zoom.
        /// </summary>
        public float ZoomDampening = 5f; //how quickly it snaps to new zoom position
        /// <summary>
        /// Degrees added per mouse-axis unit after the 0.02 factor (200 × 0.02 = 4), or per touch
        /// pixel after the 0.01 factor (2); _Yspeed works the same way for pitch.
        /// </summary>
        private float _Xspeed = 200.0f; //sensitivity for horizontal movement
        private float _XDegree; //retrieves desired horizontal movement from player
        private float _Yspeed = 200.0f; //sensitivity for vertigal movement
        private float _YDegree; //retrieves desired vertical movement from player
        //the amount of time it takes to travel from one planet to another
        public float TravelTime = 7f;
        /// <summary>
        /// Ease-in-out curve from 0 at time 0 to 1 at the travel time; LateUpdate evaluates it at
        /// _ElapsedTime to get the travel fraction, and CalcCameraTarget and the star branch of
        /// SetTarget rebuild it for _CurrentTravelTime.
        /// </summary>
        public AnimationCurve AnimCurve;
        private float _CurrentDistance; //zooming distance - the actual value we shoot rays with for clipping
        /// <summary>
        /// Duration chosen for the current switch: TravelTime, half of it, _OppositeTravelTime, or
        /// 0.1 for instant switches, possibly shortened by the Sun-departure delay.
        /// </summary>
        public float CurrentTravelTime { get { return _CurrentTravelTime; } }
        private Quaternion _CurrentRotation; //current rotation of the camera
        private Quaternion _DesiredRotation; //desired rotation of the camera
        /// <summary>
        /// Rotation LateUpdate uses to place the camera outside switches, so orbit changes reach
        /// the position through this field.
        /// </summary>
        private Quaternion _Rotation; //used to slerp between current rotation and desired rotation
        private Vector3 _DesiredPosition; //desired position of the camera
        private bool _MouseDown; //is there a mouse button pressed
        /// <summary>
        /// Derived in SetTarget from radius, atmosphere, bounds or scale and then doubled; it sets
        /// zoom limits and how far short of the destination non-planet travel stops.
        /// </summary>
        private float _TargetSize; //the size of the target's bounding box
        /// <summary>
        /// PopUpGalaxyMenu returns without opening anything while this is false.
        /// </summary>
        [HideInInspector] public bool AllowGalaxyMenuPopUp;
        private Vector3 _StartingCamPosition; //camera's starting position when switching to new target
        private Transform _LastTarget; //the previous planet's transform
        /// <summary>
        /// Point the camera travels to during a switch: the travel helper, a home position marker,
        /// the centre-of-mass helper, or Target itself; Start falls back to the camera's own
        /// transform.
        /// </summary>
        private Transform _CameraTarget; //the target that the camera should orbit around

        /// <summary>
        /// Can start negative when CalcCameraTarget adds a departure delay, which holds the move
        /// back until it passes zero.
        /// </summary>
        private float _ElapsedTime; //how much time has passed since switching to a new target
        /// <summary>
        /// Chooses the Slerp end point during travel: planets end exactly at _CameraTarget, other
        /// bodies stop _TargetSize short of it along world -Z.
        /// </summary>
        private bool _IsPlanet; //is the target a planet or black hole(gas giant)
        /// <summary>
        /// Set by RotatePlanet; while set, LateUpdate spins the camera with the target's SgtRotate
        /// period and places it along its current forward instead of the orbit rotation.
        /// </summary>
        private bool _IsGeoLocked;
        private float _CurrentTravelTime; //current travel time
        /// <summary>
        /// Departure delay applied when leaving the Sun; see CalcCameraTarget.
        /// </summary>
        private float _TimeDelay;
        /// <summary>
        /// Helper object parented to Target during a switch; CalcCameraTarget positions it,
        /// FixTargetRotate turns it with the target, and CheckIfFinishedSwitchingTarget unparents
        /// it.
        /// </summary>
        private GameObject _TravelTarget;
        /// <summary>
        /// Running FixTargetRotate instance, kept so a later switch or the end of travel can stop
        /// it.
        /// </summary>
        private IEnumerator _TravelAid;
        /// <summary>
        /// Running RotatePlanet instance, stopped before a new coordinate flight or by the back
        /// button.
        /// </summary>
        private IEnumerator _PlanetTravel;
        private bool _IsPlanetTravelRunning;

        private bool _RotateRoutineIsRunning;

        private bool _IsClipping; //is it currently clipping the terrain
        
        /// <summary>
        /// Latch that keeps the galaxy pop-up from reopening while the zoom stays at its maximum.
        /// </summary>
        private bool _StillZoomedOut;

        /// <summary>
        /// Rotation captured when an orbit drag starts; each frame the accumulated angle offsets
        /// are applied on top of it.
        /// </summary>
        private Quaternion _StartWorldRotation;
        /// <summary>
        /// Child object placed at a rigidbody's centre of mass and used as camera target for space
        /// objects with a Rigidbody.
        /// </summary>
        private GameObject _TargetCentOfMass;

        private bool _UsingCenterOfMass;

        /// <summary>
        /// Object whose position clipping rays and the desired position are measured from: Target,
        /// or the centre-of-mass helper when that is used.
        /// </summary>
        private Transform _ClipTarget;
        /// <summary>
        /// Set when LateUpdate's terrain raycast lifted the camera above a mesh; HandleClipping
        /// keeps _IsClipping true while it is set.
        /// </summary>
        private bool _IsMeshClipping;
        /// <summary>
        /// Set by SetInstantTarget: the switch takes 0.1 s without animation and _CurrentDistance
        /// jumps straight to DesiredDistance.
        /// </summary>
        private bool _TravelInstantly;
        /// <summary>
        /// Set when the current target is reselected with allowEclipsing; the camera then swings
        /// 180 degrees around the target over _OppositeTravelTime.
        /// </summary>
        private bool _GoToOppositeSide;
        /// <summary>
        /// Per-gesture touch state: on the first frame of a gesture only the positions are stored,
        /// so later frames measure deltas without a jump.
        /// </summary>
        private bool _WasOrbitingLastFrame;
        private Vector2 _LastOrbitPosition;
        private bool _WasZoomingLastFrame;
        private Vector2[] _LastZoomPositions;
        private bool _WasPanningLastFrame;
        private Vector2 _LastPanPosition;
        /// <summary>
        /// Zero means not yet built; Start fills both masks.
        /// </summary>
        private LayerMask _RaycastLayerMask = 0;
        private LayerMask _TerrainLayerMask = 0;

        /// <summary>
        /// Colliders SetTarget disabled along the camera's path; LateUpdate re-enables them once
        /// travel completes in the solar system.
        /// </summary>
        private List<Collider> _TransitionColliders = new List<Collider>();
        private float _OppositeTravelTime = 2f;
        
        //This only runs at start up before the first frame is rendered
        private void Start()
        {
            // At the login screen the component disables itself, so LateUpdate never runs and no
            // target is set up.
            if (MenuController.InLoginScreen)
            {
                enabled = false;
                return;
            }

            // The centre-of-mass helper must exist before SetTarget, which reparents and renames
            // it.
            _TargetCentOfMass = new GameObject();
            _TargetCentOfMass.name = transform.name + "COM";
            _TargetCentOfMass.transform.parent = transform;

            if (MenuController.InLaunchScene)
            {
                if (Target == null)
                {
                    Debug.LogError("Rocket is not set in LaunchMenuController");
                }

                SetTarget(Target);
            }
            else if (!Target)
            {
                // No Target assigned: the solar system starts on the Sun, deep space on the
                // MilkyWay, and any other scene on a blank object DefaultDistance in front of the
                // camera.
                if (MenuController.InSolarSystem)
                {
                    SetTarget(
                        SolarSystemController.GetPlanet("Sun")); //sets the planet that the camera is going to orbit

                    // Faces the Sun using world forward as the up hint.
                    transform.rotation = Quaternion.LookRotation(Target.position - transform.position, Vector3.forward);
                }
                else if (MenuController.InDeepSpace)
                {
                    // The camera's start position becomes the deep-space home marker, which later
                    // MilkyWay travel returns to.
                    MenuController.Instance.GalaxySystem.Find("CameraHomePosition").position = transform.position;
                    Target = MenuController.Instance.GalaxySystem.Find("MilkyWay");
                    // Target is cleared before SetTarget so the call sees no previous target,
                    // leaving SwitchingToNewTarget false and placing the camera without a travel
                    // animation.
                    var tempCam = Target;
                    Target = null;
                    SetTarget(tempCam);
                }
                else
                {
                    var newObject = new GameObject("BlankObjectForCamera");
                    newObject.transform.position = transform.position + transform.forward * DefaultDistance;
                    SetTarget(newObject.transform);
                }
            }
            else
            {
                SetTarget(Target);
            }

            //Initializes camera's desired distance from its target 
            DefaultDistance = MenuController.InLaunchScene
                ? Vector3.Distance(transform.position, Target.position)
                : Vector3.Distance(transform.position, Target.position);
            // Distances start at the measured distance, so the first frame does not zoom.
            _CurrentDistance = DefaultDistance;
            DesiredDistance = DefaultDistance;

            _DesiredPosition = transform.position;

            // All three rotations start equal, so the first orbit lerp has nothing to blend.
            _Rotation = transform.rotation;
            _CurrentRotation = transform.rotation;
            _DesiredRotation = transform.rotation;

            //Initializes camera rotation
            _XDegree = Vector3.Angle(Vector3.right, transform.right);
            // Both angles are unsigned angles to world axes (0 to 180) and are reset on the first
            // orbit input.
            _YDegree = Vector3.Angle(Vector3.up, transform.up);

            _MouseDown = false;
            SwitchingToNewTarget = false;

            // SetTarget may leave the camera target unassigned, so the camera's own transform is
            // used.
            if (_CameraTarget == null)
            {
                _CameraTarget = transform;
            }

            // Curve spans TravelTime seconds from 0 to 1; SetTarget rebuilds it for other
            // durations.
            AnimCurve = AnimationCurve.EaseInOut(0f, 0, TravelTime, 1);
            _CurrentTravelTime = TravelTime;
            _TravelTarget = new GameObject();
            _TravelTarget.name = "TravelTarget";

            //if our focus target is not set in the editor
            if (_ClipTarget == null)
            {
                // Clipping is measured from Target until SetTarget chooses otherwise.
                _ClipTarget = Target;
            }

            if (_TerrainLayerMask == 0)
            {
                // Union of the named body layers plus Default; LateUpdate uses it for its downward
                // terrain ray in surface scenes.
                _TerrainLayerMask = (1 << LayerMask.NameToLayer("Mercury")) | (1 << LayerMask.NameToLayer("Venus")) |
                                    (1 << LayerMask.NameToLayer("Earth")) | (1 << LayerMask.NameToLayer("Mars")) |
                                    (1 << LayerMask.NameToLayer("Jupiter")) | (1 << LayerMask.NameToLayer("Saturn")) |
                                    (1 << LayerMask.NameToLayer("Water")) | (1 << LayerMask.NameToLayer("Ceres")) |
                                    (1 << LayerMask.NameToLayer("Luna")) | (1 << LayerMask.NameToLayer("Default"));
            }

            if (_RaycastLayerMask == 0)
            {
                // Bits for MiniMap, UI and 3DUI are set and then inverted, so clipping rays hit
                // every layer except those three.
                _RaycastLayerMask = (1 << LayerMask.NameToLayer("MiniMap")) | (1 << LayerMask.NameToLayer("UI")) |
                                    (1 << LayerMask.NameToLayer("3DUI"));
                _RaycastLayerMask = ~_RaycastLayerMask;
            }
        }

        /// <summary>
        /// Runs after every Update, so targets moved this frame are followed. Order per frame:
        /// launch override, geo-lock spin, press tracking, input, then either placement with
        /// clipping or one step of target travel, then collider restore and galaxy pop-up checks.
        /// </summary>
        private void LateUpdate()
        {
            //Different camera specifications for the launch sequence
            if (IOController.Player.IsLaunching && MenuController.InSolarSystem &&
                !string.IsNullOrEmpty(IOController.Player.RocketId))
            {
                // During a launch the camera sits 100 units from Earth's centre on the ray toward
                // Target and looks at Earth; all input and travel handling is skipped for the
                // frame.
                var relativeLookPoint =
                    Quaternion.LookRotation(Target.position - SolarSystemController.GetPlanet("Earth").position);
                transform.position = SolarSystemController.GetPlanet("Earth").position +
                                     relativeLookPoint * Vector3.forward * 100f;
                transform.LookAt(SolarSystemController.GetPlanet("Earth").position);

                return;
            }

            //Rotate around the Target appropriately based on its rotation rate (so it rotates with the target)
            if (_IsGeoLocked && !SwitchingToNewTarget && EnableOrbitAndGyro)
            {
                // Spins at 360 / Period degrees per second around the target's up axis, e.g.
                // Period 24 gives 15 degrees per second; _CurrentRotation follows so the orbit
                // lerp starts from the spun pose.
                transform.RotateAround(Target.position, Target.up,
                    360 / Target.GetComponent<SgtRotate>().Period * Time.deltaTime);
                _CurrentRotation = transform.rotation;
            }

            //if mouse released, we are no longer holding down any mouse buttons
            if (Input.GetMouseButtonUp(RIGHTMOUSEBUTTON) || Input.GetMouseButtonUp(LEFTMOUSEBUTTON))
            {
                // Releasing either button ends a press that started over UI.
                _MouseDown = false;
            }

            if (Input.GetMouseButtonDown(RIGHTMOUSEBUTTON) || Input.GetMouseButtonDown(LEFTMOUSEBUTTON))
            {
                // A press that starts over UI sets _MouseDown (only with orbit enabled), which
                // blocks orbit, pan and zoom until release so dragging UI does not move the
                // camera.
                if (InsideUIMenu())
                {
                    _MouseDown = true && EnableOrbitAndGyro;
                }
            }

            //if our target is set, not holding down mouse and UI in focus
            if (Target && !_MouseDown)
            {
                // Together with the check below, input is handled only while no target switch
                // runs.
                if (!InsideUIMenu() || !SwitchingToNewTarget)
                {
                    if (!SwitchingToNewTarget)
                    {
                        //Orbit controls
                        if (Input.GetMouseButton(LEFTMOUSEBUTTON) && EnableOrbitAndGyro)
                        {
                            // First frame of a left drag resets the angle offsets, snapshots the
                            // rotation and ends any geo-lock; no rotation is applied that frame.
                            if (Input.GetMouseButtonDown(LEFTMOUSEBUTTON))
                            {
                                _XDegree = 0f;
                                _YDegree = 0f;
                                _StartWorldRotation = transform.rotation;
                                _IsGeoLocked = false;
                            }
                            else
                            {
                                // Example: a Mouse X of 0.5 adds 0.5 × 200 × 0.02 = 2 degrees;
                                // offsets accumulate over the whole drag.
                                _XDegree += Input.GetAxis("Mouse X") * _Xspeed * 0.02f;
                                _YDegree -= Input.GetAxis("Mouse Y") * _Yspeed * 0.02f;


                                //zooming and rotation stuff
                                _YDegree = ClampAngle(_YDegree, OrbitMinLimit, OrbitMaxLimit);
                                // Previous rotation is kept so the new pose can be blended from
                                // it.
                                _CurrentRotation = transform.rotation;

                                // Resetting to the snapshot first makes the applied rotation the
                                // snapshot plus the total offsets, rather than adding the offsets
                                // again every frame.
                                transform.rotation = _StartWorldRotation;
                                transform.localRotation = Quaternion.Euler(_YDegree + transform.localEulerAngles.x,
                                    _XDegree + transform.localEulerAngles.y, 0);

                                _DesiredRotation = transform.rotation;
                                // Blends by deltaTime × ZoomDampening, e.g. 0.016 × 5 = 0.08 of
                                // the way per frame, so fast drags lag and smooth out.
                                _Rotation = Quaternion.Lerp(_CurrentRotation, _DesiredRotation,
                                    Time.deltaTime * ZoomDampening);
                                transform.rotation = _Rotation;
                            }
                        }
                        else if (Input.GetMouseButton(RIGHTMOUSEBUTTON) && EnableOrbitAndGyro &&
                                 (!Input.touchSupported || Application.platform == RuntimePlatform.WebGLPlayer))
                        {
                            //pan controls
                            TargetOffset -= transform.right * -Input.GetAxis("Mouse X") * PanSpeed *
                                            Vector3.Distance(transform.position, Target.position) / 170f;
                            // TargetOffset grows along right and up by axis × PanSpeed × distance
                            // / 170, e.g. axis 1, speed 2, distance 340 gives 4 units; since the
                            // desired position subtracts the offset, the camera moves the opposite
                            // way. This branch runs only without touch support or on WebGL.
                            TargetOffset -= transform.up * -Input.GetAxis("Mouse Y") * PanSpeed *
                                            Vector3.Distance(transform.position, Target.position) / 170f;

                            // Panning ends any geo-lock.
                            _IsGeoLocked = false;
                        }
                        else if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
                        {
                            //Pan controls
                            if (Input.touchCount == 3)
                            {
                                // Three-finger pan follows the second touch only.
                                var screenPosition = Input.touches[1].position;

                                if (!_WasPanningLastFrame)
                                {
                                    _WasPanningLastFrame = true;
                                    _LastPanPosition = screenPosition;
                                }
                                else
                                {
                                    // Pixel delta since last frame, scaled like the mouse pan but
                                    // with TouchPanSpeed.
                                    var delta = screenPosition - _LastPanPosition;

                                    if (Target)
                                    {
                                        TargetOffset -= transform.right * -delta.x * TouchPanSpeed *
                                                        Vector3.Distance(transform.position, Target.position) / 170f;
                                        TargetOffset -= transform.up * -delta.y * TouchPanSpeed *
                                                        Vector3.Distance(transform.position, Target.position) / 170f;
                                    }
                                    else
                                    {
                                        // Without a target the pan is not scaled by distance.
                                        TargetOffset -= transform.right * -delta.x * TouchPanSpeed;
                                        TargetOffset -= transform.up * -delta.y * TouchPanSpeed;
                                    }

                                    _LastPanPosition = screenPosition;
                                }
                            }
                            else
                            {
                                // Any other finger count ends the pan gesture so the next one
                                // starts fresh.
                                _WasPanningLastFrame = false;
                            }
                        }

                        // Touch orbit, pinch and wheel zoom are skipped while the pointer is over
                        // UI.
                        if (!InsideUIMenu() && EnableOrbitAndGyro)
                        {
                            if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
                            {
                                //Orbit controls
                                if (Input.touchCount == 1)
                                {
                                    // On the first single-touch frame the stored position equals
                                    // the current one, so the delta is zero.
                                    if (!_WasOrbitingLastFrame)
                                    {
                                        _WasOrbitingLastFrame = true;
                                        _LastOrbitPosition = Input.touches[0].position;
                                    }

                                    var delta = Input.touches[0].position - _LastOrbitPosition;
                                    // Example: a 10-pixel move adds 10 × 200 × 0.01 = 20 degrees;
                                    // per-frame deltas accumulate on the snapshot like the mouse
                                    // orbit.
                                    _XDegree += delta.x * _Xspeed * 0.01f;
                                    _YDegree -= delta.y * _Yspeed * 0.01f;


                                    //zooming and rotation stuff
                                    _YDegree = ClampAngle(_YDegree, OrbitMinLimit, OrbitMaxLimit);
                                    _CurrentRotation = transform.rotation;

                                    transform.rotation = _StartWorldRotation;
                                    transform.localRotation = Quaternion.Euler(_YDegree + transform.localEulerAngles.x,
                                        _XDegree + transform.localEulerAngles.y, 0);

                                    _DesiredRotation = transform.rotation;
                                    _Rotation = Quaternion.Lerp(_CurrentRotation, _DesiredRotation,
                                        Time.deltaTime * ZoomDampening);
                                    transform.rotation = _Rotation;
                                    _LastOrbitPosition = Input.touches[0].position;
                                }
                                else
                                {
                                    // With any finger count other than one, the angle offsets and
                                    // snapshot are reset on each such frame and any geo-lock is
                                    // cleared, so the next one-finger drag starts from the current
                                    // pose.
                                    _WasOrbitingLastFrame = false;
                                    _XDegree = 0f;
                                    _YDegree = 0f;
                                    _StartWorldRotation = transform.rotation;
                                    _IsGeoLocked = false;
                                }

                                // Two fingers pinch-zoom, comparing the finger distance with the
                                // previous frame.
                                if (Input.touchCount == 2)
                                {
                                    var screenPositions = new[]
                                    {
                                        Input.touches[0].position, Input.touches[1].position
                                    };
                                    if (!_WasZoomingLastFrame)
                                    {
                                        _WasZoomingLastFrame = true;
                                        _LastZoomPositions = screenPositions;
                                    }
                                    else
                                    {
                                        var currDistance =
                                            Vector2.Distance(screenPositions[0], screenPositions[1]);
                                        var prevDistance = Vector2.Distance(_LastZoomPositions[0],
                                            _LastZoomPositions[1]);

                                        // Spreading the fingers gives a negative delta and so a
                                        // shorter distance. Example: 200 to 220 pixels gives -20;
                                        // with DesiredDistance 100 and TouchZoomRate 0.001, 100 +
                                        // (-20 × 100 × 0.001) = 98.
                                        var delta = -(currDistance - prevDistance);

                                        if (MenuController.InDeepSpace || MenuController.InSolarSystem)
                                        {
                                            delta *= 1f;
                                        }
                                        else
                                        {
                                            delta /= 1f;
                                        }

                                        DesiredDistance += delta * Mathf.Abs(DesiredDistance) * TouchZoomRate;
                                        Debug.LogFormat("Desired Distance: {0}   ;   Offset: {1}", DesiredDistance,
                                            delta);
                                        _LastZoomPositions = screenPositions;
                                    }
                                }
                                else
                                {
                                    _WasZoomingLastFrame = false;
                                }
                            }

                            // Example: scroll 0.1, deltaTime 0.02, ZoomRate 40, distance 100 gives
                            // a step of 8, so 92. The result is then clamped to the zoom range,
                            // and _CurrentDistance eases toward it, or copies it for instant
                            // travel.
                            DesiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * ZoomRate *
                                               Mathf.Abs(DesiredDistance);

                            //clamp between min and max zoom range
                            DesiredDistance = Mathf.Clamp(DesiredDistance, ZoomMinDistance, ZoomMaxDistance);
                        }

                        //Handles zooming the camera
                        _CurrentDistance = _TravelInstantly
                            ? DesiredDistance
                            : Mathf.Lerp(_CurrentDistance, DesiredDistance, Time.deltaTime * ZoomDampening);
                    }
                }
            }

            //Not switching targets, handle clipping for the desired position
            if (!SwitchingToNewTarget)
            {
                // Outside a switch the travel is marked complete every frame and the instant flag
                // is spent.
                CompletedTravel = true;
                _TravelInstantly = false;
                if (!_IsGeoLocked)
                {
                    if (Target == null)
                    {
                        // With no target the Sun is used, so GetPlanet must be able to find it.
                        Target = SolarSystemController.GetPlanet("Sun");
                    }

                    if (_ClipTarget == null)
                    {
                        // Falls back to Target; the desired position is then _CurrentDistance back
                        // from the clip target along _Rotation's forward, minus the pan offset:
                        // clip target at origin, forward +Z, distance 10 and no offset give (0, 0,
                        // -10).
                        _ClipTarget = Target;
                    }

                    //calculate desired position
                    _DesiredPosition = _ClipTarget.position - (_Rotation * Vector3.forward * _CurrentDistance + TargetOffset);

                    // Surface scenes only: a ray from 1.3 × DesiredDistance above the desired
                    // point looks down for terrain layers.
                    if (!MenuController.InSolarSystem && !MenuController.InDeepSpace)
                    {
                        _IsMeshClipping = false;
                        if (Physics.Raycast(_DesiredPosition + Vector3.up * (DesiredDistance * 1.3f), Vector3.down,
                                out var hit, Mathf.Infinity, _TerrainLayerMask))
                        {
                            if (hit.transform.GetComponent<MeshCollider>())
                            {
                                // If the desired point is not at least 2 units above a
                                // Terrain-tagged mesh hit, the camera is held 2 units above it:
                                // hit y 5 and desired y 6 give 6 - 7 = -1, so y becomes 7, and
                                // both clipping flags are set.
                                if ((_DesiredPosition.y - (hit.point.y + 2f)) <= 0.0f && hit.transform.CompareTag("Terrain"))
                                {
                                    transform.position =
                                        new Vector3(_DesiredPosition.x, hit.point.y + 2f, _DesiredPosition.z);
                                    _IsClipping = true;
                                    _IsMeshClipping = true;
                                }
                            }
                        }

                        // HandleClipping runs afterwards in either branch and may move the camera
                        // again or clear _IsClipping.
                        HandleClipping();
                    }
                    else
                    {
                        HandleClipping();
                    }

                    //It's currently NOT clipping, so make sure it doesn't suddenly SNAP to the new position
                    if (!_IsClipping)
                    {
                        // Only applied when clipping did not already position the camera.
                        transform.position = _DesiredPosition;
                    }

                    if (MenuController.InSolarSystem) //check for zooming out all the way
                    {
                        if (Target.name == "Sun") //makes the orbit lines slowly look smaller the more zoomed out you go
                        {
                            // Fraction of the zoom range, e.g. min 10, max 110 and desired 60 give
                            // 0.5.
                            OrbitLinePerspectiveChange((DesiredDistance - ZoomMinDistance) /
                                                       (ZoomMaxDistance - ZoomMinDistance));
                        }
                    }
                }
                else
                {
                    // Geo-locked: the position follows the camera's current rotation, which the
                    // spin above turns.
                    _DesiredPosition = Target.position - transform.rotation * Vector3.forward * _CurrentDistance;

                    //It's currently NOT clipping, so make sure it doesn't suddenly SNAP to the new position
                    if (!_IsClipping)
                    {
                        transform.position = _DesiredPosition;
                    }

                    // Called every geo-locked frame; it rebinds distance and rotation to the
                    // current pose and clears the pan offset.
                    CheckIfFinishedSwitchingTarget();
                }
            }
            else
            {
                //Switching Targets - slerp camera to the new target
                if (!_IsGeoLocked)
                {
                    // _ElapsedTime may begin negative because of a departure delay; nothing moves
                    // until it reaches zero.
                    _ElapsedTime += Time.deltaTime;

                    //so that it doesn't immediately look at the new position
                    if (_ElapsedTime >= 0f)
                    {
                        // Three movements: reselecting the same target orbits it around world up;
                        // planets slerp from the start position to _CameraTarget; other bodies
                        // slerp to _TargetSize short of it along world -Z. All use AnimCurve at
                        // _ElapsedTime.
                        if (_GoToOppositeSide)
                        {
                            // 180 / _CurrentTravelTime degrees per second, e.g. 90 per second over
                            // the 2-second opposite travel, which sums to about half a turn.
                            transform.RotateAround(Target.position, Vector3.up,
                                (180f / _CurrentTravelTime) * Time.deltaTime);
                            _DesiredPosition = transform.position;
                            _DesiredRotation = transform.rotation;
                        }
                        else if (_IsPlanet) //if target is a planet or Black Hole(gas giant)
                        {
                            //move camera
                            transform.position = Vector3.Slerp(_StartingCamPosition, _CameraTarget.position,
                                AnimCurve.Evaluate(_ElapsedTime));
                        }
                        else //target is a asteroid
                        {
                            //move camera
                            transform.position = Vector3.Slerp(_StartingCamPosition,
                                _CameraTarget.position - Vector3.forward * _TargetSize, AnimCurve.Evaluate(_ElapsedTime));
                        }

                        // Clipping is checked during travel too; the transition colliders disabled
                        // by SetTarget are not hit.
                        HandleClipping();

                        if ((Target.name == "Sun" && MenuController.InSolarSystem) ||
                            (Target.name == "MilkyWay" && MenuController.InDeepSpace))
                        {
                            // The factor elapsed / travel × 2 reaches 1 halfway through, e.g. at
                            // 3.5 s of 7, so the camera fully faces the Sun or MilkyWay from then
                            // on.
                            transform.rotation =
                                Quaternion.Lerp(transform.rotation,
                                    Quaternion.LookRotation(Target.position - transform.position),
                                    _ElapsedTime / _CurrentTravelTime * 2);
                        }
                        else
                        {
                            //rotate to look at new target
                            if (!_GoToOppositeSide)
                            {
                                // LookRotation needs a non-zero direction, so the turn is skipped
                                // when the camera is on the target.
                                if (Target.position - transform.position != Vector3.zero)
                                {
                                    transform.rotation =
                                        Quaternion.Lerp(transform.rotation,
                                            Quaternion.LookRotation(Target.position - transform.position),
                                            AnimCurve.Evaluate(_ElapsedTime));
                                }
                            }
                        }
                    }

                    // Once the travel time is reached the camera is placed one last time, turned
                    // toward the target, and the switch is finished; the opposite-side move skips
                    // the placement.
                    if (_ElapsedTime >= _CurrentTravelTime)
                    {
                        //move to camera target (and stop when there for clipping stuff)

                        if (!_GoToOppositeSide)
                        {
                            if (_IsPlanet) //if target is a planet or Black Hole(gas giant)
                            {
                                //move camera
                                transform.position = Vector3.Slerp(_StartingCamPosition, _CameraTarget.position,
                                    AnimCurve.Evaluate(_ElapsedTime));
                            }
                            else //target is a asteroid
                            {
                                //move camera
                                transform.position = Vector3.Slerp(_StartingCamPosition,
                                    _CameraTarget.position - Vector3.forward * _TargetSize,
                                    AnimCurve.Evaluate(_ElapsedTime));
                            }


                            HandleClipping();

                            if (Target.name == "Sun" && MenuController.InSolarSystem) //rotate it to look straight on
                            {
                                Quaternion.Lerp(transform.rotation,
                                    Target.parent.Find("CameraHomePosition").transform.rotation,
                                    _ElapsedTime / _CurrentTravelTime);
                            }
                            else if (Target.name == "MilkyWay" || Target.name == "Sun")
                            {
                                // In deep space, MilkyWay and Sun travel ends by turning toward
                                // the rotation of their home position markers.
                                if (MenuController.InDeepSpace) //rotate it to look straight on
                                {
                                    transform.rotation = Target.name == "MilkyWay"
                                        ? Quaternion.Lerp(transform.rotation,
                                            Target.parent.Find("CameraHomePosition").transform.rotation,
                                            _ElapsedTime / _CurrentTravelTime)
                                        : Quaternion.Lerp(transform.rotation,
                                            Target.parent.Find("CameraSunPosition").transform.rotation,
                                            _ElapsedTime / _CurrentTravelTime);
                                }
                            }

                            if (Target.position - transform.position != Vector3.zero)
                            {
                                //rotate to look at new target
                                transform.rotation = Quaternion.Lerp(transform.rotation,
                                    Quaternion.LookRotation(Target.position - transform.position),
                                    AnimCurve.Evaluate(_ElapsedTime));
                            }
                        }

                        CheckIfFinishedSwitchingTarget();
                    }
                }
            }

            //Re-Activate the colliders that were turned off
            if (MenuController.InSolarSystem)
            {
                // Colliders turned off by SetTarget come back once the travel is over; destroyed
                // ones fail the Unity null check and are skipped, and the list is replaced
                // afterwards.
                if (CompletedTravel && _TransitionColliders.Count > 0)
                {
                    foreach (var c in _TransitionColliders)
                    {
                        if (c)
                        {
                            c.enabled = true;
                        }
                    }

                    _TransitionColliders = new List<Collider>();
                }
            }

            //Pop up galaxy screen when zooming out too far
            if (MenuController.InSolarSystem && Target.name == "Sun" && DesiredDistance == ZoomMaxDistance)
            {
                // Needs the clamped distance to equal ZoomMaxDistance exactly, which the clamp
                // produces when zooming past the limit.
                PopUpGalaxyMenu();
            }

            // The latch is kept only while the distance stays at maximum; zooming in clears it so
            // the pop-up can appear again.
            if (_StillZoomedOut)
            {
                //check here to make sure we continue staying zoomed out
                _StillZoomedOut = DesiredDistance == ZoomMaxDistance;
            }
        }

        /// <summary>
        /// Makes the orbit lines slowly look smaller the more zoomed out you go
        /// </summary>
        /// <param name="lPercentWidth">L percent width.</param>
        private void OrbitLinePerspectiveChange(float lPercentWidth)
        {
            //remove perspective (make them scale differently so they all look the same size)
            var orbitLineSizeMin = 15f;
            // Every direct child of SolarSystem with a LineRenderer gets the same start and end
            // width; a fraction of 0.5 gives Lerp(15, 360, 0.5) = 187.5, and Mathf.Lerp clamps
            // fractions outside 0..1.
            var orbitLineSizeMax = 360f;
            var orbitLineSizeChange = 0f;
            orbitLineSizeChange =
                Mathf.Lerp(orbitLineSizeMin, orbitLineSizeMax,
                    lPercentWidth); //lerp orbit line width based on how far away camera is from Sun

            for (int i = 0; i < MenuController.Instance.SolarSystem.childCount; i++)
            {
                //change orbit line sizes
                if (MenuController.Instance.SolarSystem.GetChild(i).GetComponent<LineRenderer>())
                {
                    MenuController.Instance.SolarSystem.GetChild(i).GetComponent<LineRenderer>().startWidth =
                        orbitLineSizeChange;
                    MenuController.Instance.SolarSystem.GetChild(i).GetComponent<LineRenderer>().endWidth =
                        orbitLineSizeChange;
                }
            }
        }

        /// <summary>
        /// Opens the yes/no menu set up for "DeepSpace" only when allowed, not already shown and
        /// not latched; opening sets the latch that LateUpdate keeps while the zoom stays at
        /// maximum.
        /// </summary>
        private void PopUpGalaxyMenu()
        {
            if (!AllowGalaxyMenuPopUp)
            {
                return;
            }

            if (!MenuController.YesNoMenu.activeInHierarchy && !_StillZoomedOut)
            {
                MenuController.Instance.OpenPopUpMenu(MenuController.YesNoMenu);

                MenuController.YesNoMenu.GetComponent<YesNoMenuController>().InitYesNoMenu("DeepSpace");
                _StillZoomedOut = true;
            }
        }

        /// <summary>
        /// Places _TravelTarget, parented to Target, at the point the camera should travel to and
        /// returns it. Normally the point lies desiredDistanceFromTarget from the target; for the
        /// opposite-side move it is mirrored through the target. It also applies the Sun departure
        /// delay, rebuilds AnimCurve for _CurrentTravelTime and restarts FixTargetRotate so the
        /// point keeps turning with the target during travel.
        /// </summary>
        private Transform CalcCameraTarget(SgtSimpleOrbit planetOrbit, float desiredDistanceFromTarget)
        {
            _TravelTarget.transform.SetParent(Target);

            //calculate point in space where the camera should be located
            Vector3 lcameraTransform;

            if (_GoToOppositeSide)
            {
                // Negating the local offset mirrors the last travel point through the target, e.g.
                // (0, 0, -5) becomes (0, 0, 5).
                lcameraTransform = -_TravelTarget.transform.localPosition;
            }
            else
            {
                _TravelTarget.transform.SetParent(Target);
                // Reset to the world origin; if the maths below produces NaN the point stays
                // there.
                _TravelTarget.transform.position = Vector3.zero;
                var sunPosition = MenuController.Instance.SolarSystem.Find("Sun").position;
                lcameraTransform = new Vector3();
                var hypotenuse = Vector3.Distance(sunPosition, Target.position);
                // theta = pi/2 - asin(dy / h), so cos(theta) = dy / h and sin(theta) is the
                // horizontal share of the Sun-to-target distance h.
                var theta = Mathf.PI - (Mathf.PI / 2f + Mathf.Asin((Target.position.y - sunPosition.y) / hypotenuse));
                lcameraTransform.y += Mathf.Cos(theta) * desiredDistanceFromTarget;
                var adjacentDistance =
                    Mathf.Sqrt(Mathf.Pow(sunPosition.x - Target.position.x, 2f) +
                               Mathf.Pow(sunPosition.z - Target.position.z, 2f));
                var oppositeDist = Mathf.Sin(theta) * desiredDistanceFromTarget;
                var ratio = oppositeDist / adjacentDistance;
                // Worked example: Sun at origin, target at (100, 0, 0), distance 10: h = 100, dy =
                // 0, so the y offset is 0, opposite 10, adjacent 100, ratio 0.1 and x = -10,
                // giving the point (90, 0, 0), 10 units toward the Sun.
                lcameraTransform.x = -Target.position.x * ratio;
                lcameraTransform.z = -Target.position.z * ratio;
                lcameraTransform += Target.position;

                // Leaving the Sun adds a delay of -1.5 s when the menu is moving from start, else
                // none. With a 7 s travel, travel becomes 5.5 and elapsed starts at -1.5, so the
                // camera waits 1.5 s and then moves over 5.5 s.
                if (_LastTarget.name == "Sun")
                {
                    _TimeDelay = 1.5f;
                    _TimeDelay = MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>()
                        .MovingFromStart
                        ? -_TimeDelay
                        : 0f;
                    _CurrentTravelTime += _TimeDelay;
                    _ElapsedTime += _TimeDelay;
                }

                MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().ExpandOrbits();
            }

            // Rebuilt so the curve ends at the possibly changed travel time.
            AnimCurve = AnimationCurve.EaseInOut(0f, 0f, _CurrentTravelTime, 1f);
            // NaN arises for example when the target sits at the Sun's position, since h is then
            // zero; the point is then not assigned.
            if (!float.IsNaN(lcameraTransform.x))
            {
                if (_GoToOppositeSide)
                {
                    _TravelTarget.transform.localPosition = lcameraTransform;
                }
                else
                {
                    _TravelTarget.transform.position = lcameraTransform;
                }
            }

            // A previous FixTargetRotate is stopped before a new one starts.
            if (_RotateRoutineIsRunning)
            {
                StopCoroutine(_TravelAid);
            }

            //Spawn a coroutine to fix the Target's rotation while switching
            var targetOrbitPeriod = planetOrbit.Period == 0 ? 0f : (360f / planetOrbit.Period);
            // Periods become degrees per second, 360 / Period, e.g. 3600 gives 0.1; a zero period
            // gives 0 instead of dividing by zero.
            var targetRotationPeriod = 0f;
            if (Target.GetComponent<SgtRotate>())
            {
                targetRotationPeriod = Target.GetComponent<SgtRotate>().Period == 0
                    ? 0f
                    : (360f / Target.GetComponent<SgtRotate>().Period);
            }

            // The handle is kept in _TravelAid so it can be stopped later.
            _TravelAid = FixTargetRotate(targetOrbitPeriod, targetRotationPeriod);
            StartCoroutine(_TravelAid);

            return _TravelTarget.transform;
        }

        /// <summary>
        /// Wraps once by 360 and then clamps: 370 becomes 10, -400 becomes -40, and 100 is clamped
        /// to 80 with the default limits.
        /// </summary>
        private float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360)
            {
                angle += 360;
            }

            if (angle > 360)
            {
                angle -= 360;
            }

            return Mathf.Clamp(angle, min, max);
        }

        /// <summary>
        /// Keeps the camera out of geometry between it and its goal, using rays that skip the
        /// MiniMap and UI layers. A hit between the camera and the desired position that is not
        /// Terrain moves the camera 2 units above the hit and aims it at the clip target. Otherwise
        /// rays between the clip target and the desired position, both ways, decide whether
        /// something sits in between; then a vertical ray from far above lifts the camera onto what
        /// it hits.
        /// </summary>
        private void HandleClipping()
        {
            // With a SphereCollider the collider's world centre is used, otherwise the pivot.
            var clipPosition = _ClipTarget.GetComponent<SphereCollider>()
                ? _ClipTarget.TransformPoint(_ClipTarget.GetComponent<SphereCollider>().center)
                : _ClipTarget.position;

            if (Physics.Linecast(transform.position, _DesiredPosition, out var rayHitInfoCameraPath, _RaycastLayerMask))
            {
                // Terrain hits are left to the surface check in LateUpdate and the rays below;
                // this early exit leaves _IsClipping unchanged.
                if (!rayHitInfoCameraPath.transform.CompareTag("Terrain")) 
                {
                    transform.position = rayHitInfoCameraPath.point + Vector3.up * 2f;
                    transform.LookAt(_ClipTarget.position);
                    Debug.DrawLine(transform.position, _ClipTarget.position, Color.red);
                    return;
                }
            }

            // Rays in both directions between the clip target and the desired position find the
            // nearest surface from each end.
            if (Physics.Linecast(clipPosition, _DesiredPosition, out var rayHitInfoFormALine,
                    _RaycastLayerMask)) //fire a ray that ignores terrain, fire another ray at low height that reaches terrain
            {
                if (Physics.Linecast(_DesiredPosition, clipPosition, out var rayHitInfoToALine, _RaycastLayerMask))
                {
                    var relativePosition = Quaternion.LookRotation(_DesiredPosition - clipPosition);
                    // With a centre of mass the first ray can hit the body the helper belongs to;
                    // it is stepped 0.01 past that hit and recast toward the camera until it hits
                    // something else. If nothing is hit the path is clear and the method returns
                    // after clearing _IsClipping, unless a mesh clip is active.
                    while (_UsingCenterOfMass &&
                           rayHitInfoFormALine.transform ==
                           _ClipTarget.parent) //we're using center of mass and ray hits the Target, not the ground clipping
                    {
                        //do another linecast from the center of mass position to the same line as last time
                        if (!Physics.Linecast(
                                rayHitInfoFormALine.point + relativePosition * Vector3.forward * 0.01f, transform.position,
                                out rayHitInfoFormALine, _RaycastLayerMask))
                        {
                            Debug.DrawLine(_ClipTarget.position, transform.position);
                            if (_IsClipping && !_IsMeshClipping)
                            {
                                _IsClipping = false;
                            }

                            return;
                        }
                    }

                    // A ray from 0.01 beyond the first hit onward to the desired position reports
                    // whether more geometry follows.
                    var bIntersected = Physics.Linecast(
                        rayHitInfoFormALine.point + relativePosition * Vector3.forward * 0.01f, _DesiredPosition,
                        out var meshClipCheck, _RaycastLayerMask);

                    if ((rayHitInfoToALine.transform != _ClipTarget || rayHitInfoFormALine.transform != transform)
                        && !_UsingCenterOfMass
                        || (_UsingCenterOfMass && rayHitInfoToALine.transform != _ClipTarget.parent)
                        || rayHitInfoFormALine.transform != transform)
                    {
                        Debug.DrawLine(transform.position, clipPosition, Color.yellow);
                        // The vertical probe runs when the two rays hit different objects, when
                        // their hits lie within 0.01 of each other, or when the follow-up ray hit
                        // something.
                        if (rayHitInfoFormALine.transform != rayHitInfoToALine.transform || Vector3.Distance(rayHitInfoFormALine.point, rayHitInfoToALine.point) < 0.01f || bIntersected)
                        {
                            // Ray from 100000 units above the desired point straight down; on a
                            // hit the camera is put 2 units above it unless it is a mesh collider,
                            // and clipping is reported either way.
                            if (Physics.Linecast(_DesiredPosition + Vector3.up * 100000f, _DesiredPosition,
                                    out var rayHit,
                                    _RaycastLayerMask))
                            {
                                if (!rayHit.transform.GetComponent<MeshCollider>())
                                {
                                    transform.position = rayHit.point + Vector3.up * 2f;
                                }

                                _IsClipping = true;
                                return;
                            }
                            else
                            {
                                Debug.DrawLine(transform.position, clipPosition, Color.red);
                                if (bIntersected)
                                {
                                    Debug.DrawLine(meshClipCheck.point, transform.position, Color.magenta);
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.DrawLine(_ClipTarget.position, transform.position);
                    }
                }
                else
                {
                    Debug.DrawLine(_ClipTarget.position, transform.position);
                }
            }
            else
            {
                Debug.DrawLine(_ClipTarget.position, transform.position);
            }

            // Falling through means no clip this frame, so the flag is cleared unless the surface
            // check pinned the camera.
            if (_IsClipping && !_IsMeshClipping)
            {
                _IsClipping = false;
            }
        }

        /// <summary>
        /// Ends a switch, and runs on every geo-locked frame too. When not clipping, rotation and
        /// both distances are read off the current pose, so the next frame's desired position
        /// equals where the camera already is and nothing jumps. The pan offset is cleared,
        /// FixTargetRotate is stopped in the solar system, and the travel helper is detached from
        /// the old target.
        /// </summary>
        private void CheckIfFinishedSwitchingTarget()
        {
            SwitchingToNewTarget = false;
            _TravelInstantly = false;
            _GoToOppositeSide = false;
            _ElapsedTime = 0f;
            _TimeDelay = 0f;

            //if no clipping is taking place, finish slerping to new rotation
            if (!_IsClipping && Target.position - transform.position != Vector3.zero)
            {
                // LookRotation needs the non-zero direction checked above.
                _Rotation = Quaternion.LookRotation(Target.position - transform.position);
                _CurrentRotation = _Rotation;
                _DesiredRotation = Quaternion.LookRotation(Target.position - transform.position);
                _CurrentDistance =
                    Vector3.Distance(transform.position, Target.position); //Initializes camera desired distance
                DesiredDistance = Vector3.Distance(transform.position, Target.position);
            }

            _XDegree = transform.position.x - Target.position.x;
            _YDegree = transform.position.y - Target.position.y;

            _XDegree = transform.position.x - _CameraTarget.position.x;
            _YDegree = transform.position.y - _CameraTarget.position.y;
            // A new target starts centred with no pan.
            TargetOffset = new Vector3();

            if (MenuController.InSolarSystem && _RotateRoutineIsRunning)
            {
                StopCoroutine(_TravelAid);
                _RotateRoutineIsRunning = false;
            }

            // Unparenting keeps the helper from following the previous target.
            _TravelTarget.transform.SetParent(null);
            CompletedTravel = true;
        }


        /// <summary>
        /// Ignored during travel. Stops a running coordinate flight, drops the geo-lock and opens
        /// the solar system menu.
        /// </summary>
        public void SolarSystemMenuBackButton()
        {
            if (!CompletedTravel)
            {
                return;
            }

            if (_IsPlanetTravelRunning)
            {
                StopCoroutine(_PlanetTravel);
            }

            if (_IsGeoLocked)
            {
                _IsGeoLocked = false;
            }

            MenuController.Instance.OpenMenu(MenuController.SolarSystemMenu);
        }

        /// <summary>
        /// The flag is set before SetTarget, so SwitchingToNewTarget stays false, the travel time
        /// is 0.1 s and the start position equals the destination; LateUpdate then jumps
        /// _CurrentDistance to DesiredDistance and clears the flag.
        /// </summary>
        public void SetInstantTarget(Transform newTarget)
        {
            _TravelInstantly = true;
            SetTarget(newTarget);
        }

        /// <summary>
        /// Picks a new target and prepares what LateUpdate needs to reach it: guards against busy
        /// or invalid calls, per-body visual adjustments (Jupiter video, Mars moons, Deimos and
        /// Phobos scale, asteroid belt), target size and travel time by kind of body, zoom limits
        /// and a destination, the clip target, and colliders to disable on the way. Reselecting the
        /// Sun does nothing after CompletedTravel is cleared; the next non-switching frame of
        /// LateUpdate sets it again.
        /// </summary>
        public void SetTarget(Transform newTarget, bool allowEclipsing = false)
        {
            if (!CompletedTravel && !IOController.Player.IsLaunching)
            {
                return;
            }

            // In surface scenes the current target is not reselected.
            if ((MenuController.InSurfaceScene) && newTarget == Target)
            {
                return;
            }

            // Objects carrying SpaceObjectMarker cannot be targeted.
            if (newTarget.GetComponent<SpaceObjectMarker>())
            {
                return;
            }

            CompletedTravel = false;

            //if a new target has been set and isn't the same as the already existing
            if (Target == null || !(Equals(Target, newTarget)) || (Equals(Target, newTarget) && !Target.name.Equals("Sun")))
            {
                // Opposite-side travel needs allowEclipsing, the same target reselected, and the
                // solar system or deep space.
                if (Target)
                {
                    _GoToOppositeSide = allowEclipsing && Equals(Target, newTarget) &&
                                       (MenuController.InSolarSystem || MenuController.InDeepSpace);
                }

                // The centre-of-mass helper goes back under the camera with zero offset on every
                // switch; only rigidbody space objects pull it under the target below.
                _TargetCentOfMass.transform.parent = transform;
                _TargetCentOfMass.name = transform.name + " COM";
                _UsingCenterOfMass = false;
                _TargetCentOfMass.transform.localPosition = Vector3.zero;

                // Without a previous target, or for instant switches, no travel animation runs.
                SwitchingToNewTarget = Target != null && !_TravelInstantly;

                _StartingCamPosition = transform.position;

                if (MenuController.InDeepSpace && newTarget.name.Equals("Sun"))
                {
                    // Fade speed toward the Sun in deep space: 4.5 when coming from the MilkyWay,
                    // otherwise 3.5.
                    Camera.main.GetComponent<SceneController>().FadeSpeed =
                        Target.name.Equals("MilkyWay") ? 4.5f : 3.5f;
                }

                _LastTarget = Target;
                _ElapsedTime = 0f;
                _IsPlanet = false;

                Target = newTarget;
                _IsGeoLocked = false; //if geo was alocked, unlock

                SGT_Planet planetTarget = Target.GetComponent<SGT_Planet>();
                SGT_GasGiant gasGiantTarget = Target.GetComponent<SGT_GasGiant>();
                SgtSimpleOrbit planetOrbit = Target.GetComponent<SgtSimpleOrbit>();

                //Open menu if we are going towards the Sun
                if (Target.name.Equals("Sun") && MenuController.InSolarSystem)
                {
                    MenuController.SolarSystemMenuController.RestoreOrbitLines();
                    MenuController.Instance.OpenMenu(MenuController.SolarSystemMenu);
                    MenuController.SolarSystemMenuController.ResetIcons();
                }
                else if (MenuController.InSolarSystem)
                {
                    MenuController.SolarSystemMenuController.FadeOrbitLines();
                    MenuController.SolarSystemMenuController.ResetIcons();
                }

                // Jupiter's video plays while it is targeted; it is paused when leaving Jupiter
                // for the Sun or for a body whose orbit centre is not Jupiter, so switching to its
                // moons keeps it playing.
                if (Target.name == "Jupiter" && Target.GetComponentInChildren<PlayVideoMaterial>().IsPaused)
                {
                    Target.GetComponentInChildren<PlayVideoMaterial>().IsPaused = false;
                }
                else if (_LastTarget != null && _LastTarget.name == "Jupiter")
                {
                    if (Target.name == "Sun" || (planetOrbit.Center != null && planetOrbit.Center.name != "Jupiter"))
                    {
                        _LastTarget.GetComponentInChildren<PlayVideoMaterial>().IsPaused = true;
                    }
                }

                // Moons orbiting Mars are scaled up tenfold on arrival and back by 0.1 when left,
                // e.g. 0.5 becomes 5 and returns to 0.5; the sphere collider follows the radius.
                if (planetOrbit && planetOrbit.Center.name.Equals("Mars") && planetTarget != null)
                {
                    planetTarget.SurfaceRadius *= 10f;
                    planetTarget.transform.GetComponent<SphereCollider>().radius = planetTarget.SurfaceRadius;
                }

                if (_LastTarget != null)
                {
                    var lastPlanetOrbit = _LastTarget.GetComponent<SgtSimpleOrbit>();
                    if (lastPlanetOrbit && lastPlanetOrbit.Center.name.Equals("Mars"))
                    {
                        _LastTarget.GetComponent<SGT_Planet>().SurfaceRadius *= 0.1f;
                        _LastTarget.GetComponent<SphereCollider>().radius = _LastTarget.GetComponent<SGT_Planet>().SurfaceRadius;
                    }
                }

                if (MenuController.InSolarSystem)
                {
                    // Deimos and Phobos are scaled to 7.5 when heading to the Sun, Deimos to 30
                    // when it is the target, and both reset to 1 for any other target.
                    if (Target.name.Equals("Sun"))
                    {
                        SolarSystemController.GetPlanet("Deimos").localScale = new Vector3(7.5f, 7.5f, 7.5f);
                        SolarSystemController.GetPlanet("Phobos").localScale = new Vector3(7.5f, 7.5f, 7.5f);
                    }
                    else if (Target.name.Equals("Deimos"))
                    {
                        Target.localScale = new Vector3(30f, 30f, 30f);
                    }
                    else
                    {
                        SolarSystemController.GetPlanet("Deimos").localScale = Vector3.one;
                        SolarSystemController.GetPlanet("Phobos").localScale = Vector3.one;
                    }

                    if (Target.name.Equals("Ceres"))
                    {
                        var asteroidRingsCeres = SolarSystemController.GetPlanet("AsteroidBelt")
                            .GetComponent<SGT_AsteroidRing>();

                        if (asteroidRingsCeres)
                        {
                            // For Ceres the belt is tilted to 5.78 degrees on z and centred on
                            // Ceres' orbit radius, divided by DistanceRadiusRatio unless orbits
                            // are expanded, with width and height 2000.
                            var lRot = asteroidRingsCeres.transform.rotation.eulerAngles;
                            asteroidRingsCeres.transform.rotation = Quaternion.Euler(lRot.x, lRot.y, 5.78f);
                            if (MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().IsOrbitExpanded)
                            {
                                asteroidRingsCeres.RingRadius = Target.GetComponent<SgtSimpleOrbit>().Radius;
                            }
                            else
                            {
                                asteroidRingsCeres.RingRadius = Target.GetComponent<SgtSimpleOrbit>().Radius *
                                                                (1f / PlanetConfiguration.SolarSystem()
                                                                    .DistanceRadiusRatio);
                            }

                            asteroidRingsCeres.RingWidth = 2000f;
                            asteroidRingsCeres.RingHeight = 2000f;
                        }
                    }
                    else
                    {
                        var asteroidRings =
                            SolarSystemController.GetPlanet("AsteroidBelt").GetComponent<SGT_AsteroidRing>();
                        if (asteroidRings)
                        {
                            //reset rotation
                            asteroidRings.transform.rotation = Quaternion.Euler(0, 0, 0);
                            // For all other targets the belt is reset to no rotation and sized
                            // from Earth's distance: radius (earthDistance / ratio × 2.7 + sun
                            // term) × scale, where scale is 1 for the Sun and 1 /
                            // DistanceRadiusRatio otherwise. Example: earthDistance 1000, ratio 10
                            // and sun term 5 give 275 for the Sun and 27.5 for other targets.
                            var earthDistance = PlanetConfiguration.SolarSystem().FindPlanet("Earth").Distance;
                            var distanceRatio = PlanetConfiguration.SolarSystem().DistanceRadiusRatio;
                            var sunInSystemRadius = PlanetConfiguration.SolarSystem().SolarStar.Radius /
                                                    PlanetConfiguration.SolarSystem().PlanetRadiusRatio / 10f;
                            var targetDistance = (1f / PlanetConfiguration.SolarSystem().DistanceRadiusRatio);
                            if (Target.name.Equals("Sun"))
                            {
                                targetDistance = 1f;
                            }

                            asteroidRings.RingRadius =
                                (earthDistance / distanceRatio * 2.7f + sunInSystemRadius) * targetDistance;
                            asteroidRings.RingWidth =
                                (earthDistance / distanceRatio * 1.2f + sunInSystemRadius) * targetDistance;
                            asteroidRings.RingHeight =
                                (earthDistance / distanceRatio * 1.4f) * targetDistance;
                        }
                    }
                }

                if (planetTarget != null) //target is a planet
                {
                    SgtSimpleOrbit lTargetOrbit = planetOrbit;
                    // Arriving at a planet turns on its orbit line.
                    lTargetOrbit.OrbitalLine = true;
                    _IsPlanet = true;
                    // Travel time: _OppositeTravelTime for the opposite-side move, 0.1 s for
                    // instant switches, else TravelTime.
                    if (_GoToOppositeSide)
                    {
                        _CurrentTravelTime = _OppositeTravelTime;
                    }
                    else
                    {
                        _CurrentTravelTime = _TravelInstantly ? 0.1f : TravelTime;
                    }

                    var moonSizeMultiplier = 1f;
                    //Fix camera from not rendering terrain
                    if (lTargetOrbit.IsMoon && !lTargetOrbit.Center.name.Contains("Mars"))
                    {
                        // Moons not orbiting Mars: if the radius is below 10 and |Period / radius|
                        // / 1000 is at least MOONCAMERAJITTERFACTOR, the multiplier is that
                        // quotient / 1200 × max(1 / radius, 2). Example: radius 1 and Period
                        // 2400000 give 2400, so 2 × 2 = 4, and the radius grows to 4 over the
                        // travel. Otherwise a radius below 3 is multiplied by 40.
                        if (!(planetTarget.SurfaceRadius >= 10) && !(Mathf.Abs( lTargetOrbit.Period / planetTarget.SurfaceRadius) / 1000 <
                                                                  MOONCAMERAJITTERFACTOR))
                        {
                            moonSizeMultiplier = Mathf.Abs(lTargetOrbit.Period / planetTarget.SurfaceRadius) / 1000f /
                                                 MOONCAMERAJITTERFACTOR;
                            moonSizeMultiplier *= Mathf.Clamp(1f / planetTarget.SurfaceRadius, 2, float.PositiveInfinity);
                            StartCoroutine(SmoothMoonRadiusChange(planetTarget,
                                planetTarget.SurfaceRadius * moonSizeMultiplier, _CurrentTravelTime));
                            planetTarget.GetComponent<SphereCollider>().radius = planetTarget.SurfaceRadius;
                        }
                        else if (planetTarget.SurfaceRadius < 3)
                        {
                            moonSizeMultiplier = 40f;
                            StartCoroutine(SmoothMoonRadiusChange(planetTarget,
                                planetTarget.SurfaceRadius * moonSizeMultiplier, _CurrentTravelTime));
                        }
                    }

                    // Diameter of the enlarged body, doubled again below: radius 1 × 4 × 2 = 8,
                    // then 16.
                    _TargetSize = planetTarget.SurfaceRadius * moonSizeMultiplier * 2f;
                }
                else if (gasGiantTarget != null)
                {
                    // Gas giants are sized by their atmosphere diameter and travel like planets.
                    _TargetSize = gasGiantTarget.AtmosphereRadius * 2.0f; //double the size of the target
                    _IsPlanet = true; //target properties are overriden by gas giant
                    if (_GoToOppositeSide)
                    {
                        _CurrentTravelTime = _OppositeTravelTime;
                    }
                    else
                    {
                        _CurrentTravelTime = _TravelInstantly ? 0.1f : TravelTime;
                    }
                }
                else //target is an asteroid
                {
                    // Other bodies: renderer bounds diagonal × 1.4 unless the renderer is a
                    // LineRenderer, else the sum of the scale components; in the launch scene the
                    // previous size is kept.
                    if (!MenuController.InLaunchScene)
                    {
                        var r = Target.GetComponent<Renderer>();
                        if (r && !(r is LineRenderer))
                        {
                            _TargetSize = r.bounds.size.magnitude * 1.4f; //bounds work with stations and moons
                        }
                        else
                        {
                            _TargetSize = Target.localScale.x + Target.localScale.y +
                                          Target.localScale.z; //for asteroids, ships
                        }
                    }

                    // Space objects with a Rigidbody use the centre-of-mass helper; parenting it
                    // here selects that branch below.
                    if (Target.GetComponent<SpaceObjectComponent>() && Target.GetComponent<Rigidbody>())
                    {
                        _TargetCentOfMass.transform.SetParent(Target);
                    }

                    // The Sun is treated as a planet, so its travel ends exactly on the chosen
                    // marker.
                    _IsPlanet = Target.name == "Sun"; //with Sun, we deal with it as a planet

                    if (_TravelInstantly)
                    {
                        _CurrentTravelTime = 0.1f;
                    }
                    else
                    {
                        // The Sun travels for the full TravelTime unless in deep space coming from
                        // somewhere other than the MilkyWay; everything else takes half, e.g. 7
                        // becomes 3.5.
                        _CurrentTravelTime = _IsPlanet &&
                                             (!MenuController.InDeepSpace || _LastTarget.name.Equals("MilkyWay"))
                            ? TravelTime
                            : TravelTime / 2;
                    }
                }

                // Leaving a moon whose orbit centre is neither Mars nor Earth restores its radius
                // from MoonConfiguration: values above 10 are divided by PlanetRadiusRatio,
                // smaller ones are used as they are, and the sphere collider is resized to match.
                if ((_LastTarget != null) && _LastTarget.GetComponent<SGT_Planet>() != null &&
                    !_LastTarget.GetComponent<SgtSimpleOrbit>().Center.name.Equals("Mars") &&
                    !_LastTarget.GetComponent<SgtSimpleOrbit>().Center.name.Equals("Earth") &&
                    _LastTarget.GetComponent<SgtSimpleOrbit>().IsMoon)
                {
                    _LastTarget.GetComponent<SGT_Planet>().SurfaceRadius = MoonConfiguration.Moons()
                        .FindMoonByName(_LastTarget.name).Radius > 10f
                        ? MoonConfiguration.Moons().FindMoonByName(_LastTarget.name).Radius /
                          PlanetConfiguration.SolarSystem().PlanetRadiusRatio
                        : MoonConfiguration.Moons().FindMoonByName(_LastTarget.name).Radius;
                    if (_LastTarget.GetComponent<SphereCollider>())
                    {
                        _LastTarget.GetComponent<SphereCollider>().radius =
                            _LastTarget.GetComponent<SGT_Planet>().SurfaceRadius;
                    }
                }

                // Every kind of target is doubled here, so a planet's size ends up four times its
                // radius times the moon multiplier.
                _TargetSize *= 2f; //increase the target size to match the bounds

                //Zoom in on planets, stations, etc
                if (!_GoToOppositeSide)
                {
                    // Bodies with a planet, gas giant or orbit component: min = size / (5 -
                    // MinZoomRange), max = size × MaxZoomRange / 4; size 16 with the defaults
                    // gives about 5.33 and 80. Earth in the solar system then travels to halfway
                    // between the minimum and the size, (5.33 + 16) / 2 ≈ 10.67; other bodies to a
                    // distance equal to the size.
                    if (planetTarget || gasGiantTarget || planetOrbit) //target = planet, station or moon
                    {
                        //set max and min distance a player can go when zooming in on target
                        ZoomMinDistance = _TargetSize / (5f - MinZoomRange);
                        ZoomMaxDistance = _TargetSize * (MaxZoomRange / 4f);

                        // With expanded orbits Earth and Mars get their maximum zoom from their
                        // moons' distance instead.
                        if (MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().IsOrbitExpanded)
                        {
                            SetEarthMarsZoomDistance();
                        }

                        //get target offset
                        _CameraTarget = Target.name.Contains("Earth") && MenuController.InSolarSystem
                            ? CalcCameraTarget(planetOrbit, (ZoomMinDistance + _TargetSize) / 2)
                            : CalcCameraTarget(planetOrbit, _TargetSize);

                        // For instant switches the start position is set to the destination, so no
                        // Slerp distance remains.
                        if (_TravelInstantly)
                        {
                            _StartingCamPosition = _CameraTarget.position;
                        }
                    }
                    else if (Target.name == "Sun" && !MenuController.InDeepSpace) //target is the Sun
                    {
                        //set max and min distance a player can go when zooming in on target
                        ZoomMinDistance = 2.2f * ((Target.localScale.x + Target.localScale.y + Target.localScale.z) / 3);
                        // The Sun outside deep space: limits are 2.2 and 135 times its mean scale,
                        // e.g. 22 and 1350 for scale 10; the camera goes to its CameraHomePosition
                        // sibling and the orbits contract.
                        ZoomMaxDistance = 135f * ((Target.localScale.x + Target.localScale.y + Target.localScale.z) / 3);

                        _CameraTarget = Target.parent.Find("CameraHomePosition");

                        if (_TravelInstantly)
                        {
                            _StartingCamPosition = _CameraTarget.position;
                        }

                        if (!MenuController.InDeepSpace)
                        {
                            MenuController.SolarSystemMenu.GetComponent<SolarSystemMenuController>().ContractOrbits();
                        }
                    }
                    else //target is galaxy or system
                    {
                        // In deep space the MilkyWay and Sun are sized by the distance from their
                        // camera marker, zoom between size - 20 and size + 90, and travel exactly
                        // onto that marker since _IsPlanet is set.
                        if ((Target.name == "MilkyWay" || Target.name == "Sun") && MenuController.InDeepSpace) //display
                        {
                            _TargetSize = Target.name == "MilkyWay"
                                ? Vector3.Distance(
                                    MenuController.Instance.GalaxySystem.Find("CameraHomePosition").position,
                                    Target.position)
                                : Vector3.Distance(
                                    MenuController.Instance.GalaxySystem.Find("CameraSunPosition").position,
                                    Target.position);
                            //set max and min distance a player can go when zooming in on target
                            ZoomMinDistance = _TargetSize - 20f;
                            ZoomMaxDistance = _TargetSize + 90f;

                            _CameraTarget = Target.name == "MilkyWay"
                                ? MenuController.Instance.GalaxySystem.Find("CameraHomePosition")
                                : MenuController.Instance.GalaxySystem.Find("CameraSunPosition");

                            if (_TravelInstantly)
                            {
                                _StartingCamPosition = _CameraTarget.position;
                            }

                            _IsPlanet = true;
                        }
                        else if (Target.GetComponent<SGT_Star>()) //system target is a star
                        {
                            //set max and min distance a player can go when zooming in on target
                            ZoomMinDistance = Camera.main.nearClipPlane * 2.5f;
                            // Stars: the minimum is 2.5 times the main camera's near clip plane
                            // and the maximum 15 times the size; the camera travels toward the
                            // star itself and stops _TargetSize short of it.
                            ZoomMaxDistance = _TargetSize * 15f;

                            //we need a smoother rotation when stars are close
                            _CameraTarget = Target;
                            if (_TravelInstantly)
                            {
                                _StartingCamPosition = _CameraTarget.position;
                            }

                            AnimCurve = AnimationCurve.EaseInOut(0f, 0f, _CurrentTravelTime, 1f);
                        }
                        else
                        {
                            if (!MenuController.InLaunchScene)
                            {
                                //set max and min distance a player can go when zooming in on target
                                ZoomMinDistance = _TargetSize / 5f * MinZoomRange;
                                // Generic bodies outside the launch scene: min = size / 5 ×
                                // MinZoomRange and max = min × MaxZoomRange, e.g. size 10 gives 4
                                // and 80.
                                ZoomMaxDistance = ZoomMinDistance * MaxZoomRange;
                            }

                            if (_TargetCentOfMass.transform.parent ==
                                Target) //Focus on Center of Mass for Ships and Asteroids
                            {
                                // The kinematic flag is cleared around ResetCenterOfMass and
                                // restored after it.
                                var isKinematic = Target.GetComponent<Rigidbody>().isKinematic;
                                if (isKinematic)
                                {
                                    Target.GetComponent<Rigidbody>().isKinematic = !isKinematic;
                                }

                                Target.GetComponent<Rigidbody>().ResetCenterOfMass();
                                _TargetCentOfMass.transform.localPosition =
                                    Target.GetComponent<Rigidbody>().centerOfMass;

                                // The local centre of mass is multiplied per axis by the helper's
                                // local scale.
                                _TargetCentOfMass.transform.localPosition =
                                    new Vector3(
                                        _TargetCentOfMass.transform.localPosition.x *
                                        _TargetCentOfMass.transform.localScale.x,
                                        _TargetCentOfMass.transform.localPosition.y *
                                        _TargetCentOfMass.transform.localScale.y,
                                        _TargetCentOfMass.transform.localPosition.z *
                                        _TargetCentOfMass.transform.localScale.z);

                                // Size is four times the centre-of-mass height, clamped to 2..60
                                // times the mean scale: mean scale 1 and height 3 give 12, so zoom
                                // spans 12 / 5 × 2 = 4.8 to 12 / 5 × 20 = 48.
                                _TargetSize = Mathf.Clamp(_TargetCentOfMass.transform.localPosition.y * 4f,
                                    2f * ((Target.localScale.x + Target.localScale.y + Target.localScale.z) / 3),
                                    60f * ((Target.localScale.x + Target.localScale.y + Target.localScale.z) / 3));
                                if (!MenuController.InLaunchScene)
                                {
                                    //set max and min distance a player can go when zooming in on target
                                    ZoomMinDistance = _TargetSize / 5f * MinZoomRange;
                                    ZoomMaxDistance = _TargetSize / 5f * MaxZoomRange;
                                }


                                _TargetCentOfMass.name = _TargetCentOfMass.transform.parent.name + " COM";
                                _TargetCentOfMass.transform.rotation = Quaternion.identity;
                                _CameraTarget = _TargetCentOfMass.transform;

                                if (_TravelInstantly)
                                {
                                    _StartingCamPosition = _CameraTarget.position;
                                }

                                // From here on clipping uses the helper, and HandleClipping steps
                                // past hits on the body it belongs to.
                                _UsingCenterOfMass = true;
                                Target.GetComponent<Rigidbody>().isKinematic = isKinematic;
                            }
                            else
                            {
                                _CameraTarget = planetOrbit != null ? CalcCameraTarget(planetOrbit, _TargetSize) : Target;

                                if (_TravelInstantly)
                                {
                                    _StartingCamPosition = _CameraTarget.position;
                                }
                            }
                        }
                    }

                    // Clipping is measured from the centre-of-mass helper when used, otherwise
                    // from Target.
                    _ClipTarget = _UsingCenterOfMass
                        ? _CameraTarget
                        : Target; //make sure clipping ray hits closer CameraTarget

                    //Turn off colliders between the camera and the selected Target (so camera doesn't clip when switching)
                    if (MenuController.InSolarSystem)
                    {
                        // Every collider on the straight line from the camera to the clip target,
                        // within the camera's culling mask and including triggers, is disabled and
                        // remembered so the travel is not blocked; LateUpdate re-enables them
                        // afterwards.
                        var hits = Physics.RaycastAll(transform.position, (_ClipTarget.position - transform.position).normalized,
                            Vector3.Distance(_ClipTarget.position, transform.position),
                            GetComponent<Camera>().cullingMask, QueryTriggerInteraction.Collide);
                        for (var index = 0; index < hits.Length; index++)
                        {
                            _TransitionColliders.Add(hits[index].collider);
                            hits[index].collider.enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops any running coordinate flight, then converts coordinates[0] and coordinates[1]
        /// with DesiredDistance through UtilityMethods.CoordinatesToPosition into a point that
        /// RotatePlanet treats as local to Target.
        /// </summary>
        public void SetToCoordinate(float[] coordinates)
        {
            if (_IsPlanetTravelRunning)
            {
                StopCoroutine(_PlanetTravel);
                _IsPlanetTravelRunning = false;
            }

            var lcoordinateOffset =
                UtilityMethods.CoordinatesToPosition(coordinates[0], coordinates[1], DesiredDistance);
            _PlanetTravel = RotatePlanet(lcoordinateOffset);
            StartCoroutine(_PlanetTravel);
        }

        public void SetToCountry(Country desiredCountry)
        {
            // Only works while Earth is targeted; other targets ignore the call. Bounds are parsed
            // with the invariant culture, so '.' is the decimal separator.
            if (Target.name == "Earth")
            {
                // Latitude is the box's midpoint, e.g. North 10 and South -20 give -5.
                var latitude = (float.Parse(desiredCountry.North, CultureInfo.InvariantCulture) + float.Parse(desiredCountry.South, CultureInfo.InvariantCulture)) / 2;
                float longitude;
                // A box with east negative and west positive crosses the date line. The midpoint
                // is then taken across the date line and wrapped back into -180..180.
                longitude = Mathf.Sign(float.Parse(desiredCountry.East, CultureInfo.InvariantCulture)) != Mathf.Sign(float.Parse(desiredCountry.West, CultureInfo.InvariantCulture)) && float.Parse(desiredCountry.East, CultureInfo.InvariantCulture) < 0
                    ? (float.Parse(desiredCountry.West, CultureInfo.InvariantCulture) + float.Parse(desiredCountry.East, CultureInfo.InvariantCulture) + 360f) / 2
                    : (float.Parse(desiredCountry.East, CultureInfo.InvariantCulture) + float.Parse(desiredCountry.West, CultureInfo.InvariantCulture)) / 2;
                // Example: West 170 and East -160 give (170 - 160 + 360) / 2 = 185, wrapped to
                // -175; East 40 and West 20 give 30 with no wrap.
                if (longitude > 180f)
                {
                    longitude -= 360f;
                }
                SetToCoordinate(new float[] {latitude, longitude});
            }
        }

        /// <summary>
        /// True when a ray from the UI camera through the mouse position hits any collider on layer
        /// index 5; false when no UI camera is current. All hits are checked, not only the nearest.
        /// </summary>
        public bool InsideUIMenu()
        {
            if (UICamera.currentCamera == null)
            {
                return false;
            }

            var ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
            foreach (var hit in Physics.RaycastAll(ray))
            {
                if (hit.collider.gameObject.layer == 5)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The maximum zoom of Earth or Mars becomes 1.25 times the distance to Luna or Deimos,
        /// e.g. 400 gives 500; other targets keep theirs.
        /// </summary>
        public void SetEarthMarsZoomDistance()
        {
            switch (Target.name)
            {
                case "Earth":
                    ZoomMaxDistance =
                        Vector3.Distance(Target.position, MenuController.Instance.SolarSystem.Find("Moons/Luna").position) *
                        1.25f;
                    break;

                case "Mars":
                    ZoomMaxDistance = Vector3
                                          .Distance(Target.position,
                                              MenuController.Instance.SolarSystem.Find("Moons/Deimos").position) *
                                      1.25f;
                    break;
            }
        }

        /// <summary>
        /// Flies the camera to a point in Target's local space and leaves it geo-locked there. It
        /// does nothing during travel, waits for any switch to finish, then slerps between start
        /// and end over turnTime seconds (1 by default), looking at the target each frame. Working
        /// in local space carries the target's own rotation and movement along during the flight;
        /// _IsGeoLocked stays set afterwards so LateUpdate keeps the camera turning with the
        /// target.
        /// </summary>
        private IEnumerator RotatePlanet(Vector3 coordinates, float turnTime = 1)
        {
            if (!CompletedTravel)
            {
                yield break;
            }

            // Marked running before the wait, so SetToCoordinate and the back button can stop it
            // while it waits.
            _IsPlanetTravelRunning = true;
            //Ensure (somewhat) that camera will reset back to the subject
            while (SwitchingToNewTarget)
            {
                // Polls once per frame until LateUpdate's travel ends.
                yield return null;
            }

            _IsGeoLocked = true;
            var lStartPosition = Target.InverseTransformPoint(transform.position); //location of our start position
            var lEndPosition = coordinates; //location of our end position
            var lElapsedTime = 0.0f; //how much time has elapsed

            // Vector3.Slerp interpolates both direction and length, so the height above the target
            // changes smoothly too.
            while (lElapsedTime < turnTime)
            {
                //begin our lerping
                transform.position = Target.TransformPoint(
                    Vector3.Slerp(lStartPosition, lEndPosition, lElapsedTime / turnTime));
                transform.LookAt(Target);

                yield return null;
                lElapsedTime += Time.deltaTime;
            }

            // The final snap puts the camera exactly on the end point, whatever fraction the last
            // frame reached.
            transform.position = Target.TransformPoint(lEndPosition);
            transform.LookAt(Target);

            _IsPlanetTravelRunning = false;
        }

        /// <summary>
        /// Keeps _TravelTarget turning around Target while the camera travels to it. Until 55% of
        /// the travel time it rotates each frame by -targetRotationPeriod × deltaTime degrees about
        /// the axis perpendicular to the target-to-point and target-to-orbit-centre directions;
        /// then it applies the rest in one step. Example: 0.1 degrees per second and 7 s travel end
        /// the loop near 3.85 s, and the last step turns about -0.315 degrees.
        /// </summary>
        private IEnumerator FixTargetRotate(float targetOrbitPeriod, float targetRotationPeriod)
        {
            _RotateRoutineIsRunning = true;
            // Requires an SgtSimpleOrbit on Target. For the Sun the orbit centre position is read
            // once here and not refreshed.
            var lCenterPos = Target.GetComponent<SgtSimpleOrbit>().Center.position;
            while (_ElapsedTime / _CurrentTravelTime <= 0.55f)
            {
                //if target is our sun, don't bother rotating it
                if (Target.name != "Sun")
                {
                    lCenterPos = Target.GetComponent<SgtSimpleOrbit>().Center.position;
                }

                _TravelTarget.transform.RotateAround(_TravelTarget.transform.parent.position,
                    Vector3.Cross(_TravelTarget.transform.position - _TravelTarget.transform.parent.position,
                        lCenterPos - _TravelTarget.transform.parent.position),
                    -targetRotationPeriod * Time.deltaTime);
                yield return null;
            }

            //if target is our sun, don't bother rotating it
            if (Target.name != "Sun")
            {
                lCenterPos = Target.GetComponent<SgtSimpleOrbit>().Center.position;
            }

            _TravelTarget.transform.RotateAround(_TravelTarget.transform.parent.position,
                Vector3.Cross(_TravelTarget.transform.position - _TravelTarget.transform.parent.position,
                    lCenterPos - _TravelTarget.transform.parent.position),
                -targetRotationPeriod * (_CurrentTravelTime - _ElapsedTime));
            // Clearing the flag tells CalcCameraTarget and CheckIfFinishedSwitchingTarget there is
            // nothing left to stop.
            _RotateRoutineIsRunning = false;
        }

        /// <summary>
        /// Lerps a body's SurfaceRadius from its current value to toRadius over timeToLerp seconds
        /// of Time.time, resizing its SphereCollider each frame, e.g. 1 to 4 over 7 s gives 2.5 at
        /// 3.5 s. The do-while runs at least one step, and the final assignment sets the exact
        /// radius.
        /// </summary>
        private IEnumerator SmoothMoonRadiusChange(SGT_Planet lerpPlanet, float toRadius, float timeToLerp = 3f)
        {
            var lStartTime = Time.time;
            var lStartRadius = lerpPlanet.SurfaceRadius;
            do
            {
                lerpPlanet.SurfaceRadius = Mathf.Lerp(lStartRadius, toRadius, (Time.time - lStartTime) / timeToLerp);
                if (lerpPlanet.GetComponent<SphereCollider>())
                {
                    lerpPlanet.GetComponent<SphereCollider>().radius = lerpPlanet.SurfaceRadius;
                }

                yield return null;
            } while (Time.time - lStartTime < timeToLerp);

            lerpPlanet.SurfaceRadius = toRadius;
        }
    }
}
