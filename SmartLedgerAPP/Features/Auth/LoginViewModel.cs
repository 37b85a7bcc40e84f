/*
 * Drives the login screen: the generated LoginCommand checks both credentials, posts the request
 * model as JSON to the login route, and on success stores the token in TokenStore and navigates to
 * the logged-in shell. Every failure ends up as text in ErrorMessage.
 */
using System.Net.Http.Json;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.AuthFeatures;

using SmartLedgerAPP.Api;
using SmartLedgerAPP.Features.Dashboard;
using SmartLedgerAPP.Features.MainWindow;
using SmartLedgerAPP.Features.Shell;
using SmartLedgerAPP.Services;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.Auth;

public partial class LoginViewModel : ViewModelBase
{
    private readonly MainWindowViewModel _mainWindowVm;
    private readonly INavigationService _navigation;
    private readonly HttpClient _httpClient;

    public string AppVersionLabel => "Beta 1.0.0";

    [ObservableProperty]  private bool _isLoading;

    [ObservableProperty] private LoginRequestModel _request = new();
    [ObservableProperty] private string _errorMessage = string.Empty;

    public LoginViewModel(
        MainWindowViewModel mainWindowVm,
        INavigationService navigation,
        IHttpClientFactory httpClientFactory)
    {
        _mainWindowVm = mainWindowVm;
        _navigation = navigation;
        // Asks for the client registered under the literal name IHttpClientFactory; relative
        // routes such as ApiEndpoints.Login depend on that client's base address.
        _httpClient = httpClientFactory.CreateClient("IHttpClientFactory");
    }

    [RelayCommand]
    private async Task Login()
    {
        if (string.IsNullOrWhiteSpace(Request.Username) ||
            string.IsNullOrWhiteSpace(Request.Password))
        {
            ErrorMessage = "Username and password are required.";
            return;
        }

        IsLoading = true;
        // Clears any earlier message so a stale error is not shown during a retry.
        ErrorMessage = string.Empty;

        try
        {
            var response = await _httpClient.PostAsJsonAsync(ApiEndpoints.Login, Request);

            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<LoginResponseModel>();

                if (result != null && result.IsSuccess)
                {
                    IsLoading = false;

                    // Store the token globally
                    TokenStore.Token = result.Token;

                    _navigation.NavigateTo<LoggedInShellViewModel>();
                }
                else
                {
                    // A 2xx reply can still refuse the login: a null body or a false IsSuccess
                    // lands here.
                    ErrorMessage = result?.Message ?? "Authentication failed.";
                }
            }
            else
            {
                // A body that is not valid JSON throws here and is reported by the catch as a
                // connection error.
                var errorContent = await response.Content.ReadFromJsonAsync<LoginResponseModel>();
                ErrorMessage = errorContent?.Message ?? $"Server error: {response.StatusCode}";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"Connection error: {ex.Message}";
        }
        finally
        {
            IsLoading = false;
        }
    }
    [RelayCommand]
    private void GoToDashboard()
    {
        _navigation.NavigateTo<DashboardViewModel>();
    }
}
