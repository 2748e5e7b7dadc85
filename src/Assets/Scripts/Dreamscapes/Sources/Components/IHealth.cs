/*
 * Exposes a read-only integer health value.
 */
namespace Fentaza.Dreamscapes
{
    public interface IHealth
    {
        int Health { get; }
    }
}
