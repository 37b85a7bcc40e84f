/*
 * Window that hands its exchange rate form view model a callback for closing it.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures;

public partial class ExchangeRateCreateView : Window
{
    public ExchangeRateCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is ExchangeRateFormViewModel vm)
        {
            // ??= assigns only when no close action is set yet, so an existing one is kept.
            vm.CloseAction ??= () => Close();
        }
    }
}
