// A component that reacts when its object is tapped in the environment.
namespace Fentaza.Dreamscapes.Environment
{
    public interface ISimpleTapHandler
    {
        /// <summary>
        /// Receives EasyTouch's gesture for the tap, such as its screen position.
        /// </summary>
        void OnSimpleTap(HedgehogTeam.EasyTouch.Gesture gesture);
    }
}
