/*
 * Edit window whose form view model, once set as data context, gets a callback that closes this
 * window.
 */
using System;
using Avalonia.Controls;
using SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

public partial class AttendanceBonusSettingEditView : Window
{
    public AttendanceBonusSettingEditView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is AttendanceBonusSettingFormViewModel vm)
        {
            // ??= keeps a callback already set, so only an unassigned CloseAction gets this
            // window's Close.
            vm.CloseAction ??= () => Close();
        }
    }
}
