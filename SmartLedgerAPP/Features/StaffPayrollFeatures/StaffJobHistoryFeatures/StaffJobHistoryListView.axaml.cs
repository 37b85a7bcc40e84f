/*
 * Code-behind that asks its view model to load data each time the control is attached to the
 * visual tree.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using System;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class StaffJobHistoryListView : UserControl
{
    public StaffJobHistoryListView()
    {
        InitializeComponent();

        AttachedToVisualTree += async (_, _) =>
        {
            // Nothing loads if DataContext is unset or another type when the control is attached.
            if (DataContext is StaffJobHistoryListViewModel vm)
            {
                await vm.LoadDataAsync();
            }
        };
    }
}
