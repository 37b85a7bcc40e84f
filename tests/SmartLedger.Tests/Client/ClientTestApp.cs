using Avalonia;
using Avalonia.Headless;
using SmartLedgerAPP.Features.Reusable.DataList;

[assembly: AvaloniaTestApplication(typeof(SmartLedger.Tests.Client.ClientTestApp))]

namespace SmartLedger.Tests.Client;

/// <summary>
/// The real client App, headless and drawn with Skia, against the real web service on a loopback
/// port (SMARTLEDGER_API_URL, read when the App initialises). One web service serves every
/// [AvaloniaFact] of the run. Client tests that share TokenStore or the navigation go in the
/// "Client" collection so that they do not run at the same time.
/// </summary>
public static class ClientTestApp
{
    public static WebServiceFactory WebService { get; } = new();

    public static AppBuilder BuildAvaloniaApp()
    {
        WebService.UseKestrel(0);
        WebService.StartServer();
        Environment.SetEnvironmentVariable("SMARTLEDGER_API_URL", WebService.ClientOptions.BaseAddress.ToString());
        AppDomain.CurrentDomain.ProcessExit += (_, _) => WebService.DisposeAsync().AsTask().Wait();
        return AppBuilder.Configure<SmartLedgerAPP.App>()
            .UseSkia()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }

    /// <summary>
    /// Waits up to ten seconds for what a view model loads without being awaited (its first page,
    /// its pickers, a posted reload).
    /// </summary>
    public static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 400 && !condition(); i++)
            await Task.Delay(25);
        Assert.True(condition());
    }

    /// <summary>
    /// The rows a list shows after a search. A saved form's refresh message reloads the list
    /// without waiting, and a later reload drops an earlier one's rows, so the search waits for the
    /// list to settle.
    /// </summary>
    public static async Task<List<T>> Search<T>(DataListViewModel<T> grid, string? text)
    {
        await Until(() => !grid.IsLoading);
        grid.SearchText = text;
        await grid.SearchCommand.ExecuteAsync(null);
        await Until(() => !grid.IsLoading);
        return grid.Items.ToList();
    }
}
