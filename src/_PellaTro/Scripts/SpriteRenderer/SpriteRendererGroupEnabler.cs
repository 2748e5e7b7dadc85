/*
 * Toggles sprite visibility for each direct child, changing only the first SpriteRenderer found
 * under that child, and keeps the flag in a serialized field.
 */
using UnityEngine;
using AdvancedInspector;

public class SpriteRendererGroupEnabler : MonoBehaviour {
	[SerializeField]
	[HideInInspector]
	private bool enabledRenderers = true;

	[Inspect]
	public bool EnableRenderers {
		get	{ return enabledRenderers; }
		set	{
			enabledRenderers = value;

			foreach (Transform group in transform) {
				// GetComponentInChildren checks the child itself first, then its descendants.
				var renderer = group.GetComponentInChildren<SpriteRenderer> ();
				if (renderer != null) {					
					renderer.enabled = value;
				}
			}
		}
	}
}
