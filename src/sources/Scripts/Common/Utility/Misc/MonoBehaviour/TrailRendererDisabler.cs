/*
 * Keeps an assigned TrailRenderer's enabled state in step with this component's enabled state, and
 * clears its points whenever it is turned off.
 */
using UnityEngine;

public class TrailRendererDisabler : MonoBehaviour
{
    public TrailRenderer trailRenderer;

    private void OnEnable()
    {
        SetTrailRendererActive(true);
    }

    private void OnDisable()
    {
        SetTrailRendererActive(false);
    }

    private void SetTrailRendererActive(bool active)
    {
        if (trailRenderer != null)
        {
            if (!active)
            {
                // Clearing before disabling discards the recorded points, so a re-enabled trail
                // does not streak from where the object used to be.
                trailRenderer.Clear();
            }

            trailRenderer.enabled = active;
        }
    }
}
