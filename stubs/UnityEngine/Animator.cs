// Stand-in for UnityEngine.Animator and AnimatorStateInfo (the engine is not here). No animation assets exist, so every
// state is a blank placeholder clip of 1 s (length 1, loop false) and nothing moves: layer 0 only tracks which state
// it is in and its normalizedTime, which runs from 0 at `speed` per second of game time. Play(name) enters that
// named state; SetTrigger enters a placeholder state that no asset names, so IsName answers true for any name there.
// The starting state is an unnamed placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal bool triggerPlaceholder;
        public float normalizedTime { get; internal set; }
        public float length => 1f;
        public bool loop => false;
        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public int fullPathHash => Animator.StringToHash("Base Layer." + (stateName ?? ""));
        public bool IsName(string name) =>
            triggerPlaceholder || (stateName != null && (name == stateName || name == "Base Layer." + stateName));
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> namesByHash = new Dictionary<int, string>();

        public float speed = 1f;
        string stateName;
        bool triggerPlaceholder;
        float normalizedTime;

        public static int StringToHash(string name)
        {
            // FNV-1a: stable across runs
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            namesByHash[(int)h] = name;
            return (int)h;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = stateName, triggerPlaceholder = triggerPlaceholder, normalizedTime = normalizedTime };

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != null && stateName.StartsWith("Base Layer.")) stateName = stateName.Substring(11);
            this.stateName = stateName;
            triggerPlaceholder = false;
            this.normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash == 0 || GetCurrentAnimatorStateInfo(0).shortNameHash == stateNameHash || GetCurrentAnimatorStateInfo(0).fullPathHash == stateNameHash)
            {
                // the current state again (a placeholder state keeps its kind)
                this.normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
                return;
            }
            string name;
            if (!namesByHash.TryGetValue(stateNameHash, out name)) { Debug.LogWarning("Animator.Play: no state with hash " + stateNameHash, this); return; }
            Play(name, layer, normalizedTime);
        }

        // No controller asset says where a trigger leads, so it enters the placeholder state at once.
        public void SetTrigger(string name)
        {
            stateName = null;
            triggerPlaceholder = true;
            normalizedTime = 0f;
        }
        // A trigger is consumed the moment it is set (see SetTrigger), so none is ever left pending to clear.
        public void ResetTrigger(string name) { }

        // Called by the engine loop every frame: advances every enabled animator of an active scene object.
        internal static void UpdateAll(float deltaTime)
        {
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
                if (a.isActiveAndEnabled) a.normalizedTime += deltaTime * a.speed;
        }
    }
}
