/*
 * Implemented by objects that can be switched off through Deactivate.
 */
namespace Fentaza.Dreamscapes.Environment
{
    public interface IDeactivatable
    {
        void Deactivate();
    }
}
