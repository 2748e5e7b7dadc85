/*
 * Server time result, declared in the global namespace. The time-less constructor is the failure
 * form and leaves Time at default(DateTime), which is DateTime.MinValue.
 */
using System;

using UnityEngine;

public class CotcGetTimeResult : IGetTimeResult
{
    public DateTime Time { get; private set; }
    public Exception Error { get; private set; }
    public bool IsSuccess { get; private set; }

    public CotcGetTimeResult(DateTime time, bool isSuccess = true, Exception error = null)
    {
        Time = time;
        Error = error;
        IsSuccess = isSuccess;
    }

    /// <summary>
    /// Called with no arguments, this constructor means failure, because isSuccess defaults to
    /// false.
    /// </summary>
    public CotcGetTimeResult(bool isSuccess = false, Exception error = null)
    {
        Error = error;
        IsSuccess = isSuccess;
    }

    public override string ToString()
    {
        return string.Format("[CotcGetTimeResult: Time={0}, Error={1}, IsSuccess={2}]", Time, Error, IsSuccess);
    }
}
