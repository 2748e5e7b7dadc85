/*
 * Thrown by the validator when the client is compatible but older than the live app version.
 */
using System;

using UnityEngine;

[Serializable]
public class OptionalUpdateVersionException : Exception {
    public OptionalUpdateVersionException() { }
    public OptionalUpdateVersionException(string message) : base(message) { }
    public OptionalUpdateVersionException(string message, Exception inner) : base(message, inner) { }
}
