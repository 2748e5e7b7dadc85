/*
 * Implemented by objects that can be switched on through Activate.
 */
namespace Fentaza.Dreamscapes.Environment
{
    public interface IActivatable
    {
        void Activate();
    }
}
