using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class FillAttendanceView : Window
{
    public FillAttendanceView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Fires again whenever DataContext is replaced; ??= keeps any close handler the view model
        // already holds.
        if (DataContext is FillAttendanceViewModel vm)
            vm.CloseAction ??= () => Close();
    }
}
