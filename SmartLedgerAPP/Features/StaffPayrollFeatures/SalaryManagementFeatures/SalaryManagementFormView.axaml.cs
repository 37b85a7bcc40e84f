using System;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryManagementFeatures;

public partial class SalaryManagementFormView : Window
{
    public SalaryManagementFormView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This runs on every DataContext change, and nothing here clears a CloseAction, so a replaced
    /// view model can still close this window.
    /// </summary>
    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Let the view model close this window unless it already has a close handler.
        if (DataContext is SalaryManagementFormViewModel vm)
        {
            vm.CloseAction ??= () => Close();
        }
    }
}
