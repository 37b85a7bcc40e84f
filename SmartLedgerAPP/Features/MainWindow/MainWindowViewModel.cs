using SmartLedgerAPP.Services;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.MainWindow;

/// <summary>
/// Binding target for the main window; page switching lives entirely in the navigation service.
/// </summary>
public class MainWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Exposes the navigation service so the MainWindow.axaml can bind to
    /// the CurrentView property for dynamic page switching.
    /// </summary>
    public INavigationService Navigation { get; }

    public MainWindowViewModel(INavigationService navigationService)
    {
        Navigation = navigationService;
    }
}
