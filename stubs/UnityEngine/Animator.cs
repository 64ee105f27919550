// Stand-in for the Unity engine (not rebuilt): Animator (remembers the last state played and the triggers set; no clips).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly HashSet<int> triggers = new HashSet<int>();

        public RuntimeAnimatorController runtimeAnimatorController;

        // FNV-1a: stable across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public int LastState { get; private set; }

        public void Play(string stateName) => Play(StringToHash(stateName));
        public void Play(int stateNameHash) => LastState = stateNameHash;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(string name) => triggers.Remove(StringToHash(name));
        public bool GetBool(string name) => triggers.Contains(StringToHash(name));
    }
}
