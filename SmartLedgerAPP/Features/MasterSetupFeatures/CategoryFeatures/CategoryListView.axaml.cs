/*
 * Avalonia user control whose constructor builds its layout from markup.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

public partial class CategoryListView : UserControl
{
    public CategoryListView()
    {
        // Named child controls from the markup exist only after this call.
        InitializeComponent();
    }
}
