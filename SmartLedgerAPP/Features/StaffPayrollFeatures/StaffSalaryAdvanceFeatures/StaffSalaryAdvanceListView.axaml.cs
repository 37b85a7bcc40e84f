/*
 * Avalonia control that asks its salary advance list view model to load data whenever the control
 * joins the visual tree.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

public partial class StaffSalaryAdvanceListView : UserControl
{
    public StaffSalaryAdvanceListView()
    {
        InitializeComponent();
        AttachedToVisualTree += async (_, _) =>
        {
            // No load happens if DataContext is unset or another type.
            if (DataContext is StaffSalaryAdvanceListViewModel vm)
            {
                await vm.LoadDataAsync();
            }
        };
    }
}
