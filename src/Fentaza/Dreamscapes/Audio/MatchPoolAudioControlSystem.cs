/*
 * Chooses and plays match-three sound effects through AudioController. Match sounds are reserved
 * first: ReserveMatchAudio keeps the highest-valued AudioMatchType seen so far. Later,
 * PlayReservedMatchType plays that sound and resets the reservation to NONE. Explosion and arrow
 * sounds play directly, and they avoid restarting a clip that is still playing unless a condition
 * allows it.
 */
using UnityEngine;

using Zenject;

namespace Fentaza.Dreamscapes.Audio
{
    public class MatchPoolAudioControlSystem : MonoBehaviour
    {
        [Inject]
        private BookKeepingMatchThreeData       bookKeepingMatchThreeData;
        public MatchSoundControlController      normalMatchSoundController;

        [SerializeField]
        [AudioCategoryItemList("Match Three Explosion")]
        private string                          audioItemMakeExplosive   = null;
        [SerializeField]
        [AudioCategoryItemList("Match Three Explosion")]
        private string                          audioItemMatchBomb1   = null;
        [SerializeField]
        [AudioCategoryItemList("Match Three Explosion")]
        private string                          audioItemMatchBomb2   = null;
        [SerializeField]
        [AudioCategoryItemList("Match Three Explosion")]
        private string                          audioItemArrowArrive  = null;

        private                 AudioMatchType  reservedMatchAudioType;

        public void ReserveMatchAudio(AudioMatchType audioMatchType)
        {
            // Enum order acts as priority. A value lower than the current reservation is dropped,
            // an equal or higher value replaces it, and NONE always passes so that it can clear
            // the reservation.
            if ((audioMatchType != AudioMatchType.NONE) && (audioMatchType < reservedMatchAudioType))
            {
                return;
            }

            this.reservedMatchAudioType = audioMatchType;
        }

        public void PlayReservedMatchType()
        {
            // Only NORMAL_MATCH and MAKE_EXPLOSIVE make a sound. Any other reserved value plays
            // nothing, but the reservation is still cleared below.
            switch (reservedMatchAudioType)
            {
                case AudioMatchType.NORMAL_MATCH:
                    normalMatchSoundController.PlayMatchSound();
                    break;
                case AudioMatchType.MAKE_EXPLOSIVE:
                    AudioController.Play(audioItemMakeExplosive);
                    break;
            }

            ReserveMatchAudio(AudioMatchType.NONE);
        }

        public void PlayExplosiveAudio(ExplosiveType explosiveType, bool forcePlay = false)
        {
            // AREA and STRIPE share the second bomb clip; every other explosive type uses the
            // first.
            if (explosiveType == ExplosiveType.AREA || explosiveType == ExplosiveType.STRIPE)
            {
                // A clip that is still playing is restarted only when the bookkeeping Win flag is
                // set or the caller passes forcePlay.
                if (!AudioController.IsPlaying(audioItemMatchBomb2) || bookKeepingMatchThreeData.Win || forcePlay)
                {
                    AudioController.Play(audioItemMatchBomb2);
                }

            }
            else
            {

                if (!AudioController.IsPlaying(audioItemMatchBomb1) || bookKeepingMatchThreeData.Win || forcePlay)
                {
                    AudioController.Play(audioItemMatchBomb1);
                }
            }
        }

        public void PlayArrowArriveAudio()
        {
            // Arrow arrivals have no force option, so a clip that is still playing is never
            // restarted.
            if (!AudioController.IsPlaying(audioItemArrowArrive))
            {
                AudioController.Play(audioItemArrowArrive);
            }
        }
    }
}
