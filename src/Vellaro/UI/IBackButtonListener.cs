// Something that reacts to the device back button.
namespace Vellaro.UI
{
    public interface IBackButtonListener
    {
        /// <summary>
        /// UIWindow answers by hiding itself unless a subclass overrides it.
        /// </summary>
        void OnBackButton();
    }
}
