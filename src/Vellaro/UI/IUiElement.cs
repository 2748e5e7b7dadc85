// A UI element that can be shown and hidden.
namespace Vellaro.UI
{
    public interface IUiElement
    {
        /// <summary>
        /// UIWindow implements both; its ToggleShow picks one by the active state.
        /// </summary>
        void Show();
        void Hide();
    }
}
