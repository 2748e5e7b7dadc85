/*
 * Static relay that lets tutorial code broadcast sequence and step triggers to any subscribers
 * without referencing them directly.
 */
using System;

namespace Fentaza.Dreamscapes
{
    public static class EnvironmentTutorialEvents
    {
        public delegate void OnTriggerSequence(string sequenceId);
        public delegate void OnTriggerStep(string stepId, string sequenceId, Action onSuccess, Action onFail);

        public static event OnTriggerSequence OnTriggerSequenceEvent;
        public static event OnTriggerStep OnTriggerStepEvent;

        public static void TriggerSequence(string sequenceId)
        {
            OnTriggerSequenceEvent?.Invoke(sequenceId);
        }

        /// <summary>
        /// The success and fail callbacks are handed to subscribers to invoke; with no subscribers,
        /// neither callback is ever called.
        /// </summary>
        public static void TriggerStep(string stepId, string sequenceId, Action onSuccess, Action onFail)
        {
            OnTriggerStepEvent?.Invoke(stepId, sequenceId, onSuccess, onFail);
        }
    }
}
