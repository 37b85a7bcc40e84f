/*
 * Code-behind that only loads the main window's XAML layout.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MainWindow;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
