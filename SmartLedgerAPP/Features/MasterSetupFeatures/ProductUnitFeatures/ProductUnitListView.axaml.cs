/*
 * Code-behind for a user control whose content comes from its XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures;

public partial class ProductUnitListView : UserControl
{
    public ProductUnitListView()
    {
        // Loads the markup-defined content when the control is constructed.
        InitializeComponent(true);
    }
}
