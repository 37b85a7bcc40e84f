/*
 * Avalonia window that, once given a CategoryFormViewModel as data context, hands it a CloseAction
 * that closes this window.
 */
using Avalonia.Controls;
using SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

public partial class CategoryEditView : Window
{
    public CategoryEditView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // The ??= keeps any CloseAction already assigned; other data context types are ignored.
        if (DataContext is CategoryFormViewModel vm)
            vm.CloseAction ??= () => Close();
    }
}
