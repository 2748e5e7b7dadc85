// Base of every board object (tile, grid, gnome, teleporter...): it carries the level data it was built from.
using Fentaza.Dreamscapes;
using UnityEngine;

public class EntityBehaviour : MonoBehaviour
{
    public EntityBehaviourData entityBehaviourData;

    public virtual void SetEntityData(EntityBehaviourData en)
    {
        entityBehaviourData = en;
    }
}
