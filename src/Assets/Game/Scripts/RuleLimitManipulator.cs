/*
 * Adds a configured amount to the injected game rule's progress when its tile despawns. Start
 * takes the serialized behaviour, or else the one on this object, reads limitAdd from its data,
 * renders it and subscribes AddRuleLimit to the tile's despawn event; OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using Fentaza.Dreamscapes;

public class RuleLimitManipulator : MonoBehaviour {
    [Inject]
    private GameRule _gameRule;

    RuleLimitManipulatorEntityData enData;
    public NumberRenderer ruleNumberRenderer;
    public EntityBehaviour behaviour;

    // Start is called before the first frame update
    void Start()
    {
        if (behaviour == null) {
            behaviour = GetComponent<EntityBehaviour>();
        }
        // With no behaviour found, nothing is rendered or subscribed and enData stays null.
        if (behaviour != null) {
            enData = (RuleLimitManipulatorEntityData) behaviour.entityBehaviourData;
            ruleNumberRenderer.RenderNumber(enData.limitAdd);
            AddListeners();
        }
    }

    private void OnDestroy()
    {
        RemoveListeners();
    }

    void AddListeners() {
        if (this.behaviour is Tile) {
            Tile t1 = (Tile) this.behaviour;
            t1.OnDespawnEvent.AddListener(AddRuleLimit);
        }
    }

    void RemoveListeners() {
        if (this.behaviour is Tile) {
            Tile t1 = (Tile) this.behaviour;
            t1.OnDespawnEvent.RemoveListener(AddRuleLimit);
        }
    }

    #region Activate Effect
    public void AddRuleLimit() {
        // For example, progress 10 with limitAdd 3 becomes 13.
        _gameRule.currentProgress += enData.limitAdd;
    }
    #endregion
}
