/*
 * Abstract base for environment states. It keeps the handler so a state can request the next
 * state. EnvironmentStateHandler calls Activate on entry, Deactivate on exit and Dispose only on
 * the state that is current when it is disposed.
 */
#region

using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public abstract class EnvironmentState : IActivatable, IDeactivatable
  {
    protected EnvironmentStateHandler stateHandler;

    protected EnvironmentState(EnvironmentStateHandler stateHandler) { this.stateHandler = stateHandler; }

    public virtual void Initialize() { }

    public virtual void Dispose() { }

    public virtual void Activate() { }

    public virtual void Deactivate() { }
  }
}
