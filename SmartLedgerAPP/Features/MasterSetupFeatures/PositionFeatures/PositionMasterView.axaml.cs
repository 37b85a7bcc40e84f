/*
 * Avalonia user control whose constructor loads its layout from the paired XAML markup.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;

public partial class PositionMasterView : UserControl
{
    public PositionMasterView()
    {
        InitializeComponent();
    }
}
