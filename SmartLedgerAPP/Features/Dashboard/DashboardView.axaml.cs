/*
 * Code-behind that only loads the dashboard's XAML-defined layout.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.Dashboard;

public partial class DashboardView : UserControl
{
    public DashboardView()
    {
        InitializeComponent();
    }
}
