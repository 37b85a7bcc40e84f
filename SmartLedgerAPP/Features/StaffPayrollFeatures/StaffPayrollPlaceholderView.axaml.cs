/*
 * Code-behind that loads the markup for the staff payroll placeholder view.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures;

public partial class StaffPayrollPlaceholderView : UserControl
{
    public StaffPayrollPlaceholderView()
    {
        InitializeComponent();
    }
}
