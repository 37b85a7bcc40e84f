namespace Domain.Features.AuthFeatures;

public class LoginRequestModel
{
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}

/// <summary>
/// The sign-in answer; the client reads it from the body whatever the status code.
/// </summary>
public class LoginResponseModel
{
    public bool IsSuccess { get; set; }
    public string Message { get; set; } = string.Empty;
    public string? Token { get; set; }
}
