/*
 * Login user control code-behind that only loads its Avalonia markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace SmartLedgerAPP.Features.Auth;

public partial class LoginView : UserControl
{
    public LoginView()
    {
        // Builds the controls declared in the paired markup; nothing exists before this.
        InitializeComponent();
    }
}
