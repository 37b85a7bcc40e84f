/*
 * Avalonia window that lets an ExchangeRateFormViewModel assigned as its data context close it
 * through the view model's CloseAction.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures;

public partial class ExchangeRateEditView : Window
{
    public ExchangeRateEditView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is ExchangeRateFormViewModel vm)
        {
            // ??= keeps any CloseAction already set, so a view model that already has one is not
            // rebound to this window.
            vm.CloseAction ??= () => Close();
        }
    }
}
