using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrilaRia
{
    /// <summary>
    /// Handles the fades, background music, movie playback and scene loading for the scene it sits
    /// in.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        /// <summary>Indicates if we are showing debug buttons.</summary>
        public bool ShowDebugButtons = true;
        public float FadeSpeed = 1f;
        public AudioClip BackgroundMusic;
        public CanvasGroup Fader;
        public Camera MinimapCamera;
        public GameObject SkipButtonCamera;

        public bool MoviePlaying { get; private set; }

        /// <summary>Indicators if we are compacting the scene buttons.</summary>
        private bool _CollapseSceneButtons = true;
        private bool _SkipButtonInitialized;
        private bool _StoppedHandlerAdded;
        private Hashtable _MenuTweens = new Hashtable();

        private CameraController _CameraController;

        /// <summary>
        /// Start run before Start of other classes so it can set the gravity before other classes would use the default.
        /// </summary>
        void Awake()
        {
            // set world settings
            if (SceneManager.GetActiveScene().name == "SpaceBallStadium")
            {
                // Physics.gravity is global and persists across scene loads. The stadium uses a
                // weaker value, so every other scene sets the standard value back.
                Physics.gravity = new Vector3(0f, -3f, 0f);
            }
            else
            {
                Physics.gravity = new Vector3(0f, -9.8f, 0f);
            }

            // turns off the simulated mouse clicks with touches
            Input.simulateMouseWithTouches = false;
            Debug.Log("simulated mouse touches are now off.");

            if (BackgroundMusic)
            {
                MusicManager.PlayMusic(BackgroundMusic, true);
            }
            else
            {
                MusicManager.StopMusic();
            }

            // set up movie depth change
            MoviePlaying = false;

            // the initial state should be solid and interactable
            if (Fader)
            {
                // The fade-in below lowers alpha from this starting value of 1.
                Fader.alpha = 1f;
            }

            // fade in to reveal the scene
            
            StartCoroutine(FadeInCoroutines());

           
        }

        void Start()
        {
            if (GetComponent<CameraController>())
            {
                _CameraController = GetComponent<CameraController>();
            }
            
        }

        /// <summary>
        /// Sets the correct video clip for each interactable item or dialog.
        /// </summary>
        void SetVideo()
        {
            if (MenuController.InLoginScreen)
            {
                // Each scene flag picks a clip from StreamingAssets. If no flag and dialog match,
                // no clip is set here.
                VideoPlayerController.SetVideo(Application.streamingAssetsPath + "/CompanyLogo.mp4");
            }

            if (MenuController.InSolarSystem)
            {
                switch (IOController.Player.CurrentDialog)
                {
                    case Enumerations.EventType.SpaceXVideo:
                        VideoPlayerController.SetVideo(Application.streamingAssetsPath + "/SpaceXLauncher.mp4");
                        break;
                    default:
                        break;
                }
            }
            if (MenuController.InSpaceDebris)
            {
                switch (IOController.Player.CurrentDialog)
                {
                    case Enumerations.EventType.SpaceDebrisLaser:
                        VideoPlayerController.SetVideo(Application.streamingAssetsPath + "/DebrisLaser.mp4");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Display skip button after 4 seconds.
        /// </summary>
        public void DisplaySkipButton()
        {
            // The skip button is activated only after 4 seconds.
            StartCoroutine(DelayObjectActivation(SkipButtonCamera, true, 4f));
        }

        /// <summary>
        /// Switch all clickable interaction off and play movie.
        /// </summary>
        public void PlayMovieUMP()
        {
            // This guard stops a second call from restarting the movie while one is playing.
            if (MoviePlaying)
            {
                return;

            }
            SetVideo();
            VideoPlayerController.PlayVideo();
            // EndMovie runs when the video player reports that it has stopped.
            if (!_StoppedHandlerAdded)
            {
                _StoppedHandlerAdded = true;
                VideoPlayerController.Stopped += delegate { if (this != null) EndMovie(); };
            }

            if (MenuController.InLoginScreen)
            {
                MenuController.LoginMenu.GetComponent<LoginMenuController>().enabled = false;
                Cursor.visible = false;
                // The main camera's depth is raised during the login movie. EndMovie sets it back
                // to 0.
                Camera.main.depth = 2f;
            }

            MoviePlaying = true;
            MusicManager.StopMusic();
        }

        /// <summary>
        /// When the movie ends, prepare cursor, fullscreen and turn on clickable interactions.
        /// </summary>
        public void EndMovie()
        {
            if (MenuController.LoginMenu && MenuController.LoginMenu.GetComponent<LoginMenuController>())
            {
                MenuController.LoginMenuController.enabled = true;
                MenuController.LoginMenuController.GetComponent<BoxCollider>().enabled = false;
            }

            Cursor.visible = true;

            if (SkipButtonCamera)
            {
                SkipButtonCamera.SetActive(false);
            }

            MoviePlaying = false;
            Camera.main.depth = 0f;

            if (BackgroundMusic)
            {
                MusicManager.PlayMusic(BackgroundMusic, true);
            }

            // Movies shown on the login screen are not recorded in the player's history.
            if (MenuController.InLoginScreen)
            {
                return;
            }

            AddVideoToHistory();
        }

        /// <summary>
        /// sets videos to be displayed within their specific game context.
        /// </summary>
        public void AddVideoToHistory()
        {
            // Each watched video records its own event together with the event that follows it.
            // SpaceDebrisLaser is followed by None.
            if(IOController.Player.CurrentDialog == Enumerations.EventType.SpaceXVideo)
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.SpaceXVideo, Enumerations.EventType.ElonIntroduction);
            }

            if (IOController.Player.CurrentDialog == Enumerations.EventType.KhanAcademyVideo)
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.KhanAcademyVideo, Enumerations.EventType.FillContract);
            }

            if (IOController.Player.CurrentDialog == Enumerations.EventType.SpaceDebrisLaser)
            {
                IOController.Player.AddEventToHistory(Enumerations.EventType.SpaceDebrisLaser, Enumerations.EventType.None);
            }
        }

        /// <summary>
        /// Used for loading within the same context. Can be used in external context to SceneController but SceneController places "faded" object in alpha.
        /// </summary>
        /// <param name="scene"></param>
        public void SwitchSceneName(string scene)
        {
            // Alpha is forced to 0 so the fade-out always starts from transparent. LoadNextScene
            // waits for it to reach 1.
            Fader.alpha = 0;
            StartCoroutine(FadeOutCoroutine());
            StartCoroutine(LoadNextScene(scene));
        }

        public void LoadMiniGame()
        {
            LoadingMenuController.LoadScene("SpaceBallStadium");
        }

        /// <summary>
        /// Used for loading complete context changes.
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        IEnumerator LoadNextScene(string scene)
        {

            //While the screen is fading to black, do not load next scene.
            //This is necessary for cases when data is written on logout, etc...
            yield return new WaitWhile(() => Fader.alpha != 1);
            // The waits run in order, so a query started during the fade is still awaited before
            // loading.
            yield return new WaitWhile(() => DatabaseController.Instance.QueriesRunning > 0);

            //if we are forced offline, allow routing back to login screen else nah
            if(LoginMenuController.ForcedOffline)
            {
                // While forced offline, only the login screen loads. Any other request is dropped,
                // and the screen stays covered by the fader.
                if (scene.Equals("LoginScreen")){
                    SceneManager.LoadScene(scene); 
                }
                else
                {
                    Debug.LogFormat("Canceled load scene '{0}'. Reason: Forced offline.", scene);
                }
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
            

        }

        /// <summary>
        /// Fade into the scene.
        /// </summary>
        /// <returns></returns>
        IEnumerator FadeInCoroutines()
        {
            // Alpha falls by half the elapsed time, so a full fade-in takes about 2 seconds.
            // FadeSpeed is not used here.
            while (Fader.alpha > 0)
            {
                Fader.alpha -= Time.deltaTime / 2;

                yield return null;
            }
            Fader.interactable = false;
            yield return null;
        }

        /// <summary>
        /// Fade out of the scene.
        /// </summary>
        /// <returns></returns>
        IEnumerator FadeOutCoroutine()
        {

            if (MenuController.InDeepSpace)
            {
                // In deep space, the fade waits for a camera retarget to finish, and for the Sun
                // it also waits for travel to complete.
                yield return new WaitWhile(() => _CameraController.SwitchingToNewTarget);
                if (_CameraController.Target.name.Equals("Sun"))
                {
                    yield return new WaitWhile(() => !_CameraController.CompletedTravel);
                }
                // Halving FadeSpeed doubles the fade rate, so a value of 1 gives a 0.5 second
                // fade. The halved value remains for later fades on this object.
                FadeSpeed /= 2;
            }

            while (Fader.alpha < 1)
            {
                // Alpha rises from 0 to 1 in about FadeSpeed seconds.
                Fader.alpha += Time.deltaTime / FadeSpeed;
                yield return null;
            }
            Fader.interactable = false;
            yield return null;
        }

        /// <summary>
        /// Activates object after given time delay.
        /// </summary>
        /// <param name="objectToActivate"></param>
        /// <param name="setState"></param>
        /// <param name="delayTime"></param>
        /// <returns></returns>
        public IEnumerator DelayObjectActivation(GameObject objectToActivate, bool setState, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            objectToActivate.SetActive(setState);
        }
    }
}
