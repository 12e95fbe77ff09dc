// Stand-in for Unity's UnityEngine.AudioSource: plain headless replacement, keeps its settings, plays nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startTime;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.time < _startTime + clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }

        public void Stop()
        {
            _playing = false;
        }

        public void Pause()
        {
            _playing = false;
        }

        public void UnPause()
        {
            // Start time is not shifted, so paused time counts toward the clip's end, unlike
            // Unity.
            _playing = true;
        }
    }
}
