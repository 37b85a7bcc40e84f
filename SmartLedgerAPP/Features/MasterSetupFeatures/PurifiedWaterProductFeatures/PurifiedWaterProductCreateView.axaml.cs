/*
 * Whenever a form view model becomes the data context, the window lets the model close it and asks
 * the model for the next product code.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;

public partial class PurifiedWaterProductCreateView : Window
{
    public PurifiedWaterProductCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        if (DataContext is PurifiedWaterProductFormViewModel vm)
        {
            // The ??= keeps any close callback already set and only fills it in when it is null.
            vm.CloseAction ??= () => Close();
            vm.GetNextProductCode();
        }
    }
}
