/*
 * Picks a match sound from a serialized list of audio item names, either by the current combo
 * count or by an explicit index.
 */
using UnityEngine;
using Zenject;

namespace Fentaza.Dreamscapes.Audio
{
    public class MatchSoundControlController : MonoBehaviour
    {
        [Inject]
        private BookKeepingMatchThreeData _bookKeepingMatchThreeData;

        [SerializeField]
        private AudioItemMatchData[]        audioItemsMatchSound;

        public void PlayMatchSound()
        {
            // The combo count is clamped to the list bounds. With three entries, a combo of 5
            // plays the last entry and a negative count plays the first.
            int number = Mathf.Clamp(_bookKeepingMatchThreeData.solutionComboCount, 0, audioItemsMatchSound.Length - 1);

            AudioController.Play(audioItemsMatchSound[number].audioItemName);
        }

        public void PlayMatchSound(int level)
        {
            // level is used without clamping, so it must be a valid index into
            // audioItemsMatchSound.
            AudioController.Play(audioItemsMatchSound[level].audioItemName);
        }
    }

    [System.Serializable]
    public class AudioItemMatchData
    {
        [SerializeField]
        [AudioCategoryItemList("Match Three Tile Match")]
        public string audioItemName;
    }
}
