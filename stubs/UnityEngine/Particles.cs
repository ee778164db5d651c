// Stand-in for Unity's ParticleSystem: it keeps its play state and duration and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem system;
            public MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
        }

        float duration = 5f, start = Time.time;
        bool loop = true;

        public MainModule main => new MainModule(this);
        public float playbackSpeed { get; set; } = 1f;
        bool isPlaying => loop || Time.time - start < duration / playbackSpeed;

        // Play on awake: each activation starts the system again.
        void OnEnable() => start = Time.time;

        public bool IsAlive(bool withChildren = true)
        {
            if (isPlaying) return true;
            if (withChildren)
                foreach (var child in GetComponentsInChildren<ParticleSystem>())
                    if (child != this && child.isPlaying) return true;
            return false;
        }
    }
}
