/*
 * Plays a run of pooled particles, each with a sound, at this object's position when moves are
 * added, either from a play-on choice or from a bonus-move signal. Listening is tied to enable and
 * disable. Only one run plays at a time: a new trigger stops the current coroutine and starts a
 * fresh one sized to the new move count.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using Fentaza.Dreamscapes.Audio;
using Fentaza.Dreamscapes;

public class RuleParticleEffect : MonoBehaviour {
	[Inject (Id = "DynamicPoolExplosion")] private DynamicPoolManager _dynamicPoolManager;
	[Inject] private GameRule _gameRule;
	[Inject] private Fentaza.Dreamscapes.MatchThreeSignal.PlayOnSelectedSignal playOnSelectedSignal;
    [Inject] private Fentaza.Dreamscapes.MatchThreeSignal.AddBonusMoveSignal addBonusMoveSignal;
    [Inject] private MatchThreeSetting matchThreeSetting;
	[Inject] private GameConfigGetter gameConfigGetter;
	[Inject] private BookKeepingMatchThreeData bookKeepingMatchThreeData;

	public GameObject ruleParticleEffectPrefab;

	private Coroutine coroutineRuleEffect;

	private void OnEnable () {
		playOnSelectedSignal.Listen (HandlePlayOnTrigger);
		addBonusMoveSignal.Listen (HandleAddBonusMove);
	}

	private void OnDisable () {
		playOnSelectedSignal.Unlisten (HandlePlayOnTrigger);
		addBonusMoveSignal.Unlisten (HandleAddBonusMove);
	}

	private void HandlePlayOnTrigger (Fentaza.Dreamscapes.AnalyticsConst.PlayOnSelection selection) {
		if (coroutineRuleEffect != null) {
			StopCoroutine (coroutineRuleEffect);
		}

		// The move count comes from the play-on reward data chosen by the current lose count and
		// by whether rewarded ads are in use.
		int moveToObtain = gameConfigGetter.GameConfig_PlayOn_GetPlayOnRewardData (bookKeepingMatchThreeData.loseCount, bookKeepingMatchThreeData.isUsingPlayOnRewardedAds).moveRuleExtend;
		coroutineRuleEffect = StartCoroutine (Coroutine_StartRuleEffect (moveToObtain));
	}

	private void HandleAddBonusMove(Fentaza.Dreamscapes.AnalyticsConst.AddBonusMoveSource source, int addedMoves) {
		if (coroutineRuleEffect != null) {
            StopCoroutine(coroutineRuleEffect);
        }

		coroutineRuleEffect = StartCoroutine(Coroutine_StartRuleEffect(addedMoves));
	}

	private IEnumerator Coroutine_StartRuleEffect (int progressValue) {
		int addRule = progressValue;
		// The particle count is the move count divided by ruleLimitMoveSpeed, passed through Ceil.
		// Zero or negative moves give no particles.
		int animationCount = (int) Mathf.Ceil (addRule / matchThreeSetting.ruleLimitMoveSpeed);
		// One WaitForSeconds is created and reused, so every particle is spaced by ruleLimitDelay.
		var waitDelay = new WaitForSeconds (matchThreeSetting.ruleLimitDelay);

		for (int i = 0; i < animationCount; i++) {
			AudioControlManager.Instance.uiAudioManager.PlayAudioPlayOnEffect ();

			_dynamicPoolManager.SpawnObject (ruleParticleEffectPrefab, transform.position);

			// The wait follows each spawn, including the last, so the coroutine ends one delay
			// after the final particle.
			yield return waitDelay;
		}
	}
}
