// Stand-in for Unity's engine (UnityEngine.Animator, Animation): not Unity; nothing moves, the parameters
// are recorded so code (and tests) can read them back. With no controller to consult, every state exists.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        // No clip runs: every state is over at once.
        public float length
        {
            get { return 0f; }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();

        // FNV-1a: a stable hash of the name (Unity uses another one; only equality matters).
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void Play(int stateNameHash)
        {
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
        }

        public bool HasState(int layerIndex, int stateID)
        {
            return true;
        }

        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
        }

        public void SetTrigger(int id)
        {
            parameters[id] = true;
        }

        public bool GetBool(int id)
        {
            bool value;
            return parameters.TryGetValue(id, out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }

    public sealed class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }

        public bool Play(string animation)
        {
            return true;
        }

        public void CrossFade(string animation, float fadeLength)
        {
        }
    }
}
