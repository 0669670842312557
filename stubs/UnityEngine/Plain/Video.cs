// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip, VideoSource): nothing is shown; a played video ends on the next frame.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    /// <summary>A video asset: a named placeholder without frames.</summary>
    public class VideoClip : Object
    {
    }

    /// <summary>
    /// Holds its source and play state. With no frames to show, a video that is played ends on
    /// the next frame this (enabled, active) player runs: loopPointReached is raised then, and a
    /// player that does not loop stops. It ends a frame later, not inside Play, so the caller's
    /// code after Play runs before the end is reported.
    /// It is a MonoBehaviour here only so the frame loop runs its Update.
    /// </summary>
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        /// <summary>Raised when the video reaches its end.</summary>
        public event EventHandler loopPointReached;

        private bool _playing;
        private int _playFrame;

        public VideoSource source { get; set; } = VideoSource.VideoClip;

        public VideoClip clip { get; set; }

        public string url { get; set; }

        public bool isLooping { get; set; }

        /// <summary>Held only: nothing starts playing by itself.</summary>
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>Nothing to load: finishes at once.</summary>
        public void Prepare()
        {
        }

        public void Play()
        {
            if (_playing)
            {
                return;
            }
            _playing = true;
            _playFrame = Time.frameCount;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
        }

        private void Update()
        {
            if (!_playing || Time.frameCount <= _playFrame)
            {
                return;
            }
            if (!isLooping)
            {
                _playing = false;
            }
            else
            {
                _playFrame = Time.frameCount;
            }
            loopPointReached?.Invoke(this);
        }
    }
}
