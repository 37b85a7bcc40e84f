/*
 * Window for the raw material form; when a form view model becomes its data context, the view
 * model gets a callback that closes this window.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;

public partial class RawMaterialCreateView : Window
{
    public RawMaterialCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // A close callback the view model already has is kept, not replaced.
        if (DataContext is RawMaterialFormViewModel vm && vm.CloseAction == null)
        {
            vm.CloseAction = () => Close();
        }
    }
}
