/*
 * Avalonia window that, when its data context becomes a township form view model, gives that view
 * model a way to close this window.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using SmartLedgerAPP.Features.TownshipListFeatures;

namespace SmartLedgerAPP.Features.TownshipListFeatures;

public partial class TownshipListCreateView : Window
{
    public TownshipListCreateView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is TownshipListFormViewModel vm)
        {
            // ??= keeps any close action the view model already has.
            vm.CloseAction ??= () => Close();
        }
    }
}
