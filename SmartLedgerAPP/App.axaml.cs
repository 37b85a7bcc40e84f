/*
 * Sets up the desktop app in two steps. Initialize loads the XAML and builds one service provider
 * that holds a named HTTP client for the web service, the ApiService, navigation and the view
 * models. OnFrameworkInitializationCompleted then requests the login view model and creates the
 * main window around the singleton MainWindowViewModel. Other code reaches the container through
 * App.Current.Services, so nothing may resolve services before Initialize has run.
 */
using Admin.App.Apis;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.Features.Auth;
using SmartLedgerAPP.Features.Dashboard;
using SmartLedgerAPP.Features.MainWindow;
using SmartLedgerAPP.Features.Shell;
using SmartLedgerAPP.Services;

namespace SmartLedgerAPP;

public partial class App : Application
{
    /// <summary>
    /// The cast assumes that the running Avalonia application is this App.
    /// </summary>
    public new static App Current => (App)Application.Current!;

    /// <summary>
    /// Built in Initialize, so it exists wherever the app runs, headless tests included.
    /// </summary>
    public IServiceProvider Services { get; private set; } = null!;

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);

        var services = new ServiceCollection();
        // The web service's address: SMARTLEDGER_API_URL, else the local web service.
        services.AddHttpClient("IHttpClientFactory", client =>
            client.BaseAddress = new Uri(Environment.GetEnvironmentVariable("SMARTLEDGER_API_URL") ?? "http://localhost:5080/"));
        // ApiService, navigation and the main window's view model each exist once for the app's
        // whole life.
        services.AddSingleton<ApiService>();
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddSingleton<MainWindowViewModel>();
        // Every request for a login, shell or dashboard view model builds a new instance.
        services.AddTransient<LoginViewModel>();
        services.AddTransient<LoggedInShellViewModel>();
        services.AddTransient<DashboardViewModel>();
        Services = services.BuildServiceProvider();
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // A window is made only under a classic desktop lifetime. Under any other lifetime the
        // services are still built, but nothing is shown.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // The login view model is requested before the window exists and before the window is
            // given its singleton view model.
            Services.GetRequiredService<INavigationService>().NavigateTo<LoginViewModel>();
            desktop.MainWindow = new MainWindow { DataContext = Services.GetRequiredService<MainWindowViewModel>() };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
