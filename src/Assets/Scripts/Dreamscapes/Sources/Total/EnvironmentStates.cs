/*
 * States of the environment; Default is value zero.
 */
namespace Fentaza.Dreamscapes.Environment
{
    public enum EnvironmentStates
    {
        Default,
        FirstInit,
        Decorate,
        Fix,
        EndDay,
        Dialogue,
        DecorateEditMode
    }
}
