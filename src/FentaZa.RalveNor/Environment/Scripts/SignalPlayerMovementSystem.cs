/*
 * Declares a Zenject signal that carries one Vector3 argument.
 */
#region

using Zenject;
using UnityEngine;

#endregion

namespace Fentaza.Dreamscapes.Environment
{
  public class SignalPlayerMovement : Signal<SignalPlayerMovement, Vector3> { }
}
