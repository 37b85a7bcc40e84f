/*
 * Avalonia window that builds its XAML layout and closes itself from a routed click handler.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

public partial class SalaryPayoutDetailView : Window
{
    public SalaryPayoutDetailView()
    {
        // Must run first so the controls declared in XAML exist.
        InitializeComponent();
    }

    private void OnCloseClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        this.Close();
    }
}
