// Stand-in for the Unity engine (not rebuilt): Animator (remembers the state played, triggers and parameters; no clips).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string LastState { get; private set; }
        public string LastTrigger { get; private set; }
        public int PlayCount { get; private set; }

        // FNV-1a: stable across runs.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            lock (names) names[(int)h] = name;
            return (int)h;
        }

        static string Name(int hash) { lock (names) return names.TryGetValue(hash, out var n) ? n : hash.ToString(); }

        public void Play(string stateName) => Play(StringToHash(stateName));
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName));
        public void Play(int stateNameHash, int layer, float normalizedTime = float.NegativeInfinity) => Play(stateNameHash);
        public void Play(int stateNameHash) { LastState = Name(stateNameHash); PlayCount++; }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) { parameters[id] = true; LastTrigger = Name(id); }
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => parameters[id] = false;

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => parameters.TryGetValue(id, out var v) ? (float)v : 0f;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => parameters.TryGetValue(id, out var v) ? (int)v : 0;
    }
}
