namespace Shared.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// "{0} is not found.".Format("Raw Material") is string.Format on the receiver.
    /// </summary>
    public static string Format(this string format, params object?[] args) => string.Format(format, args);
}
