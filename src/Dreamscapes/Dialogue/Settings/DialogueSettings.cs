/*
 * Holds the serialized dialogue configuration (languages, the current language, named dialogue
 * variables and per-actor portrait data) and answers lookups against it. Variable lookups scan a
 * list, while actor lookups go through the portrait dictionary and then, for expressions, a
 * per-actor expression dictionary. Misses never throw from the lookups themselves; they fall back
 * to an empty string or the lookup's miss value, and the actor lookups also log a warning.
 */
using AdvancedInspector;
using System.Collections.Generic;
using UnityEngine;
using Fentaza.Dreamscapes;

namespace Dreamscapes.Dialogue.Settings
{
    [System.Serializable]
    public class DialogueSettings
    {
        [Space(20f)]
        public List<string> languages;

        [Space(10f)]
        public string currentLanguage;

        [Space(10f)]
        public List<KeyValueStruct> dialogueVariables;

        [Inspect]
        public ActorDict actorPortraitDictionary;

        /// <summary>
        /// Linear scan where the first entry whose key matches wins, so duplicate keys after it are
        /// ignored; returns an empty string when nothing matches. The key must be non-null because
        /// Equals is called on it.
        /// </summary>
        public string GetDialogueVarValue(string key)
        {
     
            string result = string.Empty;
            
            for(int i = 0; i < dialogueVariables.Count; i++)
            {
                if(key.Equals(dialogueVariables[i].key))
                {
                    result = dialogueVariables[i].value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// On a miss this logs a warning and still returns whatever TryGetValue left in result, so
        /// callers receive that miss value rather than an error.
        /// </summary>
        private ActorPortraitData GetActorPortraitStruct(string actor)
        {
            ActorPortraitData result;

            if(!actorPortraitDictionary.TryGetValue(actor, out result))
            {
                Debug.LogWarningFormat("Portrait data for actor \"{0}\" not found", actor);
            }

            return result;
        }

        /// <summary>
        /// Relies on GetActorPortraitStruct, so an unknown actor yields the spine data of the miss
        /// value returned there.
        /// </summary>
        public SpineStruct GetActorSpineStruct(string actor)
        {
            ActorPortraitData actorPortraitStruct = GetActorPortraitStruct(actor);
            return actorPortraitStruct.spineStruct;
        }

        /// <summary>
        /// Two-level lookup: actor to portrait data, then expression to a name. Each failure level
        /// logs its own warning and returns an empty string, so callers can test for empty rather
        /// than catching errors.
        /// </summary>
        public string GetActorPortrait(string actor, ActorExpression expression)
        {
            ActorPortraitData actorPortraitStruct = GetActorPortraitStruct(actor);

            if(actorPortraitStruct.expressionDict != null)
            {
                string result = string.Empty;

                if (actorPortraitStruct.expressionDict.TryGetValue(expression, out result))
                {
                    return result;
                }

                Debug.LogWarningFormat("Animation name for actor \"{0}\" expression \"{1}\" not found", actor, expression.ToString());
                return string.Empty;
            }

            Debug.LogWarningFormat("Expression dict for actor \"{0}\" not found", actor);
            return string.Empty;
        }
    }
}
