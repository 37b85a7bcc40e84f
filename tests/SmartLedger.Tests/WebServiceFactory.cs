using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Shared;

namespace SmartLedger.Tests;

/// <summary>
/// The real web service over a fresh SQLite database of its own.
/// </summary>
public class WebServiceFactory : WebApplicationFactory<Program>
{
    private readonly string _database = Path.Combine(Path.GetTempPath(), $"smartledger-test-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DefaultConnection", $"Data Source={_database};Pooling=False");
    }

    /// <summary>
    /// Posts the body as JSON and reads the Result whatever the status code.
    /// </summary>
    public async Task<Result<T>> Post<T>(string route, object? body = null)
    {
        using var client = CreateClient();
        var response = await client.PostAsJsonAsync(route, body ?? new { });
        return (await response.Content.ReadFromJsonAsync<Result<T>>(JsonSerializerOptions.Web))!;
    }

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        File.Delete(_database);
    }
}
