/*
 * Forwards enable/disable to each IMatchThreeTileView on this object and its children, collected
 * in Awake and refreshed by RepopulateViewComponent when children change.
 */
using UnityEngine;
using Zenject;

public class MatchThreeBaseTileViewController : MonoBehaviour
{
    [SerializeField]
    IMatchThreeTileView[] viewComponents;

    void Awake()
    {
        RepopulateViewComponent();
    }

    public void RepopulateViewComponent()
    {
        // Includes this GameObject's own components, but skips inactive children, because the
        // default call leaves out inactive objects.
        viewComponents = GetComponentsInChildren<IMatchThreeTileView>();
    }

    public void SetViewEnabled(bool enabled)
    {
        if (viewComponents != null)
        {
            for (int i = 0, amount = viewComponents.Length; i < amount; i++)
            {
                viewComponents[i].SetViewEnabled(enabled);
            }
        }
    }
}
