/*
 * Maps each EnvironmentStates value to its concrete state class. It builds that class through
 * Zenject's container, so injected fields are filled and the caller's extra arguments go to the
 * constructor.
 */
#region

using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class EnvironmentStateFactory
  {
    private readonly DiContainer container;

    public EnvironmentStateFactory(DiContainer container) { this.container = container; }

    /// <summary>
    /// Zenject matches constructorArgs to constructor parameters by type and resolves the rest
    /// itself; for example ChangeState(Decorate, questId, true) supplies a quest id and a bool.
    /// </summary>
    public EnvironmentState Create(EnvironmentStates state, params object[] constructorArgs)
    {
      switch (state)
      {
        case EnvironmentStates.Default:
          return container.Instantiate<EnvironmentStateDefault>(constructorArgs);
        case EnvironmentStates.FirstInit:
          return container.Instantiate<EnvironmentStateFirstInit>(constructorArgs);
        case EnvironmentStates.Decorate:
          return container.Instantiate<EnvironmentStateDecorate>(constructorArgs);
        case EnvironmentStates.Fix:
          return container.Instantiate<EnvironmentStateFix>(constructorArgs);
        case EnvironmentStates.EndDay:
          return container.Instantiate<EnvironmentStateEndDay>(constructorArgs);
        case EnvironmentStates.Dialogue:
          return container.Instantiate<EnvironmentStateDialogue>(constructorArgs);
        case EnvironmentStates.DecorateEditMode:
          return container.Instantiate<EnvironmentStateDecorateEdit>(constructorArgs);
        default:
          // A new enum value not added to this switch throws here at runtime.
          throw ModestTree.Assert.CreateException("Error creating EnvironmentState: " + state);
      }
    }
  }
}
