/*
 * Keeps this object at a fixed 2D offset from a target found by GameObjectIdentifier Id, in
 * LateUpdate so it follows the target's movement in that frame. While no target is found, each
 * access scans all active identifiers again.
 */
#region

using System.Linq;
using UnityEngine;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class FollowTransform : MonoBehaviour
  {
    [SerializeField] private string  targetId;
    [SerializeField] private Vector2 offset;
    private Transform target;

    public Transform Target
    {
      get
      {
        if (target == null)
        {
          var identifiers = FindObjectsOfType<GameObjectIdentifier>().ToList();
          if (identifiers.Exists(o => o.Id == targetId))
          { target = identifiers.Find(o => o.Id == targetId).transform; }
        }

        return target;
      }
    }

    /// <summary>
    /// The offset has no z part, so z follows the target; with no matching identifier, Target is
    /// null and this throws.
    /// </summary>
    private void LateUpdate() { transform.position = Target.position + new Vector3(offset.x, offset.y); }
  }
}
