/*
 * Window that, once opened, hooks its form view model's close callback so the model can close it
 * with a result.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class StaffJobHistoryEditView : Window
{
    public StaffJobHistoryEditView()
    {
        InitializeComponent();

        // The hookup runs only if a StaffJobHistoryFormViewModel is the DataContext when the
        // window opens.
        Opened += (_, _) =>
        {
            if (DataContext is StaffJobHistoryFormViewModel vm)
                vm.CloseAction = result => Close(result);
        };
    }
}
