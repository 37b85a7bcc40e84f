/*
 * Code-behind for the Master Setup user control; it only loads its XAML layout.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures;

public partial class MasterSetupView : UserControl
{
    public MasterSetupView()
    {
        InitializeComponent();
    }
}
