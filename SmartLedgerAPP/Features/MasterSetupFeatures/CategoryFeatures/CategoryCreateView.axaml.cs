/*
 * Avalonia window that gives its CategoryFormViewModel data context a way to close it, through
 * CloseAction.
 */
using Avalonia.Controls;
using SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;
using System;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

public partial class CategoryCreateView : Window
{
    public CategoryCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is CategoryFormViewModel vm)
        {
            // ??= keeps any CloseAction already assigned, so a handler set elsewhere is not
            // overwritten.
            vm.CloseAction ??= () => Close();
        }
    }
}
