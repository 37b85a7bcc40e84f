/*
 * Result is the outcome envelope shared by server and app; its Type picks the HTTP status in
 * BaseController.Execute.
 */
namespace Shared;

public enum EnumRespType
{
    /// <summary>
    /// Listed first, so it is the default value: a Result whose Type is never set counts as
    /// Success.
    /// </summary>
    Success,
    NotFound,
    Duplicate,
    BadRequest
}

/// <summary>
/// The body of every web service answer: IsSuccess, Message and Data, with Type telling which
/// error it is.
/// </summary>
public class Result<T>
{
    public bool IsSuccess { get; set; }
    public string Message { get; set; } = string.Empty;
    public T? Data { get; set; }
    public EnumRespType Type { get; set; }

    public bool IsDuplicateRecord() => Type == EnumRespType.Duplicate;

    public static Result<T> Success(T data, string message = "Success") =>
        new() { IsSuccess = true, Data = data, Message = message, Type = EnumRespType.Success };

    /// <summary>
    /// Leaves Data at its default, which is why the create, update and delete answers carry no
    /// record.
    /// </summary>
    public static Result<T> Success(string message) =>
        new() { IsSuccess = true, Message = message, Type = EnumRespType.Success };

    public static Result<T> NotFoundError(string message, T? data = default) => Error(EnumRespType.NotFound, message, data);

    public static Result<T> DuplicateRecordError(string message, T? data = default) => Error(EnumRespType.Duplicate, message, data);

    public static Result<T> BadRequestError(string message, T? data = default) => Error(EnumRespType.BadRequest, message, data);

    /// <summary>
    /// Every error sets IsSuccess to false; Data is optional and falls back to the type's default.
    /// </summary>
    private static Result<T> Error(EnumRespType type, string message, T? data) =>
        new() { IsSuccess = false, Message = message, Data = data, Type = type };
}
