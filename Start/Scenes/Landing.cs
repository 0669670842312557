// The booster landing scenes (FalconLanding, NewShepardLanding, and NewGlennLanding and
// DragonLanding, which MenuController also lists): the landing HUD and its controls, the pad and
// the terrain, the tutorial and yes/no pop-ups, the HUD of player values, and the space news. The
// rocket is Resources "<InventoryType>/Landing/<type>", built here as a prefab.
using UnityEngine;
using UnityEngine.SceneManagement;
using Action = BrilaRia.LandingInputController.Action;
using ExecutionType = BrilaRia.LandingInputController.ActionExecutionType;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        [Scene("FalconLanding")]
        [Scene("NewShepardLanding")]
        [Scene("NewGlennLanding")]
        [Scene("DragonLanding")]
        public static void Landing()
        {
            bool newShepard = SceneManager.GetActiveScene().name == "NewShepardLanding";
            // Falcon 9 first stage: 41.2 m by 3.7 m, Merlin 1D engines; its dry mass, propellant,
            // burn rate and thrust are LandingController's own defaults. New Shepard's booster:
            // 15 m by 3.7 m, one BE-3 of 490 kN burning about 0.16 t/s (estimated from its thrust
            // and specific impulse, as are its masses), no top thrusters.
            LandingRegisterRocket("Falcon9", 41.2f, true, 22.2f, 409.5f, 2.527f, 7607f);
            LandingRegisterRocket("NewShepard", 15f, false, 20.6f, 45f, 0.161f, 490f);

            GameObject camera = Make("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 25f, -120f);
            camera.AddComponent<Camera>();
            SceneController scene = camera.AddComponent<SceneController>();
            scene.Fader = Make<CanvasGroup>("Fader", camera.transform);
            Database();

            // The sea off Cape Canaveral and the drone ship's 91 m by 52 m deck; New Shepard's
            // pad near Van Horn, Texas, in the desert.
            GameObject terrain = Make("Terrain");
            terrain.tag = "Terrain";
            BoxCollider ground = terrain.AddComponent<BoxCollider>();
            ground.size = new Vector3(5000f, 1f, 5000f);
            ground.center = new Vector3(0f, -0.5f, 0f);
            GameObject pad = Make("LandingPad");
            pad.tag = "LandingObjects";
            pad.AddComponent<BoxCollider>().size = newShepard ? new Vector3(30f, 3f, 30f) : new Vector3(91f, 3f, 52f);

            GameObject root = Make("UI Root");
            root.AddComponent<UIRoot>();
            MenuController menuController = Make<MenuController>("MenuController", root.transform);
            Transform menus = menuController.transform;
            Camera uiCamera = Make<Camera>("UICamera", menus);
            uiCamera.orthographic = true;
            uiCamera.gameObject.AddComponent<UICamera>();

            LandingMenuController landing = LandingHud(menus, pad.transform);
            landing.DefaultRocketType = newShepard ? "NewShepard" : "Falcon9";
            LandingMainMenu(menus);
            YesNoMenu(menus);
            TutorialDialogMenu(menus);
            LandingSpaceNews(menus);
            // LandingController finds this label by name and moves it under the MenuController.
            Label("FalconGameLabel", root.transform);
        }

        /// <summary>The landing menu: gauges, nav ball, pad arrow, instructions and the controls.</summary>
        private static LandingMenuController LandingHud(Transform menus, Transform pad)
        {
            LandingMenuController landing = Make<LandingMenuController>("LandingMenu", menus);
            Transform t = landing.transform;
            landing.LandingTarget = pad;
            UISprite tank = Make<UISprite>("FuelTankStage1", t);
            Make<UISprite>("FuelStage1", tank.transform);
            Label("DifficultyLabel", t);
            landing.NavBallAltimeter = Label("NavBallAltimeter", t).transform;
            landing.NavBallMeter = Make<UISprite>("NavBallMeter", t).transform;
            landing.NavBallSphere = Make("NavBallSphere", t).transform;
            landing.VelocityReadout = Label("VelocityReadout", t);
            landing.AltitudeMeter = Make<UISlider>("AltitudeMeter", t).transform;
            landing.PadDistanceDisplay = Label("PadDistanceDisplay", t);

            // The instructions slide out of view when MoveLandingInstructions plays their tween.
            TweenPosition slide = Make<TweenPosition>("Instructions", t);
            slide.from = new Vector3(0f, -250f, 0f);
            slide.to = new Vector3(0f, -600f, 0f);
            slide.enabled = false;
            slide.transform.localPosition = slide.from;
            landing.Instructions = slide.transform;
            // The landing-gear warning, shown below WarningHeight while the legs are in.
            landing.Warning = Make("Warning", t, false);

            // The pad arrow; in four-arrow mode its sub-arrows show too.
            UISprite arrow = Make<UISprite>("NavArrow", t);
            arrow.width = 64;
            arrow.height = 32;
            for (int i = 1; i <= 3; i++)
            {
                Make<UISprite>("ArrowSub" + i, arrow.transform, false).transform.localPosition = new Vector3(80f * i, 0f, 0f);
            }
            landing.NavArrow = arrow.gameObject;

            UIEventTrigger selfDestruct = Trigger("SelfDestructButton", t);
            selfDestruct.onClick.Add(new EventDelegate(landing, "SelfDestruct"));
            landing.SelfDestructButton = selfDestruct;

            // The keys and the on-screen buttons (SendKeyOnTouch) send the same input names to
            // the LandingInputController, which calls the menu's setters.
            LandingInputController input = Make<LandingInputController>("Controls", t);
            LandingControl(input, "a", Action.TiltLeft, ExecutionType.Change, landing.SetTiltLeft);
            LandingControl(input, "d", Action.TiltRight, ExecutionType.Change, landing.SetTiltRight);
            LandingControl(input, "w", Action.TiltForward, ExecutionType.Change, landing.SetTiltForward);
            LandingControl(input, "s", Action.TiltBackward, ExecutionType.Change, landing.SetTiltBackward);
            LandingControl(input, "left", Action.StrafeLeft, ExecutionType.Change, landing.SetStrafeLeft);
            LandingControl(input, "right", Action.StrafeRight, ExecutionType.Change, landing.SetStrafeRight);
            LandingControl(input, "up", Action.StrafeForward, ExecutionType.Change, landing.SetStrafeForward);
            LandingControl(input, "down", Action.StrafeBackward, ExecutionType.Change, landing.SetStrafeBackward);
            LandingControl(input, "space", Action.MainThrust, ExecutionType.Change, landing.SetMainThruster);
            LandingControl(input, "l", Action.LandingGear, ExecutionType.Down, landing.SetLandingGear);
            LandingControl(input, "c", Action.Camera, ExecutionType.Down, landing.SetCamera);
            LandingControl(input, "x", Action.SelfDestruct, ExecutionType.Down, landing.SelfDestruct, false);
            landing.PauseButtonSprite = LandingControl(input, "p", Action.Pause, ExecutionType.Down, landing.Pause);
            landing.PauseButtonSprite.spriteName = "PauseGraphic";
            return landing;
        }

        /// <summary>A key bound to an action, and its on-screen button (self-destruct has its own).</summary>
        private static UISprite LandingControl(LandingInputController input, string key, Action action, ExecutionType type,
            UnityEngine.Events.UnityAction<bool> call, bool onScreen = true)
        {
            LandingInputController.ActionConnection connection = new LandingInputController.ActionConnection
            {
                Action = action,
                ActionExecutionType = type,
                OnAction = new LandingInputController.BoolEvent()
            };
            connection.OnAction.AddListener(call);
            input.ActionConnections.Add(connection);
            input.InputConnections.Add(new LandingInputController.InputConnection { Input = key, InputAction = action });
            if (!onScreen)
            {
                return null;
            }

            UISprite button = Make<UISprite>(action + "Button", input.transform);
            button.width = 64;
            button.height = 64;
            button.transform.localPosition = new Vector3(-600f + 70f * input.InputConnections.Count, -320f, 0f);
            button.gameObject.AddComponent<UIButton>();
            button.gameObject.AddComponent<SendKeyOnTouch>().Key = key;
            return button;
        }

        /// <summary>The HUD of player values (MainMenuController) the landing and the launch change.</summary>
        private static void LandingMainMenu(Transform menus)
        {
            MainMenuController main = Make<MainMenuController>("MainMenu", menus);
            Transform t = main.transform;
            // One real second adds 24 game seconds, the pace the player's game time keeps.
            main.TimeRatio = 1f;
            main.CreditsLabel = Label("CreditsLabel", t);
            main.RnDLabel = Label("RnDLabel", t);
            main.ReputationLabel = Label("ReputationLabel", t);
            main.TimeLabel = Label("TimeLabel", t);
            main.ExperienceBar = Make<UISprite>("ExperienceBar", t);
            foreach (Component c in new Component[] { main.CreditsLabel, main.RnDLabel, main.ReputationLabel, main.TimeLabel, main.ExperienceBar })
            {
                c.gameObject.AddComponent<UIEventTrigger>();
                c.gameObject.AddComponent<BoxCollider>();
            }
            main.CreditsButton = Trigger("CreditsButton", t);
            main.RnDButton = Trigger("RnDButton", t);
            main.ReputationButton = Trigger("ReputationButton", t);
            main.Tooltip = Label("Tooltip", t).transform;
            main.Tooltip.gameObject.SetActive(false);
        }

        /// <summary>The space news page shown after a landing, under SpaceNewsCanvas as MenuController finds it.</summary>
        private static void LandingSpaceNews(Transform menus)
        {
            GameObject news = Make("SpaceNewsMenu", Make("SpaceNewsCanvas", menus).transform);
            news.AddComponent<Animator>().enabled = false;
            SpaceNewsMenuController controller = news.AddComponent<SpaceNewsMenuController>();
            GameObject content = Make("SpaceNewsContent", news.transform, false);
            Make<UISprite>("SpaceNewsCoverImage", content.transform);
            Label("SpaceNewsDate", content.transform);
            Label("PersonalCongratsLabel", content.transform, "Congratulations {0} on landing your booster!");
            controller.SpaceNewsContent = content;
            foreach (string rocket in new[] { "Falcon9", "NewShepard" })
            {
                controller.LandingRocketToSprite.Add(new SpaceNewsMenuController.RocketSpaceNewsMap { Name = rocket, SpaceNews = "SpaceNews" + rocket });
            }
            news.AddComponent<LandingSpaceNewsClip>();
        }

        /// <summary>
        /// What the space news animation's clips do: in Unity, the clip the Animator plays when it is
        /// enabled, and the one it plays on each change of "Displayed", call EnableSpaceNewsElements
        /// by an animation event (nothing in the scripts calls it). The stand-in Animator plays no
        /// clips, so this sends that event, a frame after the change as a playing clip would.
        /// </summary>
        private class LandingSpaceNewsClip : MonoBehaviour
        {
            private bool _WasEnabled;
            private bool _WasDisplayed;

            private void LateUpdate()
            {
                Animator animator = GetComponent<Animator>();
                bool displayed = animator.GetBool("Displayed");
                if (animator.enabled && (!_WasEnabled || displayed != _WasDisplayed))
                {
                    SendMessage("EnableSpaceNewsElements");
                }
                _WasEnabled = animator.enabled;
                _WasDisplayed = displayed;
            }
        }

        /// <summary>
        /// Registers the landing rocket "RocketShip/Landing/type": rigidbody, engine force, leg
        /// animator, hull, nine thrusters (sound and exhaust), four fins, four legs, the secondary
        /// camera and the explosion point, with LandingController (off until the menu links it).
        /// Heights in metres, masses in tonnes, burn rate in t/s, thrust in kN.
        /// </summary>
        private static void LandingRegisterRocket(string type, float height, bool topThrusters, float dryMass,
            float propellant, float burnRate, float thrust)
        {
            GameObject rocket = GameObject.CreateAsset(type);
            Transform t = rocket.transform;
            Rigidbody body = rocket.AddComponent<Rigidbody>();
            body.mass = dryMass + propellant;
            rocket.AddComponent<ConstantForce>();
            rocket.AddComponent<Animator>();
            BoxCollider hull = rocket.AddComponent<BoxCollider>();
            hull.size = new Vector3(3.7f, height, 3.7f);
            hull.center = new Vector3(0f, height / 2f, 0f);

            LandingController controller = rocket.AddComponent<LandingController>();
            controller.enabled = false;
            controller.RocketMass = dryMass;
            controller.PropellentMass = propellant;
            controller.BurnRate = burnRate;
            controller.VerticalEngineThrust = thrust;
            controller.TopThrustersPresent = topThrusters;
            // The gauge reads empty at 10%; the legs warning shows below 300 m to players whose
            // reputation is under 20.
            controller.FuelCutoff = 0.1f;
            controller.StaticPropellentPercentage = 0.5f;
            controller.WarningHeight = 300f;
            controller.WarningReputationMaximum = 20;
            controller.DebugDisplays = new Transform[0];

            string[] axes = System.Enum.GetNames(typeof(LandingController.AxesEnum));
            for (int i = 0; i < axes.Length; i++)
            {
                GameObject thruster = Make(axes[i] + "Thruster", t);
                thruster.transform.localPosition = new Vector3(0f, i < 4 ? height - 2f : 1f, 0f);
                thruster.AddComponent<AudioSource>();
                thruster.AddComponent<ParticleSystem>();
                controller.Thrusters[i] = thruster;
            }
            for (int i = 0; i < 4; i++)
            {
                Quaternion around = Quaternion.Euler(0f, 90f * i, 0f);
                controller.Fins[i] = Make("Fin" + (i + 1), t).transform;
                controller.Fins[i].localPosition = around * new Vector3(2f, height - 3f, 0f);
                Transform leg = Make("LandingLeg" + (i + 1), t).transform;
                leg.localPosition = around * new Vector3(4f, 1f, 0f);
                leg.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
                controller.LandingLegs.Add(leg);
            }
            Camera secondary = Make<Camera>("SecondaryCamera", t);
            secondary.depth = 2f;
            secondary.transform.localPosition = new Vector3(0f, height + 20f, -40f);
            secondary.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
            controller.SecondaryCamera = secondary.transform;
            controller.ExplosionLocation = Make("ExplosionLocation", t);
            controller.Explosion = GameObject.CreateAsset("Explosion");
            controller.Crater = GameObject.CreateAsset("Crater");
            controller.WaterSplash = GameObject.CreateAsset("WaterSplash");

            Resources.Register("RocketShip/Landing/" + type, rocket);
        }
    }
}
