/*
 * Editor hooks for the board: one supplies a texture per entity and selection type, the other
 * reacts when a column and row are picked.
 */
using UnityEngine;

namespace Fentaza.Dreamscapes.Editor
{
    public interface ISpecialTextureDrawer
    {
        Texture GetSpecialTexture(EntityBehaviourData ebd, BoardSelectionType boardSelectionType);
    }

    public interface IBoardPickable
    {
        string pickLabel { get; }

        void OnPickState(int col, int row);
    }
}
