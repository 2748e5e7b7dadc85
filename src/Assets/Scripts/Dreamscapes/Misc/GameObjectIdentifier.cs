// Names a GameObject with an id by which other objects (tutorial masks, followers, UI pointers) find it in the scene.
using UnityEngine;

namespace Fentaza.Dreamscapes
{
    public class GameObjectIdentifier : MonoBehaviour
    {
        [SerializeField] private string id;

        public string Id
        {
            get { return id; }
        }
    }
}
