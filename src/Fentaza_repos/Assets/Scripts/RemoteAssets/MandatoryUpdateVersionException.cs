/*
 * Thrown by the validator when the client is below the config's minimum compatible version.
 */
using System;

using UnityEngine;

[Serializable]
public class MandatoryUpdateVersionException : Exception {
    public MandatoryUpdateVersionException() { }
    public MandatoryUpdateVersionException(string message) : base(message) { }
    public MandatoryUpdateVersionException(string message, Exception inner) : base(message, inner) { }
}
