// Stand-in for the CotC SDK (CotcSdk) Promise: a result or an error posted once, delivered to Done/Catch handlers.
using System;
using System.Collections.Generic;

namespace CotcSdk
{
    public enum ErrorCode { Ok, NetworkError, ServerError, BadParameters, NotLoggedIn, SocialNetworkError, NotSetup }

    public class CotcException : Exception
    {
        public CotcException(ErrorCode code, string failureDescription = null)
            : base(failureDescription ?? code.ToString())
        {
            ErrorCode = code;
            ErrorInformation = failureDescription;
            ServerData = Bundle.CreateObject();
            ServerData["message"] = failureDescription;
        }

        public ErrorCode ErrorCode { get; }
        public string ErrorInformation { get; }
        public Bundle ServerData { get; }
    }

    /// <summary>The answer of a call that has no value.</summary>
    public class Done
    {
        public Done(bool successful) { Successful = successful; }
        public bool Successful { get; }
        public override string ToString() => "{\"done\":" + (Successful ? "true" : "false") + "}";
    }

    public class Promise<T>
    {
        bool posted;
        T result;
        Exception error;
        readonly List<Action<T>> onSuccess = new List<Action<T>>();
        readonly List<Action<Exception>> onFailure = new List<Action<Exception>>();

        public static Promise<T> Resolved(T value) { var p = new Promise<T>(); p.PostResult(value); return p; }
        public static Promise<T> Rejected(Exception e) { var p = new Promise<T>(); p.Reject(e); return p; }

        public void Done(Action<T> action, Action<Exception> onError = null)
        {
            if (onError != null) Catch(onError);
            if (!posted) onSuccess.Add(action);
            else if (error == null) action?.Invoke(result);
        }

        public Promise<T> Catch(Action<Exception> action)
        {
            if (!posted) onFailure.Add(action);
            else if (error != null) action?.Invoke(error);
            return this;
        }

        public void PostResult(T value)
        {
            if (posted) return;
            posted = true; result = value;
            foreach (var a in onSuccess) a?.Invoke(value);
            onSuccess.Clear(); onFailure.Clear();
        }

        public void PostResult(ErrorCode code, string reason = null) => Reject(new CotcException(code, reason));

        public void Reject(Exception e)
        {
            if (posted) return;
            posted = true; error = e;
            foreach (var a in onFailure) a?.Invoke(e);
            onSuccess.Clear(); onFailure.Clear();
        }
    }

    public static class Common
    {
        public static void Log(string text) => UnityEngine.Debug.Log("[CotC] " + text);
        public static void LogWarning(string text) => UnityEngine.Debug.LogWarning("[CotC] " + text);
        public static void LogError(string text) => UnityEngine.Debug.LogError("[CotC] " + text);
    }
}
