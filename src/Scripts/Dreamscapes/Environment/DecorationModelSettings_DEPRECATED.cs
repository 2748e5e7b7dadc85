/*
 * Asset storing decoration models, each listing variation ids alongside the decoration names at
 * matching positions. Lookups go by model id or by a variation id.
 */
using AdvancedInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Fentaza.Dreamscapes.Environment
{
    [CreateAssetMenu(menuName = "Dreamscapes/Decorations Model", fileName = "Decorations Data")]
    public class DecorationModelsSettings : ScriptableObject
    {
        [ReadOnly]
        public List<OldDecorationModel> DecorationModels;

        [SerializeField] TextAsset textAsset;

        public OldDecorationModel GetModelById(string id)
        {
            return DecorationModels.Find((m) => m.ID == id);
        }

        public OldDecorationModel GetModelByVariationId(string id)
        {
            return DecorationModels.Find((m) => m.VariationIds.Contains(id));
        }

        /// <summary>
        /// Maps a variation id to the name at the same index. With VariationIds [a, b] and
        /// DecorationNames [X, Y], id b is at index 1 and yields Y. An unknown id logs a warning
        /// and is returned as is.
        /// </summary>
        public string GetVariationDecorationName(string id)
        {
            var model = GetModelByVariationId(id);
            if(model == null)
            {
                Debug.LogWarning("Cant find model with variation id: " + id);
                return id;
            }
            var idIndex = model.VariationIds.IndexOf(id);
            return model.DecorationNames[idIndex];
        }
    }

    [Serializable]
    public class OldDecorationModel
    {
        public string ID;
        /// <summary>
        /// JSON field names differ from the C# names; "images" fills VariationIds.
        /// </summary>
        [JsonProperty("decorationNames")]
        public List<string> DecorationNames;

        [JsonProperty("images")]
        public List<string> VariationIds;
    }

}
