// Stand-in for Unity's Animator and legacy Animation: they keep parameters, states and play times, and move nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float length;
        public bool IsName(string stateName) => stateName == name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state;

        public AnimatorUpdateMode updateMode { get; set; }
        public void SetTrigger(string name) => bools[name] = true;
        public void ResetTrigger(string name) => bools[name] = false;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;
        public void CrossFade(string stateName, float transitionDuration) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        string playing;
        float start, length;

        public AnimationClip clip { get; set; }
        public bool isPlaying => playing != null && Time.time - start < length;
        public bool IsPlaying(string name) => isPlaying && playing == name;

        public bool Play() => clip != null && Play(clip.name);

        public bool Play(string animation)
        {
            playing = animation;
            start = Time.time;
            length = clip != null && clip.name == animation ? clip.length : 0f;
            return true;
        }

        public void Stop() => playing = null;
    }
}
