/*
 * Window that, once opened, hands its form view model a callback that closes it with a result.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;

public partial class StaffCreateView : Window
{
    public StaffCreateView()
    {
        InitializeComponent();
        Opened += (_, _) =>
        {
            // The check runs at Opened rather than in the constructor, so a DataContext assigned
            // after construction still counts; any other type leaves CloseAction unset.
            if (DataContext is StaffFormViewModel vm)
                vm.CloseAction = result => Close(result);
        };
    }
}
