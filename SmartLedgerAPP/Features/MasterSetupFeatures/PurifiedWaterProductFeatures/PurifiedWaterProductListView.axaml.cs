/*
 * Avalonia user control whose constructor builds the layout declared in its markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;

public partial class PurifiedWaterProductListView : UserControl
{
    public PurifiedWaterProductListView()
    {
        // Without this call, none of the markup's controls exist.
        InitializeComponent();
    }
}
