using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class AttendanceListView : UserControl
{
    /// <summary>
    /// Markup must be loaded in the constructor before the view displays.
    /// </summary>
    public AttendanceListView()
    {
        InitializeComponent();
    }
}
