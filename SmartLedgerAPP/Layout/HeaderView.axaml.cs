/*
 * Code-behind for the header layout; it only loads its XAML.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Layout;

public partial class HeaderView : UserControl
{
    public HeaderView()
    {
        InitializeComponent();
    }
}
