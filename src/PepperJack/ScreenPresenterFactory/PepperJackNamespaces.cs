// Namespace of PepperJack's screen presenter factory that LevelLoadManager imports; nothing in this project is declared in it.
namespace PepperJack.ScreenPresenterFactory
{
}
