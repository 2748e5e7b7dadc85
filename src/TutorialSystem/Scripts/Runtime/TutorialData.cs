/*
 * Asset holding a tutorial step's identifier and, for each of three layers (scaled, constant and
 * world), optional mask and graphic prefabs plus a flag for showing a black mask. It is created
 * from the editor's asset menu.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Fentaza.Dreamscapes
{
    [CreateAssetMenu (menuName = "Match 3/Tutorial Data/Common Tutorial Data", fileName = "Common Tutorial Data", order = 7)]
    public class TutorialData : ScriptableObject
    {
        [SerializeField]
        [Space]
        private string id;
        
        [Header ("Scaled")]
        [FormerlySerializedAs ("additionalMaskPrefab")]
        public GameObject additionalMaskPrefabScaled;
        [FormerlySerializedAs ("additionalGraphicPrefab")]
        public GameObject additionalGraphicPrefabScaled;
        [FormerlySerializedAs ("showBlackMask")]
        public bool showBlackMaskScaled;
        
        [Header ("Constant")]
        public GameObject additionalMaskPrefabConstant;
        public GameObject additionalGraphicPrefabConstant;
        public bool showBlackMaskConstant;
        
        [Header ("World")]
        public GameObject additionalMaskPrefabWorld;
        public GameObject additionalGraphicPrefabWorld;
        public bool showBlackMaskWorld;
        
        public string Id
        {
            get
            {
                // A null or empty id falls back to the asset's name, so assets need no explicit
                // id.
                return (!string.IsNullOrEmpty(id))? id : name;
            }
        }
    }
}
