/*
 * Keeps one process-wide token; null, empty or whitespace means not authenticated.
 */
namespace SmartLedgerAPP.Features.Auth;

public static class TokenStore
{
    public static string? Token { get; set; }

    public static bool IsAuthenticated => !string.IsNullOrWhiteSpace(Token);

    public static void Clear() => Token = null;
}
