/*
 * Avalonia window that, once opened, lets its form view model close it with a result.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class StaffJobHistoryCreateView : Window
{
    public StaffJobHistoryCreateView()
    {
        InitializeComponent();

        // Wiring on Opened sees a DataContext assigned after construction; any other DataContext
        // type leaves CloseAction unset.
        Opened += (_, _) =>
        {
            if (DataContext is StaffJobHistoryFormViewModel viewModel)
                viewModel.CloseAction = result => Close(result);
        };
    }
}
