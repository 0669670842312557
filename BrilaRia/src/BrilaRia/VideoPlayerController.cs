/*
 * Controls a single per-scene video player through static methods that act on the stored instance.
 * SetVideo loads a clip or URL and prepares it. PlayVideo shows the video camera and starts
 * playback, and, if skipping is enabled, reveals a skip button after a delay. StopVideo hides the
 * camera and skip panel, stops playback and raises Stopped. It runs from the skip button and when
 * a non-looping video reaches its end. A counter drops delayed skip reveals that belong to
 * playback that was stopped or restarted.
 */
using UnityEngine;
using UnityEngine.Video;
using Sirenix.OdinInspector;

namespace BrilaRia
{
    public class VideoPlayerController : MonoBehaviour
    {
        public static VideoPlayerController Instance { get; private set; }

        [SerializeField, ShowInInspector]
        private bool _AllowSkipping = false;
        [SerializeField, ShowInInspector, ShowIf("_AllowSkipping", true)]
        private float _SecondsUntilCanSkip = 0f;
        /// <summary>
        /// Incremented by each PlayVideo with skipping enabled and by each StopVideo. Example:
        /// PlayVideo sets it to 1; StopVideo before the delay makes it 2. The delayed callback
        /// still holds 1, so it returns and the skip panel stays hidden.
        /// </summary>
        private int _SkipDelayToken = 0;

        [BoxGroup("References"), SerializeField, ShowInInspector, Required]
        private UIEventTrigger _SkipButton;
        [BoxGroup("References"), SerializeField, ShowInInspector, Required]
        private UIPanel _SkipButtonPanel;
        [BoxGroup("References"), SerializeField, ShowInInspector, Required]
        private VideoPlayer _VideoPlayer;
        [BoxGroup("References"), SerializeField, ShowInInspector, Required]
        private Camera _VideoCamera;

        public delegate void EventHandler();
        /// <summary>
        /// Static, so subscribers are not tied to a single instance. It is raised at the end of
        /// every StopVideo that finds an instance, whether from a skip or from a video's natural
        /// end.
        /// </summary>
        public static EventHandler Stopped;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Debug.Log("Only one video player per scene");
                // Destroy(this) removes only this component, not its GameObject. The return keeps
                // the duplicate from hooking its player's end event.
                Destroy(this);
                return;
            }

            // Looping videos keep playing past the end point. Others are stopped, which hides the
            // camera and fires Stopped.
            _VideoPlayer.loopPointReached += (source) =>
            {
                if (!_VideoPlayer.isLooping)
                {
                    StopVideo();
                }
            };
        }

        public void SkipButton()
        {
            StopVideo();
        }

        public static void SetVideo(VideoClip clip)
        {
            if (Instance == null)
            {
                Debug.LogError("No video player controller!");
                return;
            }
            // Each SetVideo overload stops any current playback, switches the source type and
            // calls Prepare. PlayVideo does not wait for preparation to finish.
            if (Instance._VideoPlayer.isPlaying)
            {
                Instance._VideoPlayer.Stop();
            }
            Instance._VideoPlayer.source = VideoSource.VideoClip;
            Instance._VideoPlayer.clip = clip;
            Instance._VideoPlayer.Prepare();
        }

        public static void SetVideo(string path)
        {
            if (Instance == null)
            {
                Debug.LogError("No video player controller!");
                return;
            }
            if (Instance._VideoPlayer.isPlaying)
            {
                Instance._VideoPlayer.Stop();
            }
            Instance._VideoPlayer.source = VideoSource.Url;
            Instance._VideoPlayer.url = path;
            Instance._VideoPlayer.Prepare();
        }

        public static void PlayVideo()
        {
            if (Instance == null)
            {
                Debug.LogError("No video player controller!");
                return;
            }
            Instance._VideoCamera.gameObject.SetActive(true);
            Instance._SkipButtonPanel.gameObject.SetActive(false);
            Instance._VideoPlayer.Play();
            if (Instance._AllowSkipping)
            {
                int token = ++Instance._SkipDelayToken;
                UtilityMethods.Delay(Instance, Instance._SecondsUntilCanSkip, () =>
                {
                    if (Instance == null || token != Instance._SkipDelayToken)
                    {
                        return;
                    }
                    Instance._SkipButtonPanel.gameObject.SetActive(true);
                    Instance._SkipButton.GetComponent<UIWidget>().ResizeCollider();
                });
            }
        }

        public static void PlayVideo(string path)
        {
            if (Instance == null)
            {
                Debug.LogError("No video player controller!");
                return;
            }
            // The loaded video is reused only when both the URL and the source type match. For
            // example, the same path while the player is in clip mode is reloaded through
            // SetVideo.
            if ((Instance._VideoPlayer.url == path) && Instance._VideoPlayer.source == VideoSource.Url)
            {
                PlayVideo();
            }
            else
            {
                SetVideo(path);
                PlayVideo();
            }
        }

        public static void PlayVideo(VideoClip clip)
        {
            if (Instance == null)
            {
                Debug.LogError("No video player controller!");
                return;
            }
            if ((Instance._VideoPlayer.clip == clip) && Instance._VideoPlayer.source == VideoSource.VideoClip)
            {
                PlayVideo();
            }
            else
            {
                SetVideo(clip);
                PlayVideo();
            }
        }
        
        public static void StopVideo()
        {
            if (Instance == null)
            {
                Debug.LogError("No video player controller!");
                return;
            }
            // Invalidates any pending skip-button reveal from an earlier PlayVideo.
            Instance._SkipDelayToken++;
            Instance._VideoCamera.gameObject.SetActive(false);
            Instance._SkipButtonPanel.gameObject.SetActive(false);
            Instance._VideoPlayer.Stop();
            if(Stopped != null)
            {
                Stopped();
            }
        }
    }
}
