/*
 * Code-behind for the salary payout list; it only loads its XAML.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

public partial class SalaryPayoutListView : UserControl
{
    public SalaryPayoutListView()
    {
        InitializeComponent();
    }
}
