/*
 * Checks the desktop client's shell in a headless session. It signs in through the login page,
 * visits every sidebar page and each of its tabs, then the dashboard, and logs out. Pages are
 * resolved from the app's service container and shown in the main window. Each check renders a
 * frame and looks for the view type matching the current view model.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Domain.Features.AuthFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP;
using SmartLedgerAPP.Features.Auth;
using SmartLedgerAPP.Features.Dashboard;
using SmartLedgerAPP.Features.MainWindow;
using SmartLedgerAPP.Features.Shell;
using SmartLedgerAPP.Services;

namespace SmartLedger.Tests.Client;

[Collection("Client")]
public class ClientShellTests
{
    /// <summary>
    /// Resolves a service from the running app's container.
    /// </summary>
    private static T Get<T>() where T : notnull => App.Current.Services.GetRequiredService<T>();

    /// <summary>
    /// The main window showing the navigation's current page, drawn once.
    /// </summary>
    private static MainWindow ShowMainWindow()
    {
        var window = new MainWindow { DataContext = Get<MainWindowViewModel>() };
        window.Show();
        return window;
    }

    private static void AssertShows(Window window, object viewModel)
    {
        Dispatcher.UIThread.RunJobs();
        // Capturing a frame forces layout and rendering, so the page's views exist in the visual
        // tree.
        window.CaptureRenderedFrame();
        // Every "ViewModel" in the full type name becomes "View", so
        // SmartLedgerAPP.Features.Auth.LoginViewModel must be shown by
        // SmartLedgerAPP.Features.Auth.LoginView.
        var viewName = viewModel.GetType().FullName!.Replace("ViewModel", "View");
        Assert.Contains(window.GetVisualDescendants(), v => v.GetType().FullName == viewName);
    }

    [AvaloniaFact]
    public async Task SignIn_EmptyNameWrongPasswordAndTheAccount()
    {
        // Starts signed out, so the login page is the current view.
        TokenStore.Clear();
        var navigation = Get<INavigationService>();
        navigation.NavigateTo<LoginViewModel>();
        var window = ShowMainWindow();
        var login = Assert.IsType<LoginViewModel>(navigation.CurrentView);
        AssertShows(window, login);

        // A name of only whitespace counts as empty.
        login.Request = new LoginRequestModel { Username = " ", Password = "admin123" };
        await login.LoginCommand.ExecuteAsync(null);
        Assert.Equal("Username and password are required.", login.ErrorMessage);

        login.Request = new LoginRequestModel { Username = "admin", Password = "wrong" };
        await login.LoginCommand.ExecuteAsync(null);
        Assert.Equal("Invalid username or password.", login.ErrorMessage);
        Assert.False(TokenStore.IsAuthenticated);
        // A refused login leaves the same login page in place.
        Assert.Same(login, navigation.CurrentView);

        login.Request = new LoginRequestModel { Username = "admin", Password = "admin123" };
        await login.LoginCommand.ExecuteAsync(null);
        Assert.True(TokenStore.IsAuthenticated);
        AssertShows(window, Assert.IsType<LoggedInShellViewModel>(navigation.CurrentView));
        window.Close();
    }

    [AvaloniaFact]
    public void Shell_EveryPageAndTabShowsItsView_DashboardDraws_LogoutReturnsToLogin()
    {
        // Setting a token directly makes the client count as signed in without going through the
        // login.
        TokenStore.Token = "test";
        var navigation = Get<INavigationService>();
        navigation.NavigateTo<LoggedInShellViewModel>();
        var window = ShowMainWindow();
        var shell = Assert.IsType<LoggedInShellViewModel>(navigation.CurrentView);

        foreach (var item in shell.SidebarItems)
        {
            shell.SelectedSidebarItem = item;
            Assert.Equal(item.Title, shell.Header.Title);
            AssertShows(window, shell.CurrentSubPage);
            // Takes the first tab control of the newly shown page, if there is one. Pages without
            // tabs skip the inner loop.
            var tabControl = window.GetVisualDescendants().OfType<TabControl>().FirstOrDefault();
            foreach (var tab in tabControl?.Items.Cast<SubTabItem>() ?? [])
            {
                tabControl!.SelectedItem = tab;
                AssertShows(window, tab.Content);
            }
        }

        navigation.NavigateTo<DashboardViewModel>();
        AssertShows(window, navigation.CurrentView!);
        // The dashboard must draw at least one ScottPlot chart.
        Assert.Contains(window.GetVisualDescendants(), v => v is ScottPlot.Avalonia.AvaPlot);

        navigation.NavigateTo<LoggedInShellViewModel>();
        ((LoggedInShellViewModel)navigation.CurrentView!).LogoutCommand.Execute(null);
        // Logging out clears the token and returns to the login page.
        Assert.False(TokenStore.IsAuthenticated);
        AssertShows(window, Assert.IsType<LoginViewModel>(navigation.CurrentView));
        window.Close();
    }
}
