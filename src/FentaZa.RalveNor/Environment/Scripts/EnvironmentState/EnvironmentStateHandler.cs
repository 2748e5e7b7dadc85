/*
 * Holds the single active environment state. ChangeState deactivates the old state, records the
 * previous and current enum values, creates a fresh instance through the factory, and activates
 * it. Replaced states are deactivated but not disposed; only the last one is disposed.
 */
#region

using System;
using UnityEngine;
using Zenject;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class EnvironmentStateHandler : IDisposable
  {
    public EnvironmentStates CurrentStateEnum { get; private set; }
    public EnvironmentStates PrevStateEnum    { get; private set; }
    
    private readonly EnvironmentStateFactory stateFactory;
    private          EnvironmentState        currentState;

    public EnvironmentStateHandler(EnvironmentStateFactory stateFactory) { this.stateFactory = stateFactory; }

    /// <summary>
    /// If ChangeState was never called, currentState is null and this call throws.
    /// </summary>
    public void Dispose() { currentState.Dispose(); }

    public void ChangeState(EnvironmentStates stateEnum, params object[] constructorArgs)
    {
      if (currentState != null)
      { currentState.Deactivate(); }

      if (Debug.isDebugBuild)
      { Debug.Log("Change Environment State: " + stateEnum); }

      // Before the first change, CurrentStateEnum holds the enum's default value, so that value
      // becomes the first PrevStateEnum.
      PrevStateEnum = CurrentStateEnum;
      CurrentStateEnum = stateEnum;
      currentState = stateFactory.Create(stateEnum, constructorArgs);
      currentState.Activate();
    }
  }
}
