// Stand-in for Unity's audio types (AudioSource, AudioClip, AudioListener): they keep play state and make no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt, pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public float time => !playing ? 0f : paused ? pausedAt : Time.realtimeSinceStartup - startedAt;

        // A clip without a known length plays until stopped.
        public bool isPlaying => playing && !paused && (loop || clip.length <= 0f || time < clip.length / Mathf.Abs(pitch));

        public void Play()
        {
            playing = clip != null;
            paused = false;
            startedAt = Time.realtimeSinceStartup;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { }
        public void Stop() => playing = paused = false;

        public void Pause()
        {
            if (!playing || paused) return;
            pausedAt = time;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt = Time.realtimeSinceStartup - pausedAt;
        }
    }
}
