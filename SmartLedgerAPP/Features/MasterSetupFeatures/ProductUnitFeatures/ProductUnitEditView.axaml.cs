/*
 * Window that hands a ProductUnitFormViewModel data context a callback that closes this window.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures;

public partial class ProductUnitEditView : Window
{
    public ProductUnitEditView()
    {
        InitializeComponent();
    }
    
    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        if (DataContext is ProductUnitFormViewModel vm)
        {
            // The ??= leaves any close callback already assigned in place.
            vm.CloseAction ??= () => Close();
        }
    }
}
