/*
 * Runs one rocket on the launch pad as a state machine keyed on RocketStatus. Each frame, Update
 * checks the status and calls the countdown, movement, flame, camera and explosion steps, and
 * several of those steps set a new status themselves. Start first swaps this rocket for the one
 * named by the player's saved rocket id, and hands the new instance to the launch menu and the
 * camera. Flight speed comes from the time since _TakeOffTime. A success saves the object as in
 * orbit and changes scene, while an explosion removes the object, clears the player's rocket and
 * loads SolarSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BrilaRia
{
    /// <summary>
    /// Ensures a Rigidbody, which OnCollisionEnter needs on at least one of the colliding objects
    /// to report the terrain hit.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class RocketLaunchController : MonoBehaviour {

        public RocketStatusEnum RocketStatus;
        public GameObject RocketCrashExplosionPrefab;
        /// <summary>
        /// Filled in Start with every active particle system in the scene, not only this rocket's,
        /// so TakeOff plays all of them and ExplodeRocket stops all of them.
        /// </summary>
        private ParticleSystem[] _Smokes;
        private Vector3 _StartPosition;
        private bool _Exploding;
        private bool _SwitchingScene;
        private float _TakeOffDelay = 3f;
        /// <summary>
        /// Starts at 90000 and is overwritten on each RocketSet frame with now plus _TakeOffDelay.
        /// Once the status leaves RocketSet it stays fixed, and it is the zero point for the
        /// countdown, the flight speed and the camera's predicted target.
        /// </summary>
        private float _TakeOffTime = 90000;

        /// <summary>
        /// Units per second squared for MoveRocket's speed; with the defaults the speed reaches the
        /// MaxVelocity cap 600 / 50 = 12 seconds after takeoff.
        /// </summary>
        public float Acceleration = 50f;
        public float MaxVelocity = 600f;
        public bool UseForward;
        public float ChangeSceneAltitude = 4000;
        public float CrashSpeed = 260f;
        public float ExplosionScale = .5f;

        //Camera Settings
        public float ShakeDegrees = 5f;
        public Transform FlameSpawnLocation;
        public Transform FlameJetLocations;
        public GameObject FlameSpawn;
        public GameObject FlameJetSpawn;
        public int NumberOfFlames = 5;
        public int NumberOfJetFlames = 1;

        public Animator RocketLaunchTowerAnimator;

        [Space]
        [HideInInspector] public bool LensFlareOn;

        [Space, Header("Escape Module Settings")]
        public GameObject EscapeModule;
        public float EscapeModuleSpeed;
        public GameObject EscapeModuleEffects;
        public float CameraDistanceFromModule;
        /// <summary>
        /// Seconds the camera glides in SwitchViewToAir; also the look-ahead used to predict where
        /// the rocket will be when the glide ends.
        /// </summary>
        public float CameraPositionLerpTime;
        public EscapeModuleStatusEnum EscapeModuleStatus;
        public Vector3 CameraOffsetFromRocket;
        private Vector3 _CameraStartPosition;
        private float _EscapeStartTime;

        /// <summary>
        /// Stages of one launch. Update acts on every stage but MissingRocket, which
        /// SkyDomeController checks.
        /// </summary>
        public enum RocketStatusEnum
        {
            MissingRocket,
            RocketSet,
            CountDown,
            Launching,
            WaitingForEscape,
            SwitchViewToAir,
            Escaping,
            Crashing,
            Exploding,
            LaunchSuccess,
            OutOfFuel,
        }

        /// <summary>
        /// Release marks a requested ejection. The Escaping camera step acts on it once and then
        /// moves to Released, and Released makes Update lift the module every frame.
        /// </summary>
        public enum EscapeModuleStatusEnum
        {
            Attached,
            Release,
            Released,
        }

        private void Start()
        {
            _Smokes = FindObjectsOfType<ParticleSystem>();

            //Since we are at the launch scene we need to set off the rocket for testing!
            var lRocketId = IOController.Player.RocketId;

            //If its null or empty set it to the default id
            //Default id == 0 == falcon_9
            if (string.IsNullOrEmpty(lRocketId))
                lRocketId = "0";

            //Check if the id is not the same as the rocket,
            // Then load a new instance of the rocket and set the Rocket In Menu Controller to it.
            if (!lRocketId.Equals(GetComponent<SpaceObjectComponent>().SpaceObjectXML.ObjectId))
            {
                // The first saved object with a matching id is used; with no match, Start returns
                // and this rocket stays on the pad as it is.
                SpaceObject lCurrentSpaceObject = null;

                foreach (var lSpaceObject in IOController.SpaceObjectList)
                {
                    if (lSpaceObject.ObjectId.Equals(lRocketId))
                    {
                        lCurrentSpaceObject = lSpaceObject;
                        break;
                    }
                }

                if (lCurrentSpaceObject == null)
                {
                    return;
                }

                // The prefab path joins the inventory type, the Launch folder and the object type;
                // for example, inventory type A and object type B load the resource A/Launch/B.
                string lLaunchString = lCurrentSpaceObject.InventoryType + "/Launch/" + lCurrentSpaceObject.SpaceObjectType;

                // If the resource is missing, Instantiate throws on the null prefab and the error
                // is only logged; this object is still removed below, which leaves no controller
                // on the pad.
                try
                {
                    var lRocket = Instantiate((GameObject)Resources.Load(lLaunchString));
                    lRocket.GetComponent<SpaceObjectComponent>().SpaceObjectXML = lCurrentSpaceObject;
                    lRocket.transform.parent = transform.parent;
                    lRocket.transform.position = transform.position;

                    MenuController.LaunchMenuController.RocketOnPad = lRocket.GetComponent<RocketLaunchController>();
                    Camera.main.GetComponent<CameraController>().Target = lRocket.transform;
                    Camera.main.GetComponent<CameraController>().SetTarget(lRocket.transform);
                }
                catch
                {
                    Debug.LogFormat("Could not load resource: {0}", lLaunchString);
                }

                // Deactivating first keeps this object out of the rest of the frame, because
                // Destroy only takes effect at the end of the frame.
                gameObject.SetActive(false);
                Destroy(gameObject);

                Debug.Log("Loaded new rocket!");
            }
        }

        private void Update ()
        {
            // The checks are separate ifs, not else-ifs, so a status set by an earlier block is
            // handled later in the same frame; for example, CountDown turning into Launching runs
            // the launch block at once.
            if (RocketStatus == RocketStatusEnum.RocketSet)
            {
                _TakeOffTime = Time.time + _TakeOffDelay;
                MenuController.LaunchMenuController.EmergencyEjectButton.gameObject.SetActive(false);
                MenuController.LaunchMenuController.LaunchButton.gameObject.SetActive(true);
                MenuController.LaunchMenuController.Stage1Fuel.parent.gameObject.SetActive(true);
                MenuController.LaunchMenuController.Stage2Fuel.parent.gameObject.SetActive(true);
                MenuController.LaunchMenuController.NavBallSphere.parent.gameObject.SetActive(true);
            }
            if (RocketStatus == RocketStatusEnum.CountDown)
            {
                LaunchPrep();
            }
            if (RocketStatus == RocketStatusEnum.Launching)
            {
                // Launching runs these every frame, but the flame spawners clear their prefab
                // fields after the first call, so only the first frame spawns flames.
                MenuController.LaunchMenuController.QuestionController.ShowQuestion();
                if (RocketLaunchTowerAnimator)
                    RocketLaunchTowerAnimator.SetBool("FalconLaunchOn", true);
                FlameSpawner();
                FlameJetSpawner();
                MoveRocket();
                SetCamera();
            }
            if (RocketStatus == RocketStatusEnum.WaitingForEscape)
            {
                MoveRocket();
                SetCamera();
            }
            if (RocketStatus == RocketStatusEnum.SwitchViewToAir)
            {
                MoveRocket();
                SetCamera();
            }
            if (RocketStatus == RocketStatusEnum.Escaping)
            {
                MoveRocket();
                SetCamera();
            }
            if (RocketStatus == RocketStatusEnum.OutOfFuel)
            {
                // Rotate around z axis
                if (transform.localEulerAngles.z <= 180 || transform.localEulerAngles.z > 350)
                {
                    // Tips the rocket one degree per frame about its local z axis while z is
                    // between 0 and 180 or above 350, so it stops at about 181 degrees, nose down.
                    transform.Rotate(0f, 0f, 1f, Space.Self);
                }

                // Acceleration becomes CrashSpeed, but MoveRocket still multiplies it by the full
                // time since takeoff, so with the defaults the speed is at the cap once 600 / 260
                // ≈ 2.3 seconds have passed.
                Acceleration = CrashSpeed;
                MoveRocket();
                SetCamera();
            }
            if (RocketStatus == RocketStatusEnum.Exploding && !_Exploding)
            {
                _Exploding = true;
                ExplodeRocket();
            }
            if (RocketStatus == RocketStatusEnum.LaunchSuccess)
            {
                MoveRocket();
                if (!_SwitchingScene)
                {
                    _SwitchingScene = true;
                    var lXml = GetComponent<SpaceObjectComponent>().SpaceObjectXML;
                    // The object is marked in orbit and saved, and the player is saved with
                    // IsLaunching true, before the delayed scene change; _SwitchingScene keeps
                    // this to one pass while the rocket keeps climbing.
                    lXml.InOrbit = true;
                    IOController.SaveSpaceObject(lXml); // Add rocket to new scene!
                    IOController.Player.IsLaunching = true;
                    IOController.SavePlayer();
                    StartCoroutine(SceneChangeDelayForSuccessAnimation());
                }
            }

            switch (EscapeModuleStatus)
            {
                case EscapeModuleStatusEnum.Attached:
                    break;
                case EscapeModuleStatusEnum.Released:
                    // A Released module climbs EscapeModuleSpeed units per second in world y; for
                    // example, a speed of 20 at 50 frames per second moves it 0.4 units a frame.
                    EscapeModule.transform.position += new Vector3(0, Time.deltaTime * EscapeModuleSpeed, 0);
                    break;
            }   
        }

        /// <summary>
        /// Just sets up countdown sequence
        /// </summary>
        private void LaunchPrep()
        {
            // With _TakeOffTime at 100, the label reads 3... up to 98, 2... up to 99 and 1... up
            // to 100. After that the label hides, PreventNumPadInput gets false and TakeOff runs.
            if (Time.time > _TakeOffTime)
            {
                MenuController.LaunchMenuController.CountDownLabel.gameObject.SetActive(false);
                MenuController.LaunchMenuController.Pads.PreventNumPadInput(false);
                TakeOff();
            }
            else if (Time.time > _TakeOffTime - 1f)
            {
                MenuController.LaunchMenuController.CountDownLabel.text = "1...";
            }
            else if (Time.time > _TakeOffTime - 2f)
            {
                MenuController.LaunchMenuController.CountDownLabel.text = "2...";
            }
            else
            {
                MenuController.LaunchMenuController.CountDownLabel.text = "3...";
            }
        }

        /// <summary>
        /// Starts flame, smoke, sets state
        /// </summary>
        private void TakeOff()
        {
            RocketStatus = RocketStatusEnum.Launching;
            _StartPosition = transform.position;
            MenuController.LaunchMenuController.EmergencyEjectButton.gameObject.SetActive(true);
            GetComponent<AudioSource>().enabled = true;

            for (int i = 0; i < _Smokes.Length; i++)
            {
                _Smokes[i].Play();
            }
            // With the camera controller off, only SetCamera and the shake coroutine move the main
            // camera.
            Camera.main.GetComponent<CameraController>().enabled = false;
            StartCoroutine(ShakeCamera(ShakeDegrees));
        }

        /// <summary>
        /// Manages camera positions and takes any necessary actions
        /// </summary>
        private void SetCamera()
        {
            switch (RocketStatus)
            {
                case RocketStatusEnum.SwitchViewToAir:

                    // Without an escape module the eject button is shown and the rocket starts
                    // falling as OutOfFuel, which Update handles later this same frame.
                    if (!EscapeModule)
                    {
                        MenuController.LaunchMenuController.EmergencyEjectButton.gameObject.SetActive(true);
                        RocketStatus = RocketStatusEnum.OutOfFuel;
                        break;
                    }

                    if (_EscapeStartTime == 0)
                    {
                        _EscapeStartTime = Time.time;
                        _CameraStartPosition = Camera.main.transform.position;
                    }

                    // Camera target position
                    var lTargetPosition = _StartPosition;

                    var lEndTime =  Time.time + CameraPositionLerpTime;
                    // Flight time the rocket will have reached when the glide ends. For example, 6
                    // seconds after takeoff with a 4 second glide it is 10, and with Acceleration
                    // 50 and no cap the target lies 0.5 × 50 × 10² = 2500 units above
                    // _StartPosition. Past the cap (Acceleration × time above MaxVelocity, 12
                    // seconds with the defaults), the height adds a part from the accelerating
                    // phase to a part that grows linearly with the remaining time.
                    var lSafeDeltaT = lEndTime - _TakeOffTime;

                    // If this hits the max velocity target has to stop changing.
                    if (Acceleration * lSafeDeltaT > MaxVelocity)
                    {
                        // Distance traveled as rocket accelerated to max velocity.
                        lTargetPosition += new Vector3(0, (0.5f * Acceleration * (MaxVelocity / Acceleration) * (MaxVelocity / Acceleration)), 0);
                        // Distance traveled accounting time even though acceleration stopped.
                        lTargetPosition += new Vector3(0, ( 0.5f * MaxVelocity * (lSafeDeltaT - MaxVelocity/Acceleration)), 0);
                    }
                    else
                    {
                        // V_f = a*t
                        // Delta X = v_i + 1/2 * a * t^2
                        lTargetPosition += new Vector3(0, 0.5f * Acceleration * (lSafeDeltaT * lSafeDeltaT), 0);
                    }

                    Camera.main.transform.LookAt(transform.position + CameraOffsetFromRocket);

                    // Fraction of the glide done; for example, 2 seconds into a 4 second glide
                    // gives 0.5, and Vector3.Lerp clamps it at 1.
                    var lDeltaTime = (Time.time - _EscapeStartTime) / CameraPositionLerpTime;

                    // Is the camera position fully lerped?
                    if (lDeltaTime > 1)
                    {
                        // One delayed decision is scheduled. The status becomes WaitingForEscape
                        // on the next line, so this branch stops running and the delay is queued
                        // once. After 1.5 seconds the rocket escapes if EscapeModuleStatus is
                        // Release by then; otherwise it explodes.
                        UtilityMethods.Delay(this, 1.5f, () =>
                        {
                            if (EscapeModuleStatus == EscapeModuleStatusEnum.Release)
                            {
                                RocketStatus = RocketStatusEnum.Escaping;
                            }
                            else
                            {
                                RocketStatus = RocketStatusEnum.Exploding;
                            }
                        });
                        RocketStatus = RocketStatusEnum.WaitingForEscape;

                        Camera.main.transform.position = transform.position + new Vector3(-CameraDistanceFromModule, 0, 0);
                    }
                    else
                    {
                        Camera.main.transform.position = Vector3.Lerp(_CameraStartPosition, lTargetPosition + new Vector3(-CameraDistanceFromModule, 0, 0),
                            lDeltaTime);
                    }
                    break;
                case RocketStatusEnum.WaitingForEscape:
                    Camera.main.transform.LookAt(transform.position + CameraOffsetFromRocket);
                    Camera.main.transform.position = transform.position + new Vector3(-CameraDistanceFromModule, 0, 0);
                    break;
                case RocketStatusEnum.Escaping:

                    if (EscapeModuleStatus == EscapeModuleStatusEnum.Release)
                    {
                        // Unparenting lets the module move on its own. It starts at the rocket and
                        // gets one frame's climb here; Update's Released case then keeps lifting
                        // it, and two seconds later it is hidden and the rocket explodes.
                        EscapeModule.transform.parent = null;
                        EscapeModule.transform.position = transform.position;
                        EscapeModule.transform.position += new Vector3(0, Time.deltaTime * EscapeModuleSpeed, 0);
                        EscapeModuleEffects.SetActive(true);
                        UtilityMethods.Delay(this, 2f, () =>
                        {
                            EscapeModule.SetActive(false);
                            RocketStatus = RocketStatusEnum.Exploding;
                        });
                        EscapeModuleStatus = EscapeModuleStatusEnum.Released;
                    }

                    Camera.main.transform.LookAt(transform.position + CameraOffsetFromRocket);
                    Camera.main.transform.position = transform.position + new Vector3(-CameraDistanceFromModule, 0, 0);

                    break;
                // Moves the rocket a second time this frame, after MoveRocket, here with the speed
                // clamped to ±600 instead of MaxVelocity.
                case RocketStatusEnum.OutOfFuel:
                    var lVelocity = Mathf.Clamp(Acceleration * (Time.time - _TakeOffTime), -600f, 600);
                    var lVelocityVector = UseForward ?  transform.forward * lVelocity : transform.up * lVelocity;
                    transform.Translate(lVelocityVector * Time.deltaTime, Space.World);

                    // Aims at a point half the rocket's saved Height above its position, scaled by
                    // its y scale; for example, Height 70 and scale 0.5 aim 17.5 units up.
                    Camera.main.transform.rotation = Quaternion.LookRotation(transform.position + new Vector3(0, (float)GetComponent<SpaceObjectComponent>().SpaceObjectXML.Height / 2f, 0)
                           * transform.localScale.y - Camera.main.transform.position);
                    break;
                default:
                    Camera.main.transform.rotation = Quaternion.LookRotation(transform.position + new Vector3(0, (float)GetComponent<SpaceObjectComponent>().SpaceObjectXML.Height / 2f, 0)
                        * transform.localScale.y - Camera.main.transform.position);
                    break;
            }
        }

        /// <summary>
        /// Moves rocket up by lerping acceleration and velocity.
        /// </summary>
        private void MoveRocket ()
        {
            // Speed grows linearly with time since takeoff, clamped to MaxVelocity. For example, 4
            // seconds in with Acceleration 50 it is 200 units per second, so a 0.02 second frame
            // moves 4 units; from 12 seconds on it stays at 600.
            var lVelocity = Mathf.Clamp(Acceleration*(Time.time - _TakeOffTime), -MaxVelocity, MaxVelocity);
            var lVelocityVector = UseForward ? transform.forward * lVelocity : transform.up * lVelocity;
            lVelocityVector *= Time.deltaTime;
            transform.Translate(lVelocityVector, Space.World);
            // Dropping below world height 0 turns any status into Exploding.
            if (transform.position.y < 0)
                RocketStatus = RocketStatusEnum.Exploding;
        }
        

        /// <summary>
        /// Spawns a cloned flame object to manage the rocket flames from lift off
        /// </summary>
        private void FlameSpawner()
        {
            LensFlareOn = true;

            // Each pass clones the object now held in FlameSpawn and stores the clone back, so
            // later passes copy the latest clone; all clones sit at FlameSpawnLocation as children
            // of the rocket.
            for (var i = 0; FlameSpawn && i < NumberOfFlames; i++)
            {
                FlameSpawn = Instantiate(FlameSpawn, FlameSpawnLocation.transform.position,
                    Quaternion.identity, transform);
            }

            // Clearing the field makes the loop condition false on later calls, so flames spawn
            // only on the first Launching frame.
            FlameSpawn = null;
        }

        private void FlameJetSpawner()
        {
            for (int i = 0; FlameJetSpawn && i < NumberOfJetFlames; i++)
            {
                FlameJetSpawn = Instantiate(FlameJetSpawn, FlameJetLocations.transform.position,
                    Quaternion.Euler(new Vector3(90, 0, 0)), transform);
            }

            FlameJetSpawn = null;
        }

        //Crash condition for flying back into the ground
        private void OnCollisionEnter(Collision lCollision)
        {
            if (lCollision.gameObject.tag == "Terrain")
            {
                RocketStatus = RocketStatusEnum.Exploding;
            }
        }

        /// <summary>
        /// Update calls this once, behind _Exploding; the rocket is only hidden here and is
        /// destroyed later by ShakeCamera.
        /// </summary>
        public void ExplodeRocket()
        {
            MenuController.LaunchMenuController.ExplodeFuelTanks();
            MenuController.LaunchMenuController.EmergencyEjectButton.gameObject.SetActive(false);
            IOController.Player.IsLaunching = false;

            IOController.SavePlayer();

            foreach (var lSmoke in _Smokes)
            {
                lSmoke.Stop();
            }

            var lPreviousSize = GetComponent<Collider>().bounds.size;


            var lChildren = GetComponentsInChildren<MeshRenderer>();
            foreach (var lChild in lChildren)
            {
                lChild.enabled = false;
            }

            // The explosion is not parented to the rocket, so it survives the rocket's
            // destruction.
            Instantiate(RocketCrashExplosionPrefab, transform.position, Quaternion.identity);

            var lSpaceObjectToDelete = GetComponent<SpaceObjectComponent>().SpaceObjectXML;

            IOController.RemoveSpaceObject(lSpaceObjectToDelete);

            GameObject lExpiringSmokeEffects = new GameObject
            {
                name = "Expiring Particle Systems",
                transform = { parent = transform.root }
            };

            for (int i = 0; i < _Smokes.Length; i++)
            {
                // Only systems whose parent is not itself a particle system are moved, so nested
                // systems stay with their parent system and unparented ones stay where they are.
                if (_Smokes[i].transform.parent && 
                    !_Smokes[i].transform.parent.GetComponent<ParticleSystem>())
                {
                    _Smokes[i].transform.parent = lExpiringSmokeEffects.transform;
                }

                _Smokes[i].Stop();
            }

            MenuController.LaunchMenuController.NavBallAltitude.text = "0";
            // A 3 second shake of up to 25 degrees; after it, the coroutine destroys the rocket
            // and loads SolarSystem.
            StartCoroutine(ShakeCamera(25f, 3f, true));
        }

        private IEnumerator SceneChangeDelayForSuccessAnimation()
        {
            // Real time, not affected by Time.timeScale; after it, the scene change also waits
            // until DatabaseController reports no running queries.
            yield return new WaitForSecondsRealtime(1.5f);
            yield return new WaitUntil(() => DatabaseController.Instance.QueriesRunning == 0);

            var lSceneController = Camera.main.GetComponent<SceneController>();

            // One object type has its own landing scene; any other type loads SolarSystem.
            switch (GetComponent<SpaceObjectComponent>().SpaceObjectXML.SpaceObjectType)
            {
                case Enumerations.SpaceObjectType.NewShepard:
                    lSceneController.SwitchSceneName("NewShepardLanding");
                    yield break;
                default:
                    lSceneController.SwitchSceneName("SolarSystem");
                    break;
            }
        }

        /// <summary>
        /// Manages shaking the camera when the rocket explodes
        /// </summary>
        private IEnumerator ShakeCamera(float maxShakeRotation, float shakeTime = 8, bool destroyRocket = false)
        {
            var lCamera = Camera.main.transform;
            Quaternion lReferenceRotation = Quaternion.identity;
            // Clamped to 0 to 30; the per-axis strength starts at a twentieth of it, so 5 gives
            // 0.25 degrees and 25 gives 1.25.
            maxShakeRotation = Mathf.Clamp(maxShakeRotation, 0, 30);

            // In destroy mode the meshes are hidden and this component is disabled, so Update
            // stops while this coroutine keeps running; the camera's current rotation is kept as
            // the rest pose.
            if (destroyRocket)
            {
                var lChildRenderers = transform.GetComponentsInChildren<MeshRenderer>();

                foreach (var lRenderer in lChildRenderers)
                    lRenderer.enabled = false;
                enabled = false;
                lReferenceRotation = lCamera.rotation;
            }
            
            // Time of explosion
            var lStartTime = Time.time;
            do
            {
                // Strength falls linearly to zero over shakeTime; for example, 5 degrees over 8
                // seconds gives 0.25 at the start and 0.125 after 4 seconds.
                float lShakeStrength = ((shakeTime - (Time.time - lStartTime)) / shakeTime) * (maxShakeRotation / 20f);

                var lRandomX = UnityEngine.Random.Range(-1f, 1f)*lShakeStrength;
                var lRandomY = UnityEngine.Random.Range(-1f, 1f)*lShakeStrength;
                var lRandomZ = UnityEngine.Random.Range(-1f, 1f)*lShakeStrength;

                // Offsets multiply onto the current rotation, so outside destroy mode they add up
                // over frames as a random drift.
                lCamera.rotation *= Quaternion.Euler(lRandomX, lRandomY, lRandomZ);

                yield return null;

                // While camera is shaking the camera controller is turned off
                // and will not reset to rocket.
                // Known bug on an Explode Rocket condition.
                if (destroyRocket)
                {
                    // In destroy mode the rotation is reset after each shaken frame, so each
                    // offset shows for one frame around the rest pose.
                    lCamera.rotation = lReferenceRotation;
                }
            } while (Time.time - lStartTime < shakeTime);

            if (destroyRocket)
            {
                foreach (var lRenderer in gameObject.GetComponentsInChildren<MeshRenderer>())
                    lRenderer.enabled = false;
                // Clearing the rocket id makes Start fall back to id 0 on the next launch scene.
                IOController.Player.RocketId = null;
                IOController.SavePlayer();
                yield return new WaitForSeconds(2);
                // Destroy takes effect at the end of the frame, so the scene switch on the next
                // line still runs.
                Destroy(gameObject);
                Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
            }
        }
    }
}
