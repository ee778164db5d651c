// Stand-in for Unity's Animator and legacy Animation: the Animator keeps its parameters and state; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0 }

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
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void CrossFade(string stateName, float transitionDuration) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };
    }

    // No clip is ever given to it, so playing changes nothing.
    public class Animation : Behaviour
    {
        public void Play() { }
    }
}
