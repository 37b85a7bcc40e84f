/*
 * Asks the view model to load its data whenever this staff list control is attached to the visual
 * tree.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;

public partial class StaffListView : UserControl
{
    public StaffListView()
    {
        InitializeComponent();

        AttachedToVisualTree += async (_, _) =>
        {
            // Nothing loads if the DataContext is not a StaffListViewModel; the handler runs again
            // on each re-attach.
            if (DataContext is StaffListViewModel vm)
                await vm.LoadDataAsync();
        };
    }
}
