/*
 * Stores a quest id and an unlocked flag as Inspector-set private fields.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes.Environment
{
    public class EnvironmentQuestContainer : MonoBehaviour
    {
        [SerializeField] private string questId;

        [SerializeField] private bool unlocked;
    }
}
