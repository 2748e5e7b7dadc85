/*
 * Shows or hides a tile's visual by switching one assigned component, or the whole game object
 * when none is assigned. The type of the component decides how it is switched.
 */
using UnityEngine;

public class MatchThreeTileViewComponent : MonoBehaviour, IMatchThreeTileView {
	public Component component;

	public void SetViewEnabled (bool enabled) {
		// if component not set, fallback to game object
		SetComponentEnabled (component, enabled);
	}

	private void SetComponentEnabled (Component component, bool enabled) {
		if (component != null) {
			// A component of any other type is left untouched.
			if (component is SpriteRenderer) {
				((SpriteRenderer) component).enabled = enabled;
			} else if (component is TrailRenderer) {
				// Clear removes the recorded trail points, so re-enabling starts a fresh trail
				// instead of showing old segments.
				if (!enabled) {
					((TrailRenderer) component).Clear ();
				}
				((TrailRenderer) component).enabled = enabled;
			} else if (component is ParticleSystem) {
				if (enabled) {
					((ParticleSystem)component).Play ();
				} else {
					((ParticleSystem)component).Stop ();
				}
			}
		} else {
			gameObject.SetActive (enabled);
		}
	}
}
