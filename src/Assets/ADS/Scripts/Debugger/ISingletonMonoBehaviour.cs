// Marks a MonoBehaviour of which the scene holds only one.
namespace Fentaza.Dreamscapes
{
    public interface ISingletonMonoBehaviour
    {
    }
}
