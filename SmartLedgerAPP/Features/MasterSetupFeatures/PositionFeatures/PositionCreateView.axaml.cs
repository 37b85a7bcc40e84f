/*
 * Hosts the position form window and lets a PositionFormViewModel data context close it through
 * its CloseAction.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;

public partial class PositionCreateView : Window
{
    public PositionCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Assigns only when CloseAction is unset, so an earlier handler is kept across repeated
        // data context changes.
        if (DataContext is PositionFormViewModel vm && vm.CloseAction == null)
            vm.CloseAction = () => Close();
    }
}
