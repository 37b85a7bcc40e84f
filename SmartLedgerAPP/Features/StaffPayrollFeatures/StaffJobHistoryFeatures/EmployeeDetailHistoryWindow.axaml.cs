/*
 * Window code-behind that loads its XAML layout when constructed and closes itself when the click
 * handler runs.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class EmployeeDetailHistoryWindow : Window
{
    public EmployeeDetailHistoryWindow()
    {
        InitializeComponent();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
