using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace BrilaRia
{
    /// <summary>
    /// This script manages playing a series of movies one after the other. Useful for replaying events more commonly encountered
    /// so the player can review features as they progress.
    /// </summary>
    public class PlayVideoMaterial : MonoBehaviour
    {
        /// <summary>The video players, one for each clip.</summary>
        private VideoPlayer[] _VideoPlayers;
        /// <summary>Indicates the current movie being played</summary>
        private int _CurrentVideoPlayer = 0;

        /// <summary>The variable the tracks current status of the movie</summary>
        private bool _IsPaused = false;
        /// <summary> Indicates if video is playing  </summary>
        private bool _IsPlaying = false;

        [Tooltip("Materials to cycle through")]
        /// <summary>List containg all the movie versions to be played.</summary>
        public VideoClip[] VideoClips;

        /// <summary> Indicates if the playback should loop. </summary>
        public bool Loop = true;

        public float Speed = 1.0f;

        public bool IsPaused
        {
            get { return _IsPaused; }
            set
            {
                _IsPaused = value;
                if (value == true)
                {
                    // Pausing affects only the current player. NextClip starts the next player
                    // regardless of this flag.
                    _VideoPlayers[_CurrentVideoPlayer].Pause();
                }
                else
                {
                    _VideoPlayers[_CurrentVideoPlayer].Play();
                }
            }
        }

        public bool IsPlaying
        {
            get { return _IsPlaying; }
        }

        void NextClip()
        {
            // The finished player is disabled and prepared again, so it is ready if the sequence
            // comes back to it.
            _VideoPlayers[_CurrentVideoPlayer].enabled = false;
            _VideoPlayers[_CurrentVideoPlayer].Prepare();
            _CurrentVideoPlayer++;
            // After the last clip the index wraps to 0. Without Loop, the first player is left
            // disabled, so playback stops with the index on clip 0.
            if (_CurrentVideoPlayer >= _VideoPlayers.Length)
            {
                _CurrentVideoPlayer = 0;
                if (!Loop)
                    return;
            }
            _VideoPlayers[_CurrentVideoPlayer].enabled = true;
            _VideoPlayers[_CurrentVideoPlayer].Play();
        }

        /// <summary>
        /// Stores, prepares and indexes each version of the movie.
        /// </summary>
        void Start()
        {
            // One VideoPlayer is added per clip. VideoClips must hold at least one clip, because
            // index 0 is played at once.
            _VideoPlayers = new VideoPlayer[VideoClips.Length];
            for (int i = 0; i < VideoClips.Length; i++)
            {
                VideoPlayer vp = gameObject.AddComponent<VideoPlayer>();
                vp.clip = VideoClips[i];
                vp.enabled = false;
                vp.playOnAwake = false;
                vp.Prepare();
                // loopPointReached fires at the end of each clip and advances the sequence.
                vp.loopPointReached += delegate { NextClip(); };
                _VideoPlayers[i] = vp;
            }
            _CurrentVideoPlayer = 0;
            _VideoPlayers[_CurrentVideoPlayer].enabled = true;
            _VideoPlayers[_CurrentVideoPlayer].Play();
        }

        /// <summary>
        /// Records whether the current movie is playing.
        /// </summary>
        void Update()
        {
            // This is polled each frame, so IsPlaying reads false while paused and after a
            // sequence without Loop has ended.
            _IsPlaying = _VideoPlayers[_CurrentVideoPlayer].isPlaying;
        }
        public void Pause()
        {

        }
    }
}
