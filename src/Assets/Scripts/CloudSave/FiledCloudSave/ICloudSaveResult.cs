/*
 * Outcome of a cloud save or load: the key, value and data version on success, or an error message
 * and its category.
 */
namespace Fentaza.CloudSave
{
    public interface ICloudSaveResult<T>
    {
        int DataVersion { get; }
        bool IsSuccess { get; }
        string Key { get; }
        T Value { get; }
        string ErrorMessage { get; }
        CloudSaveErrorType ErrorType { get; }
    }

    /// <summary>
    /// None is value zero, so it is also the default category.
    /// </summary>
    public enum CloudSaveErrorType
    {
        None,
        InvalidVersion,
        CloudSaveEmpty,
        ServiceError,
        DataConflict,
    }
}
