/*
 * Avalonia user control whose constructor builds its interface from the paired markup.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures;

public partial class BenefitDeductionListView : UserControl
{
    public BenefitDeductionListView()
    {
        InitializeComponent();
    }
}
