/*
 * Window that lets its form view model close it once the view model is set as its data context.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

public partial class AttendanceBonusSettingCreateView : Window
{
    public AttendanceBonusSettingCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        if (DataContext is AttendanceBonusSettingFormViewModel vm)
        {
            // ??= keeps any close action already set; otherwise the view model's CloseAction
            // closes this window.
            vm.CloseAction ??= () => Close();
        }
    }
}
