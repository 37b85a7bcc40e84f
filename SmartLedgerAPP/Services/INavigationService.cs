using System.ComponentModel;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Services;

/// <summary>
/// Holds the page the main window shows.
/// </summary>
public interface INavigationService : INotifyPropertyChanged
{
    ViewModelBase? CurrentView { get; }

    void NavigateTo<T>() where T : ViewModelBase;
}
