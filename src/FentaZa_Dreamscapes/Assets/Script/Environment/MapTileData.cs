/*
 * Declares an empty tile type whose only member is a parameterless constructor that does nothing.
 */
using Assets.UltimateIsometricToolkit.Scripts.Run_time_Pathfinding.Legacy.TilemapNav;
using Vellaro;
// using Vellaro.Int2D;
// using Assets.GameExtension.Scripts.Extensions;
using Assets.UltimateIsometricToolkit.Scripts.Run_time_Pathfinding._2DMapLoader;

namespace Fentaza.Dreamscapes.Environment
{
    public class MapTileData
    {
        public MapTileData()
        {
        }
    }
}
