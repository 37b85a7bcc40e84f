using CommunityToolkit.Mvvm.ComponentModel;
using SmartLedgerAPP.Services;

namespace SmartLedgerAPP.Layout;

/// <summary>
/// The shell's header: the title of the page the sidebar selected.
/// </summary>
public partial class HeaderViewModel : ObservableObject
{
    private readonly INavigationService _navigation;

    [ObservableProperty] private string _title = string.Empty;
    [ObservableProperty] private bool _isHome;

    public HeaderViewModel(INavigationService navigation)
    {
        _navigation = navigation;
    }

    public void UpdateForPage(string title, bool isHome)
    {
        Title = title;
        IsHome = isHome;
    }
}
