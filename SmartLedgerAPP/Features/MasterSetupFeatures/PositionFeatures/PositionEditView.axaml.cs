/*
 * Avalonia window for editing a position; when it gets a PositionFormViewModel, that view model
 * can close it through CloseAction.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;

/// <summary>
/// အရာထူး ပြင်ဆင်ရန် Form
/// </summary>
public partial class PositionEditView : Window
{
    public PositionEditView()
    {
        InitializeComponent(true);
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // ??= keeps any CloseAction already set, so the window's own close is only a fallback.
        if (DataContext is PositionFormViewModel vm)
            vm.CloseAction ??= () => Close();
    }
}
