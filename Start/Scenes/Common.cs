// Objects most scenes share: the main camera, the database controller, the video player and the
// NGUI root holding the MenuController.
using UnityEngine;
using UnityEngine.Video;

namespace BrilaRia.Start
{
    public static partial class Scenes
    {
        /// <summary>The main camera with SceneController (and its Fader) and CameraController.</summary>
        public static GameObject MainCamera(Vector3 position)
        {
            GameObject camera = Make("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = position;
            camera.AddComponent<Camera>();
            SceneController scene = camera.AddComponent<SceneController>();
            scene.Fader = Make<CanvasGroup>("Fader", camera.transform);
            scene.BackgroundMusic = Resources.Load<AudioClip>("Music/Background");
            camera.AddComponent<CameraController>();
            return camera;
        }

        public static DatabaseController Database()
        {
            return Make<DatabaseController>("DatabaseController");
        }

        /// <summary>The video player the movies play on; the stand-in's videos end at once.</summary>
        public static VideoPlayerController VideoPlayer()
        {
            VideoPlayerController controller = Make<VideoPlayerController>("VideoPlayer");
            Set(controller, "_VideoPlayer", controller.gameObject.AddComponent<VideoPlayer>());
            Set(controller, "_VideoCamera", Make<Camera>("VideoCamera", controller.transform, false));
            UIPanel panel = Make<UIPanel>("SkipButtonPanel", controller.transform, false);
            Set(controller, "_SkipButtonPanel", panel);
            Set(controller, "_SkipButton", Trigger("SkipButton", panel.transform));
            return controller;
        }

        /// <summary>NGUI's root with its UI camera and the MenuController whose children are the menus.</summary>
        public static MenuController Menus()
        {
            GameObject root = Make("UI Root");
            root.AddComponent<UIRoot>();
            Camera camera = Make<Camera>("Camera", root.transform);
            camera.orthographic = true;
            camera.gameObject.AddComponent<UICamera>();
            return Make<MenuController>("MenuController", root.transform);
        }
    }
}
