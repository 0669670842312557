// The action mini-games: AsteroidRacer, SpaceDebris and the SpaceBallStadium.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SpaceBall;
using UnityEngine;
using UnityEngine.UI;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Shared by every build of these scenes: MiniGamePrefab fills each one once, and later
        /// builds reuse the same object.
        /// </summary>
        private static GameObject s_RacerAsteroid;
        private static GameObject s_RacerPowerUp;
        private static GameObject s_RacerExplosion;
        private static GameObject s_SpaceDebris;

        [Scene("AsteroidRacer")]
        public static void AsteroidRacer()
        {
            MiniGameCamera(new Vector3(0f, 0f, -10f));
            Database();
            Transform menus = Menus().transform;
            // The UI root is the menus' parent, and it gets an AudioSource.
            GameObject ui = menus.parent.gameObject;
            ui.AddComponent<AudioSource>();
            // This must run before the Find below: QuitButton is a direct child that MiniGameMenus
            // creates.
            MiniGameMenus(menus);

            AsteroidRacerGameController game = Make<AsteroidRacerGameController>("GameController");
            game.UI = ui;
            game.QuitButton = menus.Find("QuitButton").GetComponent<UIEventTrigger>();
            game.ScoreLabel = Label("ScoreLabel", ui.transform, "Score: 0");
            Transform background = Make("Background", ui.transform).transform;
            // Each handler is named as a string. SetCamera takes true for first person and false
            // for third person.
            Trigger("StartButton", background).Add("onClick", game, "StartGame");
            Trigger("FirstPersonButton", background).Add("onClick", game, "SetCamera", true);
            Trigger("ThirdPersonButton", background).Add("onClick", game, "SetCamera", false);

            GameObject asteroid = MiniGamePrefab(ref s_RacerAsteroid, "Asteroid", prefab =>
            {
                prefab.AddComponent<VehicleController>();
                prefab.AddComponent<SphereCollider>();
            });
            GameObject powerUp = MiniGamePrefab(ref s_RacerPowerUp, "PowerUp", prefab =>
            {
                // Power-ups carry the "PowerUp" tag and a trigger sphere collider, unlike
                // asteroids, whose collider is solid.
                prefab.tag = "PowerUp";
                prefab.AddComponent<VehicleController>();
                prefab.AddComponent<AudioSource>();
                prefab.AddComponent<MeshRenderer>();
                prefab.AddComponent<SphereCollider>().isTrigger = true;
            });
            // Both cameras share the same two prefabs, and only the third-person camera starts
            // active. The first-person view sits at x -19, just behind the player's x -17.14, and
            // is turned 90 degrees so it looks along +x.
            game.FirstPersonCamera = RacerCamera("FirstPersonCamera", new Vector3(-19f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f), asteroid, powerUp, false);
            game.ThirdPersonCamera = RacerCamera("ThirdPersonCamera", new Vector3(0f, 0f, -30f), Quaternion.identity, asteroid, powerUp, true);
            // Each view carries its own top-score Text as a child.
            game.VRTopScore = Make<Text>("VRTopScore", game.FirstPersonCamera.transform);
            game.TopDownTopScore = Make<Text>("TopDownTopScore", game.ThirdPersonCamera.transform);

            AsteroidRacerPlayerController player = Make<AsteroidRacerPlayerController>("Player");
            player.transform.position = new Vector3(-17.14f, 0f, 0f);
            // Movement keys are given by their string names.
            player.MoveUpKeys = new[] { "up", "w" };
            player.MoveDownKeys = new[] { "down", "s" };
            player.GameController = game;
            player.MovementSpeed = 10f;
            player.Explosion = MiniGamePrefab(ref s_RacerExplosion, "Explosion", prefab =>
            {
                prefab.AddComponent<DestroyParticles>();
            });
            // The player's collider is a trigger.
            player.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            player.gameObject.AddComponent<AudioSource>();
            Make<MeshRenderer>("Ship", player.transform);
            Make<AudioSource>("Fly", player.transform);

            // Three road pieces 24 apart, ending where BackgroundController moves a piece 72 ahead.
            BackgroundController road = Make<BackgroundController>("Road");
            road.transform.position = new Vector3(500f, 0f, 2f);
            road.RoadPieces = new List<Transform>();
            for (int i = 0; i < 3; i++)
            {
                Transform piece = Make("RoadPiece" + (i + 1), road.transform).transform;
                // Local x values -509, -485 and -461 sit at world x -9, 15 and 39 under the road's
                // x of 500. Together they span 3 × 24 = 72.
                piece.localPosition = new Vector3(-509f + 24f * i, 0f, 0f);
                road.RoadPieces.Add(piece);
            }
        }

        /// <summary>A view of the race with the obstacle and power-up generator StartGame turns on.</summary>
        private static GameObject RacerCamera(string name, Vector3 position, Quaternion rotation, GameObject asteroid, GameObject powerUp, bool active)
        {
            // Made at the scene root, in the active state given.
            GameObject view = Make(name, null, active);
            view.transform.position = position;
            view.transform.rotation = rotation;
            view.AddComponent<Camera>();
            CarGenerator generator = view.AddComponent<CarGenerator>();
            generator.VehiclePrefabs = new List<GameObject> { asteroid };
            generator.PowerUpPrefab = powerUp;
            generator.NewCarSpeed = 30f;
            generator.enabled = false;
            return view;
        }

        [Scene("SpaceDebris")]
        public static void SpaceDebris()
        {
            Camera camera = MiniGameCamera(new Vector3(0f, 0f, -10f));
            // An orthographic size of 8 shows 16 world units vertically.
            camera.orthographic = true;
            camera.orthographicSize = 8f;
            Database();
            VideoPlayer();
            Transform menus = Menus().transform;
            Transform ui = menus.parent;
            MiniGameMenus(menus);
            UISprite powerBarBackground = Make<UISprite>("PowerBarBackground", ui);
            UISprite powerBarFill = Make<UISprite>("PowerBarFill", ui);
            GameObject background = Make("Background");

            GameObject station = Make("ISS");
            // The station is tagged "Player" and has a CircleCollider2D but no 3D Collider, so
            // Runner's collide and trigger send it the 2D messages.
            station.tag = "Player";
            station.AddComponent<MeshRenderer>();
            station.AddComponent<CircleCollider2D>();
            ISS iss = station.AddComponent<ISS>();
            for (int i = 0; i < 6; i++)
            {
                // Six textures, ISSDamage0 to ISSDamage5, in index order. Resources.Load gives
                // null for a missing one.
                iss.TextureList.Add(Resources.Load<Texture2D>("Textures/ISSDamage" + i));
            }
            DebrisGenerator generator = station.AddComponent<DebrisGenerator>();
            generator.AnimatedDebrisSpritePrefab = MiniGamePrefab(ref s_SpaceDebris, "Debris", prefab =>
            {
                prefab.tag = "Debris";
                prefab.AddComponent<Animator>();
                prefab.AddComponent<AudioSource>();
                prefab.AddComponent<CircleCollider2D>();
                prefab.AddComponent<Debris>();
            });
            generator.Background = background;
            generator.PowerBarFill = powerBarFill.gameObject;
            generator.PowerBarBackground = powerBarBackground.gameObject;
            generator.Score = Label("Score", ui, "Score: 0");
            // Depends on MiniGameMenus having already run for these menus.
            generator.QuitButton = menus.Find("QuitButton").GetComponent<UIEventTrigger>();

            Laser laser = Make<Laser>("Laser");
            laser.tag = "Laser";
            laser.gameObject.AddComponent<AudioSource>();
            laser.gameObject.AddComponent<CircleCollider2D>();
            // The laser gets the same fill sprite whose GameObject the generator received.
            laser.PowerBarFill = powerBarFill;
            // The UICamera field is given the main camera made above.
            laser.UICamera = camera;
        }

        /// <summary>The main camera with its SceneController: a fixed view (no CameraController to orbit it).</summary>
        private static Camera MiniGameCamera(Vector3 position)
        {
            Camera camera = Make<Camera>("Main Camera");
            // The MainCamera tag is what makes Camera.main, used by Runner's point command, return
            // this camera.
            camera.tag = "MainCamera";
            camera.transform.position = position;
            SceneController scene = camera.gameObject.AddComponent<SceneController>();
            scene.Fader = Make<CanvasGroup>("Fader", camera.transform);
            scene.BackgroundMusic = Resources.Load<AudioClip>("Music/Background");
            return camera;
        }

        /// <summary>The mini-games' menus: the Yes/No pop-up, the feedback menu and the quit button.</summary>
        private static void MiniGameMenus(Transform menus)
        {
            YesNoMenu(menus);

            // Opened by MenuController.OpenSubMenu through its UIPlayTween, which activates it and
            // scales it up: closed, it is scaled to zero (so enabling it does not open it).
            FeedbackMenuController feedback = Menu("FeedbackMenu", menus, typeof(FeedbackMenuController)).GetComponent<FeedbackMenuController>();
            // The menu starts inactive. EnableThenPlay lets a play activate it first.
            feedback.gameObject.SetActive(false);
            UIPlayTween play = feedback.gameObject.AddComponent<UIPlayTween>();
            play.ifDisabledOnPlay = UIPlayTween.EnableCondition.EnableThenPlay;
            feedback.Stars = new UIEventTrigger[5];
            for (int i = 0; i < feedback.Stars.Length; i++)
            {
                // Five stars named Star1 to Star5, each with a sprite.
                feedback.Stars[i] = Trigger("Star" + (i + 1), feedback.transform);
                feedback.Stars[i].gameObject.AddComponent<UISprite>();
            }
            feedback.SubmitButton = Trigger("SubmitButton", feedback.transform);
            Label("SubmitButtonLabel", feedback.SubmitButton.transform, "Submit");

            // Callers look this button up as a direct child of menus.
            Trigger("QuitButton", menus);
        }

        /// <summary>A prefab the mini-games instantiate, built once.</summary>
        private static GameObject MiniGamePrefab(ref GameObject prefab, string name, Action<GameObject> build)
        {
            // UnityEngine.Object's bool is false for both null and destroyed objects, so a
            // destroyed prefab is rebuilt. The ref writes the new prefab back into the static
            // field.
            if (!prefab)
            {
                prefab = GameObject.CreateAsset(name);
                build(prefab);
            }
            return prefab;
        }

        [Scene("SpaceBallStadium")]
        public static void SpaceBallStadium()
        {
            // This scene builds no database and no menus, only the camera, two global-variable
            // setters and the gate.
            MiniGameCamera(new Vector3(0f, 10f, -30f));

            GameObject username = Make("Username");
            SetGlobalStringVariable setUsername = username.AddComponent<SetGlobalStringVariable>();
            // The setter's GlobalVariable member is filled through Set by name with the global's
            // name, and its value comes from the GetUsername component on the same object.
            Set(setUsername, "GlobalVariable", "Username");
            setUsername.GetFunction = username.AddComponent<GetUsername>();

            GameObject spaceballGame = Make("SpaceballGame");
            SetGlobalBoolVariable setSpaceballGame = spaceballGame.AddComponent<SetGlobalBoolVariable>();
            Set(setSpaceballGame, "GlobalVariable", "SpaceballGame");
            setSpaceballGame.GetFunction = spaceballGame.AddComponent<GetSpaceballGame>();

            // The gate's state machine opens it on entering its start state: its collider becomes a trigger.
            GameObject gate = Make("Gate");
            gate.AddComponent<BoxCollider>();
            // An FsmOwnerDefault left at its default points the action at the FSM's own
            // GameObject, here the gate.
            gate.AddComponent<PlayMakerFSM>().StartStateActions.Add(new ToggleIsTrigger { gameObject = new FsmOwnerDefault() });
        }
    }
}
