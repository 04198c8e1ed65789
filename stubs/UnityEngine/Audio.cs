// Stand-in for the Unity engine: audio clips and audio sources (no sound, only the playback clock).
// Not Unity's code; written from what src/ calls.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        int samples;
        int frequency;

        AudioClip()
        {
        }

        // Seconds.
        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.frequency = frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        bool playing;
        bool paused;
        // Seconds into the clip.
        float playTime;

        public bool isPlaying { get { return playing; } }

        public float time
        {
            get { return playTime; }
        }

        // Resumes a paused clip, else starts it from the beginning.
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (!paused)
            {
                playTime = 0f;
            }
            paused = false;
            playing = true;
        }

        public void Pause()
        {
            if (playing)
            {
                playing = false;
                paused = true;
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            playTime = 0f;
        }

        void Update()
        {
            if (!playing)
            {
                return;
            }
            if (clip == null)
            {
                Stop();
                return;
            }
            playTime += Time.deltaTime;
            if (playTime >= clip.length)
            {
                Stop();
            }
        }

        // A disabled source stops playing.
        void OnDisable()
        {
            Stop();
        }
    }
}
