/*
 * Debug buttons that add or remove one life, skipping the change when the current life is already
 * at the maximum or at zero.
 */
using UniRx;
using UnityEngine;
using Zenject;
using Fentaza.Dreamscapes;

public class ButtonDebugModifyLife : MonoBehaviour {

	[Inject] LifeSystem _lifeSystem;

	public void IncreaseLife() {
		if((int)_lifeSystem.CurrentLife().Value < _lifeSystem.LifeAmountMax()) {
			_lifeSystem.IncreaseLife(1);
		}
	}

	public void DecreaseLife() {
		if((int)_lifeSystem.CurrentLife().Value > 0) {
			_lifeSystem.DecreaseLife(1, true);
		}
	}
}
