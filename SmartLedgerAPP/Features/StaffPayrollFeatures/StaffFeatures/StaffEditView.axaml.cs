/*
 * Window whose StaffFormViewModel gets a callback, once the window opens, that closes the window
 * with the view model's result.
 */
using Avalonia.Controls;
using Avalonia.Input;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;

public partial class StaffEditView : Window
{
    public StaffEditView()
    {
        InitializeComponent();

        this.Opened += (_, _) =>
        {
            // Checked on Opened, so a DataContext assigned after construction still gets wired;
            // any other DataContext type gets no close callback.
            if (DataContext is StaffFormViewModel vm)
            {
                vm.CloseAction = result => this.Close(result);
            }
        };
    }
}
