/*
 * Window that shows one staff member's attendance detail. When its DataContext becomes that view
 * model and the view model has no CloseAction yet, the action is set to close this window.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class StaffAttendanceDetailView : Window
{
    public StaffAttendanceDetailView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is StaffAttendanceDetailViewModel vm)
            vm.CloseAction ??= () => Close();
    }
}
