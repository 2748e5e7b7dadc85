// Something that can be put back to its initial state.
public interface IResetAble
{
    void Reset();
}
