using System;
using UnityEngine;

namespace Fentaza.Dreamscapes.Tutorial
{
    /// <summary>Base of a tutorial runner: loads a sequence of steps by key and advances it as the player triggers them.</summary>
    public abstract class TutorialManager : MonoBehaviour
    {
        /// <summary>A tutorial sequence is running; only one may run at a time.</summary>
        public bool IsAnyTutorialPlaying { get; protected set; }

        public abstract void TriggerStep(string id, Action onSuccess = null, Action onFail = null);

        public abstract bool IsTutorialDone(string key);

        public abstract void AssignSequence(string key, bool isImmediate = true);

        public abstract void FinishSequence(string key);
    }
}
