using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SmartLedgerAPP.Features.Shell;

public partial class LoggedInShellView : UserControl
{
    /// <summary>
    /// Code-behind only loads the XAML; bindings expect a LoggedInShellViewModel (SidebarItems,
    /// SelectedSidebarItem, LogoutCommand, Header, CurrentSubPage).
    /// </summary>
    public LoggedInShellView()
    {
        InitializeComponent();
    }
}
