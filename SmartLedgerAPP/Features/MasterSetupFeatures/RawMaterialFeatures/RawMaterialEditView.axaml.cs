/*
 * Hosts the raw material form and, when bound to its view model, gives that view model a way to
 * close this window.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;

public partial class RawMaterialEditView : Window
{
    public RawMaterialEditView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        if (DataContext is RawMaterialFormViewModel vm)
        {
            // The ??= keeps any close handler already set on the view model.
            vm.CloseAction ??= () => Close();
        }
    }
}
