/*
 * An Avalonia user control whose constructor only builds its markup-declared layout.
 */
using Avalonia.Controls;
using SmartLedgerAPP.Features.Reusable.DataList;

namespace SmartLedgerAPP.Features.TownshipListFeatures;

public partial class TownshipListListView : UserControl
{
    public TownshipListListView()
    {
        InitializeComponent();
    }
}
