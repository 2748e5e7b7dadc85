/*
 * Splash screen stages, with INIT declared before MAIN.
 */
namespace Fentaza.Dreamscapes
{
    public enum SplashState
    {
        INIT,
        MAIN
    }
}
