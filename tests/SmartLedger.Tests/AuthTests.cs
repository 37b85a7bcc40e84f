/*
 * Checks sign-in against the hosted API. The same account logging in twice gets two different GUID
 * tokens, and a wrong password gets no token and an error message.
 */
using System.Net.Http.Json;
using Domain.Features.AuthFeatures;

namespace SmartLedger.Tests;

public class AuthTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own factory, which
    /// DisposeAsync releases.
    /// </summary>
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    private async Task<LoginResponseModel> Login(string username, string password)
    {
        using var client = _api.CreateClient();
        var response = await client.PostAsJsonAsync("api/auth/login", new LoginRequestModel { Username = username, Password = password });
        // The body is read whatever the status code, because the refused login's message comes
        // from it.
        return (await response.Content.ReadFromJsonAsync<LoginResponseModel>())!;
    }

    [Fact]
    public async Task Login_TheAccountGetsANewTokenAWrongPasswordIsRefused()
    {
        var first = await Login("admin", "admin123");
        var second = await Login("admin", "admin123");
        Assert.True(first.IsSuccess);
        Assert.True(Guid.TryParse(first.Token, out _));
        Assert.NotEqual(first.Token, second.Token);

        var wrong = await Login("admin", "wrong");
        Assert.False(wrong.IsSuccess);
        Assert.Null(wrong.Token);
        Assert.Equal("Invalid username or password.", wrong.Message);
    }
}
