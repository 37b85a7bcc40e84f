using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Services;

public partial class NavigationService : ObservableObject, INavigationService
{
    private readonly IServiceProvider _services;

    [ObservableProperty] private ViewModelBase? _currentView;

    public NavigationService(IServiceProvider services)
    {
        _services = services;
    }

    /// <summary>
    /// The page is shown before its OnNavigatedTo runs, so a page that navigates away there
    /// (the dashboard without a session) is replaced rather than shown over the new page.
    /// </summary>
    public void NavigateTo<T>() where T : ViewModelBase
    {
        var page = _services.GetRequiredService<T>();
        CurrentView = page;
        page.OnNavigatedTo();
    }
}
