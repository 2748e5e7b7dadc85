/*
 * Callback that reports a success flag and an error string.
 */
namespace Fentaza.Dreamscapes
{
    public delegate void GenericCallback(bool isSuccess, string error);
}
