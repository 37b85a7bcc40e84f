/*
 * Avalonia window for editing a pricing term; when given a form view model, it hands that model a
 * callback that closes this window.
 */
using System;
using Avalonia.Controls;
using SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures;

public partial class PricingTermEditView : Window
{
    public PricingTermEditView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // The callback is set only while empty, so a close action the view model already holds is
        // kept rather than replaced.
        if (DataContext is PricingTermFormViewModel vm && vm.CloseAction == null) vm.CloseAction = () => Close();
    }
}
