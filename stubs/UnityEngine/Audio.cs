// Stand-in for Unity's audio types (AudioSource, AudioClip): they keep play state and make no sound.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt, pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public float time => !playing ? 0f : paused ? pausedAt : Time.realtimeSinceStartup - startedAt;

        // A clip has no length here: it plays until stopped.
        public bool isPlaying => playing && !paused;

        public void Play()
        {
            playing = clip != null;
            paused = false;
            startedAt = Time.realtimeSinceStartup;
        }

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
