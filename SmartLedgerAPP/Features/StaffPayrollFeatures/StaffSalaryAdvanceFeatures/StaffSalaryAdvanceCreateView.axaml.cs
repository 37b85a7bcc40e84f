/*
 * Hosts the salary advance form window and lets its view model close it with a result.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

public partial class StaffSalaryAdvanceCreateView : Window
{
    public StaffSalaryAdvanceCreateView()
    {
        InitializeComponent();

        // A DataContext set after the window opens never gets a close action.
        Opened += (_, _) =>
        {
            if (DataContext is StaffSalaryAdvanceFormViewModel vm)
            {
                vm.CloseAction = result => Close(result);
            }
        };
    }
}
