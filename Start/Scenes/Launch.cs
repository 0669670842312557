// The launch sites: every scene MenuController counts as a launch scene (the inventory's Launch button
// loads the one its rocket's coordinates name). The rocket stands on the pad in its smoke, under a sky
// set to the game's date and the site; the launch menu asks the maths questions (answer buttons, the
// number pad and the drawing pad, the graph), counts down, shows the fuel, nav ball and the success
// messages; the HUD of player values takes the credits and difficulty; the tutorial box and the yes/no
// pop-up (a tutorial step ends at Sea Launch). The pad rocket is replaced by
// Resources "<InventoryType>/Launch/<type>" of the player's rocket, built here as a prefab. In
// SolarSystem (SolarSystemLaunch) the same launch menu follows the rocket to orbit, and the rocket
// there is Resources "<InventoryType>/Space/<type>" with its stages.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        [Scene("BaikonurCosmodrome")]
        [Scene("Wallops")]
        [Scene("SeaLaunch")]
        [Scene("Cape Canaveral")]
        [Scene("GuianaSpaceCentre")]
        [Scene("LC-39A")]
        [Scene("LC-40")]
        [Scene("NewShepardLaunch")]
        public static void Launch()
        {
            // Falcon 9 with a Crew Dragon: 70 m by 3.7 m, its capsule's abort engines carry it away;
            // New Shepard: 18 m by 3.7 m, its crew capsule has an escape motor; Zenit: 59.6 m by 3.9 m,
            // two cables like the Falcon's.
            LaunchRegisterRocket("Falcon9", 70f, 2);
            LaunchRegisterRocket("NewShepard", 18f, 4);
            LaunchRegisterRocket("Zenit", 59.6f, 2);
            string type = SceneManager.GetActiveScene().name == "NewShepardLaunch" ? "NewShepard" : "Falcon9";

            // The camera follows the rocket (it starts before the rocket, which hands it its
            // replacement).
            GameObject camera = MainCamera(new Vector3(-150f, 20f, -250f));
            Database();

            // The pad holds the rocket and the smoke every particle system of the scene makes at
            // lift-off; the rocket is named after its type, whose data (Resources "XML/<type>") it
            // carries until the player's rocket replaces it.
            GameObject pad = Make("LaunchPad");
            Make<ParticleSystem>("Smoke", pad.transform);
            GameObject rocket = Object.Instantiate(Resources.Load<GameObject>("RocketShip/Launch/" + type), pad.transform);
            rocket.name = type;
            camera.GetComponent<CameraController>().Target = rocket.transform;

            // The sky of the game's date over the site; the pad's floodlights burn at night.
            GameObject sky = Make("SkyDome");
            sky.AddComponent<TOD_Sky>();
            sky.AddComponent<TOD_Time>();
            SkyDomeController dome = sky.AddComponent<SkyDomeController>();
            dome.SceneLights = Make("PadLights", pad.transform).transform;
            Make<Light>("Floodlight1", dome.SceneLights);
            Make<Light>("Floodlight2", dome.SceneLights);

            GameObject root = Make("UI Root");
            root.AddComponent<UIRoot>();
            MenuController menuController = Make<MenuController>("MenuController", root.transform);
            Transform menus = menuController.transform;
            LaunchCursor(menus);
            LaunchMenu(menus);
            LandingMainMenu(menus);
            YesNoMenu(menus);
            TutorialDialogMenu(menus);
            // The launch turns off the colliders of the navigation icons.
            Make("NavigationMenu", menus);
        }

        /// <summary>The launch in space: its menu, the pen cursor of the drawing pad and the rockets with their stages.</summary>
        static partial void SolarSystemLaunch(Transform menus)
        {
            LaunchCursor(menus);
            LaunchMenu(menus);
            // The main camera leaves out NGUI's layer: the rays by which it clears its way to a
            // target (CameraController) pass the menu's buttons by.
            Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
            LaunchRegisterSpaceRocket("Falcon9", 2);
            LaunchRegisterSpaceRocket("NewShepard", 1);
            LaunchRegisterSpaceRocket("Zenit", 2);
            // The satellites a rocket carries (the products of the catalogue) go into orbit as their
            // model, Resources "Product/<type>", with a collider about its size for the pointer.
            foreach (string satellite in new[] { "Dove", "Jason2" })
            {
                GameObject model = GameObject.CreateAsset(satellite);
                model.AddComponent<SpaceObjectComponent>();
                model.AddComponent<BoxCollider>();
                Resources.Register("Product/" + satellite, model);
            }
            // The engines' trails: the one lit at lift-off and at a stage switch, and the one out of
            // the atmosphere (the rocket stops them when it crashes).
            foreach (string trail in new[] { "SmokeTrail", "Smoke3" })
            {
                GameObject smoke = GameObject.CreateAsset(trail);
                smoke.AddComponent<ParticleSystem>();
                Resources.Register("SolarSystem/" + trail, smoke);
            }
        }

        /// <summary>The game's cursor on the MenuController (the drawing pad swaps in its pen on hover).</summary>
        private static void LaunchCursor(Transform menus)
        {
            if (menus.GetComponent<CustomCursor>() == null)
            {
                CustomCursor cursor = menus.gameObject.AddComponent<CustomCursor>();
                cursor.CursorAnimation = new Texture2D[0];
                cursor.BrilaRiaCursor = Resources.Load<Texture2D>("Cursors/BrilaRiaCursor");
            }
        }

        /// <summary>
        /// The launch menu: its own UI camera, the question (text, "x =", two images, the graph with
        /// its line), five answer buttons, the typed answer, the launch and eject buttons, the count
        /// down, the question facts, the nav ball, three fuel tanks with their explosions, the success
        /// message with its coins and sounds, and the pads.
        /// </summary>
        private static LaunchMenuController LaunchMenu(Transform menus)
        {
            GameObject menu = Make("LaunchMenu", menus);
            menu.AddComponent<AudioSource>();
            LaunchMenuController launch = menu.AddComponent<LaunchMenuController>();
            Transform t = menu.transform;

            // The UI camera the pads find under the MenuController (in SolarSystem it goes off with
            // the menu when the rocket reaches orbit).
            Camera uiCamera = Make<Camera>("Camera", t);
            uiCamera.orthographic = true;
            uiCamera.gameObject.AddComponent<UICamera>();

            // The question and its answers show from the start (the graph question writes its
            // answers into the buttons' labels as it is set); "x =" shows with a typed question.
            launch.QuestionText = Label("QuestionText", t);
            launch.QuestionTextXEquals = Label("QuestionTextXEquals", t, "x =");
            launch.QuestionTextXEquals.gameObject.SetActive(false);
            launch.QuestionImage1 = Make<UISprite>("QuestionImage1", t, false);
            launch.QuestionImage2 = Make<UISprite>("QuestionImage2", t, false);
            launch.Graph = Make<UISprite>("Graph", t);
            launch.Graph.SetDimensions(400, 400);
            Make<LineRenderer>("GraphLine", launch.Graph.transform);
            launch.AnswerButtons = new List<UIEventTrigger>();
            for (int i = 1; i <= 5; i++)
            {
                UIEventTrigger answer = Trigger("AnswerButton" + i, t);
                answer.gameObject.AddComponent<UILabel>();
                launch.AnswerButtons.Add(answer);
            }
            launch.AnswerText = Label("AnswerText", t);

            launch.LaunchButton = Trigger("LaunchButton", t);
            Label("Label", launch.LaunchButton.transform, "Launch");
            launch.EmergencyEjectButton = Trigger("EmergencyEjectButton", t);
            Label("Label", launch.EmergencyEjectButton.transform, "Emergency Eject");
            launch.CountDownLabel = Label("CountDownLabel", t);
            launch.MenuAnswersPerQuestion = Label("MenuAnswersPerQuestion", t);
            launch.MenuLaunchDifficulty = Label("MenuLaunchDifficulty", t);
            launch.MenuQuestionTotals = Label("MenuQuestionTotals", t);
            launch.MenuQuestionType = Label("MenuQuestionType", t);

            GameObject navBall = Make("NavBall", t);
            launch.NavBallSphere = Make("NavBallSphere", navBall.transform).transform;
            launch.NavBallSpeedometer = Make<UISprite>("NavBallSpeedometer", navBall.transform);
            launch.NavBallSpeedometer.fillAmount = 0f;
            launch.NavBallAltitude = Label("NavBallAltitude", navBall.transform, "0");

            // Each tank holds its fuel (a filled sprite) and the explosion played when it blows.
            launch.StageExplosionAnimations = new List<Animator>();
            UISprite[] fuel = new UISprite[3];
            for (int i = 1; i <= 3; i++)
            {
                UISprite tank = Make<UISprite>("FuelTankStage" + i, t);
                fuel[i - 1] = Make<UISprite>("FuelStage" + i, tank.transform);
                Animator explosion = Make<Animator>("ExplosionStage" + i, tank.transform);
                explosion.gameObject.AddComponent<SpriteRenderer>().enabled = false;
                launch.StageExplosionAnimations.Add(explosion);
            }
            launch.Stage1Fuel = fuel[0];
            launch.Stage2Fuel = fuel[1];
            launch.Stage3Fuel = fuel[2];

            SuccessDisplay success = menu.AddComponent<SuccessDisplay>();
            success.StatusLabel = Label("StatusLabel", t);
            success.StatusLabel.gameObject.AddComponent<Animator>();
            success.CoinAnimation = Make<ParticleSystem>("CoinAnimation", t, false);
            success.CorrectAudio = new List<AudioClip> { Resources.Load<AudioClip>("Audio/Correct1"), Resources.Load<AudioClip>("Audio/Correct2") };
            success.IncorrectAudio = Resources.Load<AudioClip>("Audio/Incorrect");
            success.SuccessPhrases = new[] { "Correct!", "Great job!", "Well done!", "Excellent!", "Nice work!", "You got it!" };

            launch.Pads = LaunchPads(t);
            // NGUI's layer, which the world cameras leave out.
            foreach (Transform part in menu.GetComponentsInChildren<Transform>(true))
            {
                part.gameObject.layer = LayerMask.NameToLayer("UI");
            }
            return launch;
        }

        /// <summary>
        /// The pads, slid in at lift-off: the number pad (a button per key, named as the key it
        /// sends), the drawing pad, the buttons that switch and clear them, and the blocker that
        /// keeps the number pad shut during the count down.
        /// </summary>
        private static Pads LaunchPads(Transform launchMenu)
        {
            GameObject padsObject = Make("Pads", launchMenu);
            TweenPosition slide = padsObject.AddComponent<TweenPosition>();
            slide.from = new Vector3(0f, -900f, 0f);
            slide.to = new Vector3(0f, -250f, 0f);
            slide.enabled = false;
            padsObject.transform.localPosition = slide.from;
            Pads pads = padsObject.AddComponent<Pads>();
            Transform t = padsObject.transform;
            pads.ButtonPressed = new Pads.StringEvent();
            pads.CursorTexture = Resources.Load<Texture2D>("Cursors/Pen");
            pads.UserCanSwitch = true;

            pads.ClearButton = Trigger("ClearButton", t);
            Label("Label", pads.ClearButton.transform, "Clear");
            pads.DrawButton = Trigger("DrawButton", t);
            Label("Label", pads.DrawButton.transform, "Draw");
            pads.NumberButton = Trigger("NumberButton", t);
            Label("Label", pads.NumberButton.transform, "123");

            UITexture scratchpad = Make<UITexture>("Scratchpad", t);
            scratchpad.SetDimensions(300, 300);
            scratchpad.gameObject.AddComponent<UIEventTrigger>();
            scratchpad.gameObject.AddComponent<BoxCollider>();
            pads.Scratchpad = scratchpad.gameObject;
            BoxCollider blocker = Make<BoxCollider>("NumPadBlocker", t);
            blocker.enabled = false;
            pads.NumPadBlocker = blocker.transform;

            pads.Numberpad = Make("Numberpad", t);
            foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "-", ".", "backspace", "enter" })
            {
                GameObject button = Make(key, pads.Numberpad.transform);
                button.AddComponent<UIButton>();
                button.AddComponent<BoxCollider>();
                Label("Label", button.transform, key);
            }
            return pads;
        }

        /// <summary>
        /// Registers the pad rocket "RocketShip/Launch/type" (height in metres): its body (rigidbody,
        /// hull collider and mesh), engine sound (off until lift-off) and data, RocketLaunchController
        /// with the flames it spawns at the engines, the crash explosion and the escape capsule on top
        /// (its abort engines' effects off), the engine's lens flare, and the launch flare with the
        /// umbilical cables that fall away.
        /// </summary>
        private static void LaunchRegisterRocket(string type, float height, int cables)
        {
            GameObject rocket = GameObject.CreateAsset(type);
            Transform t = rocket.transform;
            rocket.AddComponent<Rigidbody>().isKinematic = true;
            BoxCollider hull = rocket.AddComponent<BoxCollider>();
            hull.size = new Vector3(3.7f, height, 3.7f);
            hull.center = new Vector3(0f, height / 2f, 0f);
            Make<MeshRenderer>("Body", t);
            rocket.AddComponent<AudioSource>().enabled = false;
            rocket.AddComponent<SpaceObjectComponent>();

            RocketLaunchController controller = rocket.AddComponent<RocketLaunchController>();
            controller.FlameSpawnLocation = Make("FlameSpawnLocation", t).transform;
            controller.FlameJetLocations = Make("FlameJetLocations", t).transform;
            controller.FlameSpawn = GameObject.CreateAsset("Flame");
            controller.FlameSpawn.AddComponent<ParticleSystem>();
            controller.FlameJetSpawn = GameObject.CreateAsset("FlameJet");
            controller.FlameJetSpawn.AddComponent<ParticleSystem>();
            controller.RocketCrashExplosionPrefab = GameObject.CreateAsset("RocketCrashExplosion");

            controller.EscapeModule = Make("Capsule", t);
            controller.EscapeModule.transform.localPosition = new Vector3(0f, height - 4f, 0f);
            Make<MeshRenderer>("CapsuleBody", controller.EscapeModule.transform);
            controller.EscapeModuleEffects = Make("EscapeModuleEffects", controller.EscapeModule.transform, false);
            controller.EscapeModuleEffects.AddComponent<ParticleSystem>();
            // The abort engines push the capsule away at about 100 m/s; the camera watches from
            // 150 m aside, looking at the capsule, and takes 2 s to get there.
            controller.EscapeModuleSpeed = 100f;
            controller.CameraDistanceFromModule = 150f;
            controller.CameraPositionLerpTime = 2f;
            controller.CameraOffsetFromRocket = new Vector3(0f, height - 4f, 0f);

            GameObject engineFlare = Make("EngineFlare", t);
            engineFlare.AddComponent<LensFlare>();
            engineFlare.AddComponent<LensFlareController>();

            GameObject flare = Make("LaunchFlare", t);
            flare.AddComponent<LensFlare>();
            GameObject[] lines = new GameObject[cables];
            for (int i = 0; i < cables; i++)
            {
                lines[i] = Make("UmbilicalCable" + (i + 1), t);
                lines[i].transform.localPosition = new Vector3(2f, height * (i + 1) / (cables + 1), 0f);
                lines[i].AddComponent<SkinnedMeshRenderer>();
                lines[i].AddComponent<Rigidbody>().useGravity = false;
            }
            if (type == "NewShepard")
            {
                NewShepardLensFlare shepard = flare.AddComponent<NewShepardLensFlare>();
                shepard.RocketLauncher = controller;
                shepard.NewShepardCableOne = lines[0];
                shepard.NewShepardCableTwo = lines[1];
                shepard.NewShepardCableThree = lines[2];
                shepard.NewShepardCableFour = lines[3];
            }
            else
            {
                // The Falcon's two cables show when the flare starts, then fall.
                Falcon9LensFlare falcon = flare.AddComponent<Falcon9LensFlare>();
                falcon.RocketLauncher = controller;
                falcon.Falcon9CableOne = lines[0];
                falcon.Falcon9CableTwo = lines[1];
                lines[0].SetActive(false);
                lines[1].SetActive(false);
            }

            Resources.Register("RocketShip/Launch/" + type, rocket);
        }

        /// <summary>
        /// Registers the rocket that flies in SolarSystem, "RocketShip/Space/type": its data, its
        /// body, and its stages (numbered from 1, the one that separates first) with their colliders.
        /// </summary>
        private static void LaunchRegisterSpaceRocket(string type, int stages)
        {
            GameObject rocket = GameObject.CreateAsset(type);
            rocket.AddComponent<SpaceObjectComponent>();
            rocket.AddComponent<Rigidbody>().isKinematic = true;
            for (int i = 1; i <= stages; i++)
            {
                GameObject stage = Make("Stage" + i, rocket.transform);
                stage.transform.localPosition = new Vector3(0f, 0.5f * (i - 1), 0f);
                stage.AddComponent<SubStageController>().StageNumber = i;
                stage.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.5f, 0.1f);
                stage.AddComponent<MeshRenderer>();
            }
            Resources.Register("RocketShip/Space/" + type, rocket);
        }
    }
}
