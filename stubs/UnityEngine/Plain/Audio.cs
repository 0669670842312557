// Stand-in for Unity's audio (AudioSource, AudioClip): no sound is made; a source holds its settings.
namespace UnityEngine
{
    /// <summary>A sound asset: a named placeholder without samples.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Holds its clip, pitch and volume. There is no sound, so nothing is ever heard playing:
    /// isPlaying stays false and Play/PlayOneShot/Stop do nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float pitch { get; set; } = 1f;

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return false; }
        }

        public void Play()
        {
        }

        /// <summary>Play after a delay given in samples (44100 a second).</summary>
        public void Play(ulong delay)
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
        }
    }
}
