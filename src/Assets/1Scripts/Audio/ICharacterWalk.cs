// A character that walks: raises events when a walk begins and ends.
using UnityEngine.Events;

public interface ICharacterWalk
{
    UnityEvent OnWalkBegin { get; }
    UnityEvent OnWalkEnd { get; }
}
