/*
 * Code-behind for an Avalonia user control; it only loads the control's XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Domain.Features.MasterSetupFeatures.RawMaterialFeatures;
using SmartLedgerAPP.Features.Reusable.DataList;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;

public partial class RawMaterialListView : UserControl
{
    public RawMaterialListView()
    {
        // Builds the visual tree from the paired XAML file.
        InitializeComponent();
    }
}
