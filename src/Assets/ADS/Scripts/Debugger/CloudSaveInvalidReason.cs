// Why a cloud save was judged invalid.
namespace Fentaza.Dreamscapes
{
    public enum CloudSaveInvalidReason
    {
        NONE
    }
}
