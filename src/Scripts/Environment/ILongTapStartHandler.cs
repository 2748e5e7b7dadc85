// A component that reacts when a long tap starts on its object in the environment.
namespace Fentaza.Dreamscapes.Environment
{
    public interface ILongTapStartHandler
    {
        /// <summary>
        /// Called as the long tap starts, not when it ends.
        /// </summary>
        void OnLongTapStart(HedgehogTeam.EasyTouch.Gesture gesture);
    }
}
