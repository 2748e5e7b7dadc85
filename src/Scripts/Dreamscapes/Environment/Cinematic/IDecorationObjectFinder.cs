// Finds a decoration object of the environment by its id, for cutscene actors.
namespace Fentaza.Dreamscapes.Environment
{
    public interface IDecorationObjectFinder
    {
        /// <summary>
        /// Returns the GameObject itself, so callers fetch the components they need.
        /// </summary>
        UnityEngine.GameObject GetGameObjectByGUID(string guid);
    }
}
