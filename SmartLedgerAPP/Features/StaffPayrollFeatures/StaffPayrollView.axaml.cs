/*
 * Code-behind for the staff payroll view, whose constructor loads its Avalonia markup.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures;

public partial class StaffPayrollView : UserControl
{
    public StaffPayrollView()
    {
        InitializeComponent();
    }
}
