using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Fentaza.Dreamscapes;
using UnityEngine;

/// <summary>
/// Extends the mask adjuster to follow a scene object. In play mode, after the enabling frame ends,
/// it polls each frame for the target by GameObjectIdentifier Id or by name. It then sets the
/// mask's world position once, to the target's x and y plus offset.
/// </summary>
public class MaskPositionAdjusterExtended : MaskPositionAdjuster
{
    public bool findById;
    public Vector2 offset;
    
    [Inspect("isNotFindById")]
    public string gameObjectName;
    [Inspect("isFindById")]
    public string gameObjectId;
    
    /// <summary>
    /// Shown read-only in the inspector, to reveal which object the search found.
    /// </summary>
    [Inspect]
    [ReadOnly]
    private GameObject targetGameObject;

    private void OnEnable()
    {
        // The search is limited to play mode, because the base class also runs in the editor.
        if (Application.isPlaying)
        {
            StartCoroutine(FindGameObject());
        }
    }

    private IEnumerator FindGameObject()
    {
        yield return new WaitForEndOfFrame();

        while (targetGameObject == null)
        {
            if (findById)
            {
                List<GameObjectIdentifier> uiElements = FindObjectsOfType<GameObjectIdentifier>().ToList();

                if (!uiElements.Exists(ui => ui.Id == gameObjectId))
                    yield return null;
                else
                {
                    targetGameObject = uiElements.Find(ui => ui.Id == gameObjectId).gameObject;
                }
            }
            else
            {
                // GameObject.Find returns only active objects; a null result keeps the loop
                // polling.
                targetGameObject = GameObject.Find(gameObjectName);
            }

            yield return null;
        }
        
        // The target's position is read only once, so later moves of the target are not followed.
        // The base class keeps re-projecting this fixed point each frame.
        var targetPos = new Vector2(targetGameObject.transform.position.x + offset.x, targetGameObject.transform.position.y + offset.y);
        SetWorldPos(targetPos);
    }

    /// <summary>
    /// Named by the Inspect attributes so the inspector shows only the field for the chosen lookup
    /// mode.
    /// </summary>
    private bool isFindById() {
        return findById;
    }

    private bool isNotFindById() {
        return !findById;
    }
}
