/*
 * Drives the rocket launch menu: it picks a question generator from the player's launch
 * difficulty, wires the answer buttons and number pad to it, and each frame drains the active
 * stage's fuel gauge, turns the nav ball and updates the speed and altitude readouts. It works in
 * two contexts, the launch scene with a rocket on the pad and the solar system during a launch in
 * progress, and most methods branch on MenuController's flags for which one is active. Start
 * launches SetQuestionController, which waits for a rocket reference, builds and initializes the
 * question controller, then starts SetRocket to bind the player's saved rocket. Update's fuel, nav
 * ball and gauge work waits until both a rocket and a question controller exist. An empty gauge
 * leads to StartCrash, and EmergencyEject abandons a failing flight. DrawGraph plots an equation
 * string through a coroutine that is kept so it can be restarted or stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BrilaRia
{
    public class LaunchMenuController : MonoBehaviour
    {
        /// <summary>
        /// Stays null until SetQuestionController picks a generator from the launch difficulty;
        /// Update skips its gauge work while it is null.
        /// </summary>
        [HideInInspector] public QuestionController QuestionController;

        /// <summary>
        /// Start does not assign this; SetRocketInSpace looks it up in the inventory, and
        /// SetQuestionController waits until it or RocketOnPad is non-null.
        /// </summary>
        [HideInInspector] public RocketSolarSystemController RocketInSpace;

        /// <summary>
        /// Found by type in Start in the launch scene; its position gives the start altitude and
        /// its RocketStatus gates fuel drain and the altimeter.
        /// </summary>
        [HideInInspector] public RocketLaunchController RocketOnPad;

        /// <summary>
        /// Each button needs a UILabel on the same object: Start binds that label as the click
        /// argument, and CheckButtonAnswer submits its text.
        /// </summary>
        public List<UIEventTrigger> AnswerButtons;
        public UILabel AnswerText;

        public UILabel CountDownLabel;

        public UIEventTrigger EmergencyEjectButton;

        public UISprite Graph;

        public UIEventTrigger LaunchButton;

        public GameObject LaunchSequence;

        public UILabel MenuAnswersPerQuestion;

        public UILabel MenuLaunchDifficulty;

        public UILabel MenuQuestionTotals;
        public UILabel MenuQuestionType;

        public UILabel NavBallAltitude;

        public UISprite NavBallSpeedometer;

        public Transform NavBallSphere;

        public UISprite QuestionImage1;

        public UISprite QuestionImage2;

        public UILabel QuestionText;

        public UILabel QuestionTextXEquals;

        public Pads Pads;

        /// <summary>
        /// Each animator needs its own SpriteRenderer and a parent holding the tank's UISprite;
        /// ExplodeFuelTanksCoroutine hides that sprite, and Update shows the renderer only while
        /// the animator is out of its Idle state.
        /// </summary>
        public List<Animator> StageExplosionAnimations;

        public UISprite Stage1Fuel;

        public UISprite Stage2Fuel;

        public UISprite Stage3Fuel;

        /// <summary>
        /// On the pad this is the rocket's height above its starting y; in the solar system it
        /// starts at 100000 and rises one unit per second. It is not updated while crashing, so it
        /// then caps the shown height.
        /// </summary>
        private float _Altitude;

        /// <summary>
        /// Fill amount at which the stage 1 gauge counts as empty; the usable range runs from here
        /// up to 1.
        /// </summary>
        private float _Stage1Offset = 0.29f;

        /// <summary>
        /// Empty level for the stage 2 gauge, which is drained whenever the menu is not in the
        /// launch scene.
        /// </summary>
        private float _Stage2Offset = 0.34f;

        /// <summary>
        /// Pad height of the rocket, or 100000 in the solar system; altitude readings are measured
        /// from it.
        /// </summary>
        private float _StartAltitude;

        /// <summary>
        /// Set by FuelWarning at the end of the frame it starts in and never cleared, so
        /// StartFuelWarning starts at most one warning for this component.
        /// </summary>
        private bool _FuelWarningRunning;

        /// <summary>
        /// Gauge being drained; null until DrainRocketFuel's first call picks stage 1 or 2, and
        /// FuelWarning and StartCrash read it afterwards.
        /// </summary>
        private UISprite _CurrentFuel;

        /// <summary>
        /// Empty level matching _CurrentFuel, copied from the stage 1 or stage 2 offset.
        /// </summary>
        private float _CurrentFuelOffset;

        /// <summary>
        /// Evaluates each equation string that DrawGraphRoutine builds for one sample point.
        /// </summary>
        private LoreSoft.MathExpressions.MathEvaluator _Evaluator =
            new LoreSoft.MathExpressions.MathEvaluator();

        /// <summary>
        /// Rocket rotation captured at the end of SetQuestionController, so the nav ball reads zero
        /// at the starting attitude.
        /// </summary>
        private Quaternion _RocketRotationOffset;

        /// <summary>
        /// One-shot guard for ExplodeFuelTanks; once true, Update toggles the explosion renderers
        /// every frame.
        /// </summary>
        private bool _TanksExploded;

        /// <summary>
        /// Last enumerator made by DrawGraph, kept so StartGraphDrawing and StopGraphDrawing act on
        /// the same instance.
        /// </summary>
        private IEnumerator _DrawGraphCoroutine;

        /// <summary>
        /// True while DrawGraphRoutine is running; DrawGraph stops the old run first when it is
        /// set.
        /// </summary>
        private bool _GraphDrawing;

        #region UNITY CALLS
        void Start()
        {
            // Outside an active launch the menu has no role in the solar system, so it is hidden
            // before any wiring is done.
            if (MenuController.InSolarSystem && !IOController.Player.IsLaunching)
            {
                gameObject.SetActive(false);
                return;
            }

            if (MenuController.InLaunchScene)
            {
                RocketOnPad = FindObjectOfType<RocketLaunchController>();
            }

            foreach (var answerButton in AnswerButtons)
            {
                // The trigger calls CheckButtonAnswer by name with this button's own label, so a
                // click submits the label's text.
                answerButton.Add("onClick", this, "CheckButtonAnswer", answerButton.GetComponent<UILabel>());
            }

            EmergencyEjectButton.Add("onClick", this, "EmergencyEject", null);

            // The solar system continues a launch already under way, so altitude starts at a fixed
            // 100000 and the speedometer gets a 0.35 head start instead of counting from the pad.
            if (MenuController.InSolarSystem)
            {
                _Altitude = 100000f;
                _StartAltitude = 100000f;
                NavBallSpeedometer.fillAmount += 0.35f;
            }
            else
            {
                // Pad height at start-up; ControlSpeedometerAltimeter subtracts it from the
                // rocket's y.
                _StartAltitude = RocketOnPad.transform.position.y;
            }

            // Run as a coroutine because the question controller is only built once a rocket
            // reference exists.
            StartCoroutine(SetQuestionController());

            // Pad key names arrive as strings and are routed to HandleNumberpad.
            Pads.ButtonPressed.AddListener(key => HandleNumberpad(key));
        }

        void Update()
        {
            // Once the tanks have exploded, each explosion renderer is shown only while its
            // animator is out of Idle, so it disappears when the animation returns to rest.
            if (_TanksExploded)
            {
                foreach (var stageExplosionAnimation in StageExplosionAnimations)
                {
                    if (stageExplosionAnimation.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                    {
                        stageExplosionAnimation.GetComponent<SpriteRenderer>().enabled = false;
                    }
                    else
                    {
                        stageExplosionAnimation.GetComponent<SpriteRenderer>().enabled = true;
                    }
                }
            }

            // Parsed as (no rocket of either kind) or (no question controller); in either case the
            // fuel, nav ball and gauges are left alone.
            if (RocketInSpace == null && RocketOnPad == null || QuestionController == null)
            {
                return;
            }

            // Fuel drains only during a launch: in the solar system while the player's launch flag
            // is set, on the pad while the rocket status is Launching.
            if (MenuController.InSolarSystem)
            {
                if (IOController.Player.IsLaunching)
                {
                    DrainRocketFuel();
                }
            }
            else if (RocketOnPad.RocketStatus == RocketLaunchController.RocketStatusEnum.Launching)
            {
                DrainRocketFuel();
            }

            ControlNavBall();

            ControlSpeedometerAltimeter();
        }
        #endregion

        #region HANDLE INPUTS

        private void HandleNumberpad(string button)
        {
            // Text that fails to parse gives 0, so "0" is submitted; parsing and ToString also
            // normalise input, e.g. "2.50" is sent as "2.5". The field is cleared before
            // CheckAnswer runs.
            if (button == "enter" || button == "return")
            {
                float lInputAnswer;
                float.TryParse(AnswerText.text, out lInputAnswer);
                AnswerText.text = string.Empty;
                QuestionController.CheckAnswer(lInputAnswer.ToString());
            }
            else if (button == "backspace")
            {
                // The length check keeps Substring from getting a negative length on an empty
                // field.
                if (AnswerText.text.Length > 0)
                    AnswerText.text = AnswerText.text.Substring(0, AnswerText.text.Length - 1);
            }
            else if (button == "escape")
            {
                AnswerText.text = string.Empty;
            }
            else if (button.Trim(new char[] { '[', ']' }).Length == 1)
            {
                // Reached for key names that are one character once square brackets are stripped,
                // e.g. "[5]" appends "5"; longer names not handled above are ignored.
                AnswerText.text += button.Trim(new char[] { '[', ']' });
            }
        }
        #endregion

        #region ROCKET CONTROL

        private void DrainRocketFuel()
        {
            // The first call picks the gauge: stage 1 on the pad, otherwise stage 2, with the
            // stage 1 gauge's parent hidden.
            if (!_CurrentFuel)
            {
                if (MenuController.InLaunchScene)
                {
                    _CurrentFuelOffset = _Stage1Offset;
                    _CurrentFuel = Stage1Fuel;
                }
                else
                {
                    _CurrentFuelOffset = _Stage2Offset;
                    _CurrentFuel = Stage2Fuel;
                    Stage1Fuel.transform.parent.gameObject.SetActive(false);
                }
            }

            // The warning starts once fill is within 0.25 of the empty level, e.g. below 0.54 for
            // stage 1; repeat calls are ignored once the warning coroutine has set its flag.
            if (_CurrentFuel.fillAmount < _CurrentFuelOffset + 0.25f)
            {
                MenuController.LaunchMenuController.StartFuelWarning();
            }

            if (QuestionController != null)
            {
                // Fill drops by 0.7 / AnswerTime per second. With AnswerTime 10 that is 0.07 per
                // second, so a full stage 1 gauge (1.0 down to 0.29) empties in about 10.1
                // seconds.
                _CurrentFuel.fillAmount -= Time.deltaTime / (QuestionController.AnswerTime / 0.7f);
            }

            // At or below the offset the stage counts as empty; StartCrash applies the same test
            // and, on the pad, sets OutOfFuel.
            if (_CurrentFuel.fillAmount <= _CurrentFuelOffset)
            {
                StartCrash();
            }
        }

        private void ControlNavBall()
        {
            Vector3 lRocketRotation = MenuController.InSolarSystem
                ? RocketInSpace.transform.eulerAngles
                : RocketOnPad.transform.eulerAngles;

            // Subtraction is per Euler axis: a rocket now at z 30 that started at z 10 shows z 20
            // on the nav ball.
            NavBallSphere.localRotation = Quaternion.Euler(lRocketRotation - _RocketRotationOffset.eulerAngles);
        }

        private void ControlSpeedometerAltimeter()
        {
            if (MenuController.InLaunchScene && RocketOnPad.RocketStatus == RocketLaunchController.RocketStatusEnum.Launching)
            {
                // The speedometer grows by 1 / (2 * AnswerTime) per second, e.g. 0.05 per second
                // for AnswerTime 10.
                NavBallSpeedometer.fillAmount += Time.deltaTime / QuestionController.AnswerTime / 2;
                _Altitude = RocketOnPad.transform.position.y - _StartAltitude;
                NavBallAltitude.text = ((int)_Altitude).ToString();
            }

            // Compares RocketInSpace's status by its underlying value 0; altitude then climbs one
            // unit per second from 100000.
            if (MenuController.InSolarSystem && (int)RocketInSpace.RocketStatus == 0)
            {
                NavBallSpeedometer.fillAmount += Time.deltaTime / QuestionController.AnswerTime / 2;
                _Altitude += Time.deltaTime;
                NavBallAltitude.text = ((int)_Altitude).ToString();
            }

            if (MenuController.InLaunchScene && RocketOnPad.RocketStatus == RocketLaunchController.RocketStatusEnum.Crashing)
            {
                // While crashing, the shown height is clamped between 0 and the last launching
                // altitude plus 450, since _Altitude is only updated while status is Launching.
                float lCrashing = Mathf.Clamp(RocketOnPad.transform.position.y - _StartAltitude, 0, _Altitude + 450f);

                NavBallAltitude.text = ((int)lCrashing).ToString();
            }
        }

        public void LaunchSuccess()
        {
            // Input is hidden before the rocket gets its success state; in the solar system
            // SwitchSubStage is also called with true.
            SetLaunchControlsVisability(false);

            if (MenuController.InSolarSystem)
            {
                RocketInSpace.RocketStatus = RocketSolarSystemController.RocketStatusEnum.Success;
                RocketInSpace.SwitchSubStage(true);
            }
            else
            {
                RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.LaunchSuccess;
            }
        }

        /// <summary>
        /// Toggles every answer input together: answer buttons, question and answer labels, graph,
        /// pad and both question images. The fuel gauges, nav ball and info labels are left as they
        /// are.
        /// </summary>
        public void SetLaunchControlsVisability(bool displayOn)
        {
            foreach (var answerButton in AnswerButtons)
            {
                answerButton.gameObject.SetActive(displayOn);
            }
            QuestionText.enabled = displayOn;
            AnswerText.enabled = displayOn;
            QuestionTextXEquals.enabled = displayOn;
            Graph.gameObject.SetActive(displayOn);
            Pads.gameObject.SetActive(displayOn);
            QuestionImage1.gameObject.SetActive(displayOn);
            QuestionImage2.gameObject.SetActive(displayOn);
        }

        public void ExplodeFuelTanks()
        {
            if (_TanksExploded)
            {
                return;
            }
            // The flag is set before the coroutine starts, so a second call in the same frame
            // returns early.
            _TanksExploded = true;
            StartCoroutine(ExplodeFuelTanksCoroutine());
        }

        /// <summary>
        /// Tanks are handled one per frame: each hides its gauge sprite and all child sprites,
        /// shows its explosion renderer and holds StartExploding true for a single frame, so the
        /// animator sees a one-frame pulse.
        /// </summary>
        private IEnumerator ExplodeFuelTanksCoroutine()
        {
            foreach (var explosionPrefab in StageExplosionAnimations)
            {
                explosionPrefab.transform.parent.GetComponent<UISprite>().enabled = false;
                foreach (var sprite in explosionPrefab.transform.parent.GetComponentsInChildren<UISprite>())
                {
                    sprite.enabled = false;
                }
                explosionPrefab.GetComponent<SpriteRenderer>().enabled = true;
                explosionPrefab.SetBool("StartExploding", true);
                yield return null;
                explosionPrefab.SetBool("StartExploding", false);
            }
        }
        #endregion

        #region LAUNCH CONTROL

        public void LaunchRocket()
        {
            // Bound to LaunchButton by SetRocket. Opens the launch menu, turns off the colliders
            // of the main and navigation menus and puts the pad rocket into CountDown.
            MenuController.Instance.OpenMenu(MenuController.LaunchMenu);
            MenuController.Instance.DisableColliders(MenuController.MainMenu);
            MenuController.Instance.DisableColliders(MenuController.NavigationMenu);
            LaunchButton.gameObject.SetActive(false);
            RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.CountDown;
            // Exact type checks, so subclasses of these question types do not match. Every
            // non-graph question brings the pad in by playing its tweens forward and calls
            // PreventNumPadInput(true).
            if (!QuestionController.GetType().Equals(typeof(QuestionGraph)))
            {
                Array.ForEach(Pads.GetComponents<UITweener>(), t => t.PlayForward());
                Pads.PreventNumPadInput(true);
            }
            // Linear function and equation questions lock the pad on the scratchpad and stop the
            // player switching away.
            if (QuestionController.GetType().Equals(typeof(QuestionLinearFunction)) || QuestionController.GetType().Equals(typeof(QuestionEquations)))
            {
                Pads.UserCanSwitch = false;
                Pads.SwitchToScratchpad();
            }
        }

        public void StartCrash()
        {
            // A crash hides all answer input and the four info labels before setting the rocket's
            // state.
            SetLaunchControlsVisability(false);
            MenuAnswersPerQuestion.gameObject.SetActive(false);
            MenuLaunchDifficulty.gameObject.SetActive(false);
            MenuQuestionTotals.gameObject.SetActive(false);
            MenuQuestionType.gameObject.SetActive(false);
            if (MenuController.InSolarSystem)
            {
                RocketInSpace.RocketStatus = RocketSolarSystemController.RocketStatusEnum.Crashing;
            }
            else
            {
                // On the pad the fuel test from DrainRocketFuel separates running dry (OutOfFuel)
                // from any other crash, which switches the view to the air. This reads
                // _CurrentFuel, which DrainRocketFuel assigns on its first call.
                if (_CurrentFuel.fillAmount <= _CurrentFuelOffset)
                {
                    RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.OutOfFuel;
                }
                else
                {
                    RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.SwitchViewToAir;
                }
            }
        }

        public void EmergencyEject()
        {
            // The eject button hides itself, so ejecting happens once per showing.
            EmergencyEjectButton.gameObject.SetActive(false);
            SetLaunchControlsVisability(false);
            if (MenuController.InLaunchScene)
            {
                if (RocketOnPad.RocketStatus == RocketLaunchController.RocketStatusEnum.OutOfFuel)
                {
                    // A pad rocket with no fuel is abandoned: the launch flag is cleared before
                    // saving so the stored player is not mid-launch, the rocket's space object is
                    // removed, and the SolarSystem scene is loaded.
                    IOController.Player.IsLaunching = false;
                    IOController.SavePlayer();
                    SpaceObject lSpaceObjectXml = RocketOnPad.GetComponent<SpaceObjectComponent>().SpaceObjectXML;
                    IOController.RemoveSpaceObject(lSpaceObjectXml);
                    Camera.main.GetComponent<SceneController>().SwitchSceneName("SolarSystem");
                    return;
                }

                // Any other pad state follows the rocket into the air and releases the escape
                // module.
                RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.SwitchViewToAir;
                RocketOnPad.EscapeModuleStatus = RocketLaunchController.EscapeModuleStatusEnum.Release;
            }
            else
            {
                // In the solar system, ejecting sends the rocket straight to Crashing.
                RocketInSpace.RocketStatus = RocketSolarSystemController.RocketStatusEnum.Crashing;
            }
        }
        #endregion

        #region QUESTION HANDLER
        public void StartFuelWarning()
        {
            // The flag is only set after the first frame of FuelWarning, and DrainRocketFuel calls
            // this once per Update, so the next frame's call is already blocked.
            if (!_FuelWarningRunning)
            {
                StartCoroutine(FuelWarning());
            }
        }

        public void UpdateLaunchMenuInfo()
        {
            // Fills the four info labels from the question controller and the player's launch
            // difficulty.
            MenuAnswersPerQuestion.text = "Attempts Remaining: " + QuestionController.RemainingChances;
            MenuLaunchDifficulty.text = "Launch Difficulty: " + IOController.Player.LaunchDifficulty;
            MenuQuestionTotals.text = "Questions Correct: " + QuestionController.CumulativeCorrectAnswers + "/" + QuestionController.NumberCorrectRequired;
            MenuQuestionType.text = "Question Type: " + QuestionController.QuestionType;
        }

        public void CheckButtonAnswer(UILabel button)
        {
            // Click target bound by name in Start; the argument is the clicked button's own label.
            QuestionController.CheckAnswer(button.text);
        }

        public void WriteKeyToAnswerText(string inputCharacter)
        {
            // Replaces the whole answer text, unlike HandleNumberpad, which appends one character
            // at a time.
            AnswerText.text = inputCharacter;
        }
        #endregion

        #region ROCKET HANDLING
        public void RocketLaunchTest()
        {
            // Creates a rocket with ObjectId "0", NewShepard when the active scene is
            // NewShepardLaunch and Falcon9 otherwise, registers it and points the player's
            // RocketId at it so that SetRocket's lookup by id finds it.
            RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.RocketSet;

            RocketShip lRocketShip = new RocketShip(RocketShip.RocketShipTypeEnum.Falcon9);

            if (SceneManager.GetActiveScene().name == "NewShepardLaunch")
            {
                lRocketShip = new RocketShip(RocketShip.RocketShipTypeEnum.NewShepard);
            }

            lRocketShip.ObjectId = "0";
            SpaceObjectController.AddSpaceObjectToList(lRocketShip);
            IOController.Player.RocketId = "0";

            StartCoroutine(SetRocket());
        }

        public IEnumerator SetQuestionController()
        {
            // Waits for whichever rocket reference applies; in the launch scene Start looks up
            // RocketOnPad before starting this coroutine.
            yield return new WaitUntil(() => RocketInSpace != null || RocketOnPad != null);

            // Difficulty bands of 100 choose the generator: below 100 linear functions, below 200
            // pregenerated, below 300 graphs, otherwise equations; e.g. 150 gives QuestionPregen.
            if (IOController.Player.LaunchDifficulty < 100)
            {
                QuestionController = new QuestionLinearFunction();
            } 
            else if (IOController.Player.LaunchDifficulty < 200)
            {
                QuestionController = new QuestionPregen();
            }
            else if (IOController.Player.LaunchDifficulty < 300)
            {
                QuestionController = new QuestionGraph();
            }
            else
            {
                QuestionController = new QuestionEquations();
            }
            
            // Initialize runs before the info labels are filled from the controller's counts.
            QuestionController.Initialize();
            UpdateLaunchMenuInfo();

            if (MenuController.InSolarSystem)
            {
                // An unfinished launch with a saved rocket id resumes; otherwise the launch flag
                // is cleared and every child of the menu is hidden.
                if (IOController.Player.IsLaunching && !string.IsNullOrEmpty(IOController.Player.RocketId))
                {
                    StartCoroutine(SetRocket());
                }
                else
                {
                    IOController.Player.IsLaunching = false;
                    foreach (Transform child in transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            if (MenuController.InLaunchScene)
            {
                // On the pad the eject button starts hidden, and the saved rocket is bound before
                // launch.
                EmergencyEjectButton.gameObject.SetActive(false);
                StartCoroutine(SetRocket());
            }

            // If both rockets exist, the pad rocket's rotation wins because it is assigned last.
            if (RocketInSpace)
            {
                _RocketRotationOffset = RocketInSpace.transform.rotation;
            }
            if (RocketOnPad)
            {
                _RocketRotationOffset = RocketOnPad.transform.rotation;
            }
        }

        private IEnumerator FuelWarning()
        {
            bool lIsRed = false;
            // Blinks both the gauge and the UISprite on its parent rect.
            UISprite lFuelTank = _CurrentFuel.parent.GetComponent<UISprite>();

            // In order to start _FuelWarningRunning correctly
            yield return new WaitForEndOfFrame();
            _FuelWarningRunning = true;

            // Usable range is 1 - offset, and blinking starts below 30% of it: for stage 1 that
            // means fill under 0.29 + 0.213 = 0.503, so after the 0.54 trigger this loop idles
            // until then.
            while (_CurrentFuel.fillAmount - _CurrentFuelOffset >= 0.3f * (1 - _CurrentFuelOffset) && _CurrentFuel.fillAmount - _CurrentFuelOffset > 0f)
            {
                yield return null;
            }

            // Toggles red and white every half second of real time, ignoring timeScale, until the
            // gauge reaches its offset; the gauge is then left red.
            while (_CurrentFuel.fillAmount - _CurrentFuelOffset < 0.3f * (1 - _CurrentFuelOffset) && _CurrentFuel.fillAmount - _CurrentFuelOffset > 0f)
            {
                if (lIsRed)
                {
                    _CurrentFuel.color = Color.white;
                    lFuelTank.color = Color.white;
                }
                else
                {
                    _CurrentFuel.color = Color.red;
                    lFuelTank.color = Color.red;
                }

                lIsRed = !lIsRed;

                yield return new WaitForSecondsRealtime(0.5f);
            }

            _CurrentFuel.color = Color.red;
        }

        private IEnumerator SetRocketInSpace()
        {
            // All database queries must finish before the inventory is searched for the space
            // rocket.
            yield return new WaitUntil(() => DatabaseController.Instance.QueriesRunning == 0);

            Transform lInventory = MenuController.Instance.Inventory;

            RocketInSpace = lInventory.GetComponentInChildren<RocketSolarSystemController>();
        }

        public IEnumerator SetRocket()
        {
            // The lookup by the player's RocketId waits until space objects have loaded; Find
            // returns null when no object has that id.
            yield return new WaitUntil(() => IOController.FinishedLoadingSpaceObjects);

            string lRocketId = IOController.Player.RocketId;

            SpaceObject lRocketXML = IOController.SpaceObjectList.Find(x => x.ObjectId == lRocketId);

            if (lRocketXML != null)
            {
                if (MenuController.InLaunchScene)
                {
                    RocketOnPad.GetComponent<SpaceObjectComponent>().SpaceObjectXML = lRocketXML;
                    RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.RocketSet;
                    // Launch clicks are wired only here, once a rocket is bound.
                    LaunchButton.Add("onClick", this, "LaunchRocket", null);

                    Debug.Log("Rocket: " + lRocketXML.ObjectId + " is set");
                }
                else if (MenuController.InSolarSystem && IOController.Player.IsLaunching)
                {
                    // The same pad setup as LaunchRocket for a resumed launch, without blocking
                    // number pad input.
                    if (!QuestionController.GetType().Equals(typeof(QuestionGraph)))
                    {
                        Array.ForEach(Pads.GetComponents<UITweener>(), t => t.PlayForward());
                    }
                    if (QuestionController.GetType().Equals(typeof(QuestionLinearFunction)) || QuestionController.GetType().Equals(typeof(QuestionEquations)))
                    {
                        Pads.UserCanSwitch = false;
                        Pads.SwitchToScratchpad();
                    }
                }
            }
            else
            {
                // With no matching rocket, the pad reports MissingRocket, the solar system camera
                // targets the Sun and clears the id, and all gauges, the launch button and the nav
                // ball are hidden.
                if (MenuController.InLaunchScene)
                {
                    RocketOnPad.RocketStatus = RocketLaunchController.RocketStatusEnum.MissingRocket;
                }

                if (MenuController.InSolarSystem)
                {
                    Camera.main.GetComponent<CameraController>().SetTarget(SolarSystemController.GetPlanet("Sun"), false);
                    IOController.Player.RocketId = null;
                }

                Stage1Fuel.transform.parent.gameObject.SetActive(false);
                Stage2Fuel.transform.parent.gameObject.SetActive(false);
                Stage3Fuel.transform.parent.gameObject.SetActive(false);
                LaunchButton.gameObject.SetActive(false);
                NavBallSphere.parent.gameObject.SetActive(false);

                Debug.LogError("Rocket not found");
            }
        }

        #endregion

        #region QUESTION GRAPH RELATED

        public void StartGraphDrawing()
        {
            // Starts the enumerator that DrawGraph stored; a caller may instead start the one
            // DrawGraph returns.
            if (_DrawGraphCoroutine != null)
            {
                StartCoroutine(_DrawGraphCoroutine);
            }
        }

        public void StopGraphDrawing()
        {
            // StopCoroutine with the same enumerator instance halts that run; the flag is cleared
            // in either case.
            if (_DrawGraphCoroutine != null)
            {
                StopCoroutine(_DrawGraphCoroutine);
            }
            _GraphDrawing = false;
        }

        public IEnumerator DrawGraph(string equation)
        {
            // DrawGraph contains no yield, so its body runs as soon as it is called: any running
            // drawing stops, and a fresh DrawGraphRoutine enumerator is stored and returned
            // without running. Drawing begins only when that enumerator is started.
            if (_GraphDrawing)
            {
                StopGraphDrawing();
            }
            var lCoroutine = DrawGraphRoutine(equation);
            _DrawGraphCoroutine = lCoroutine;
            return lCoroutine;
        }

        private IEnumerator DrawGraphRoutine(string equation)
        {
            // The graph covers x and y from -5 to 5 with 100 samples, so lPointResolution is 10 /
            // 100 = 0.1.
            int lGraphResolution = 100;
            int _GraphXMin = -5;
            int _GraphXMax = 5;
            int _GraphYMin = -5;
            int _GraphYMax = 5;
            float lXValue = 0;
            float lYValue = 0;
            string lTempEquation = string.Empty;
            float lPointResolution = (float)(Mathf.Abs(_GraphXMin) + Mathf.Abs(_GraphXMax)) / lGraphResolution;
            // Pixels per graph unit; Graph.width and the summed bounds are integers, so this is
            // integer division before the float conversion, e.g. width 300 gives 30.
            float lHorizontalTextGraphRatio = Graph.width / (Mathf.Abs(_GraphXMin) + Mathf.Abs(_GraphXMax));
            float lVerticalTextGraphRatio = Graph.height / (Mathf.Abs(_GraphYMin) + Mathf.Abs(_GraphYMax));
            List<Vector3> lGraphPoints = new List<Vector3>();
            LineRenderer lGraphLine = Graph.GetComponentInChildren<LineRenderer>();
            _GraphDrawing = true;

            // Insert a '*' between a digit and a variable to multiply
            // Insert a '1' between a '-' and '(' to compute
            for (int i = 0; i < equation.Length; i++)
            {
                // A digit before x gets a '*': "3x" becomes "3*x". After the insert, index i holds
                // '*' and the next pass meets x again, now after '*', so no second '*' is added.
                if (equation[i] == 'x')
                {
                    if (i > 0)
                    {
                        if (char.IsDigit(equation[i - 1]))
                        {
                            equation = equation.Insert(i, "*");
                        }
                    }
                }
                else if (equation[i] == '-')
                {
                    // A minus before an opening bracket becomes a multiplication, e.g. "-(x+1)"
                    // becomes "-1*(x+1)".
                    if (i < equation.Length - 1)
                    {
                        if (equation[i + 1] == '(')
                        {
                            equation = equation.Insert(i + 1, "1*");
                        }
                    }
                }
            }
            // Clear out spaces
            equation = equation.Replace(" ", string.Empty);
            Debug.Log("Equation is: " + equation);

            // Actual algorithm to display graph
            for (int i = 0; i < lGraphResolution; i++)
            {
                // x takes the values -5, -4.9, ... 4.9; 5 itself is not sampled. Rounding to as
                // many decimals as the step has (one for 0.1) removes small float drift from the
                // repeated multiply.
                lXValue = _GraphXMin + i * lPointResolution;
                lXValue = (float)Math.Round(lXValue, lPointResolution.ToString().Substring(lPointResolution.ToString().IndexOf('.') + 1).Length);

                // Replace x in the equation with the actual value in parentheses so that the evaluator computes it
                lTempEquation = equation.Replace("x", "(" + lXValue + ")");
                // E.g. "2*x+1" at x -4.7 becomes "2*(-4.7)+1", which gives -8.4, and the range
                // check below drops it.
                lYValue = (float)_Evaluator.Evaluate(lTempEquation);

                // Only y within [-5, 5] is kept, with Approximately letting values at the edges
                // count as inside.
                if (lYValue < _GraphYMax || Mathf.Approximately(lYValue, _GraphYMax))
                {
                    if (lYValue >= _GraphYMin || Mathf.Approximately(lYValue, _GraphYMin))
                    {
                        lGraphPoints.Add(new Vector3(lXValue, lYValue, 0));
                    }
                }
            }

            List<Vector3> lGraphPointsToDraw = new List<Vector3>();

            for (int lDrawnGraphPoint = 0; lDrawnGraphPoint < lGraphPoints.Count; lDrawnGraphPoint++)
            {
                // Computes the position of the point based on the max/min boundaries of the graph and the
                // horizontal/vertical ratio.  This makes it so that the dots perfectly correspond to the x/y axis.
                float lX = (lGraphPoints[lDrawnGraphPoint].x - _GraphXMin) * lHorizontalTextGraphRatio - Graph.width / 2;
                // x -5 maps to the left edge at -width/2 and y 5 to the top at +height/2; y -5
                // maps to -height/2 when the ratio is height/10.
                float lY = (lGraphPoints[lDrawnGraphPoint].y - _GraphYMax) * lVerticalTextGraphRatio + Graph.height / 2;

                lGraphPointsToDraw.Add(new Vector3(lX, lY, -0.1f));
                // Draw the line in chunks or the line will not draw with the proper number of pixels
                if ((((lDrawnGraphPoint + 1) % 5) == 0) || lDrawnGraphPoint == lGraphPoints.Count - 1)
                {
                    // At every fifth point and the last one, the line gets all points so far and
                    // the routine waits a frame, so 100 points draw over up to 20 frames.
                    lGraphLine.positionCount = lGraphPointsToDraw.Count;
                    lGraphLine.SetPositions(lGraphPointsToDraw.ToArray());
                    yield return null;
                }
            }
            yield return null;
            // The flag clears one frame after the last chunk, so DrawGraph no longer stops this
            // run.
            _GraphDrawing = false;
        }
        #endregion
    }
}
