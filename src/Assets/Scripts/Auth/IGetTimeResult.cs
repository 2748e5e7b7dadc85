// The answer to a server time request.
public interface IGetTimeResult
{
    /// <summary>
    /// Time is meaningful only when IsSuccess is true; otherwise Error holds the cause.
    /// </summary>
    System.DateTime Time { get; }
    System.Exception Error { get; }
    bool IsSuccess { get; }
}
