/*
 * Window code-behind that, whenever a ProductUnitFormViewModel becomes its data context, gives the
 * view model a way to close the window and asks it for the next unit code.
 */
using System;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures;

public partial class ProductUnitCreateView : Window
{
    public ProductUnitCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is ProductUnitFormViewModel { } vm)
        {
            // The ??= keeps a close action that is already set.
            vm.CloseAction ??= () => Close();
            // This runs on every data context change to such a view model.
            vm.GetNextUnitCode();
        }
    }
}
