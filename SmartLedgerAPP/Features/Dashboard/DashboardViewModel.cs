/*
 * Backs the dashboard with a chart view model and a welcome message. Each time it is navigated to,
 * it sends the user to the login screen if no session token is stored.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SmartLedgerAPP.Features.ChartFeatures;
using SmartLedgerAPP.Features.Auth;
using SmartLedgerAPP.Services;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.Dashboard;


public partial class DashboardViewModel : ViewModelBase
{
    private readonly INavigationService _navigation;

    public RoomBookingChartViewModel BookingChart { get; } = new();

    /// <summary>
    /// The toolkit generates a WelcomeMessage property that raises change notifications from this
    /// field.
    /// </summary>
    [ObservableProperty]
    private string _welcomeMessage = "ရေသန့်ထုတ်လုပ်မှု စီမံခန့်ခွဲမှုစနစ် ပင်မမျက်နှာစာမှ ကြိုဆိုပါသည်၊";

    public DashboardViewModel(INavigationService navigation)
    {
        _navigation = navigation;
    }

    public override void OnNavigatedTo()
    {
        CheckSession();
    }

    private void CheckSession()
    {
        // A null or empty token counts as logged out; otherwise the dashboard stays shown.
        if (string.IsNullOrEmpty(TokenStore.Token))
            _navigation.NavigateTo<SmartLedgerAPP.Features.Auth.LoginViewModel>();
    }
}
