/*
 * Avalonia window whose constructor builds its markup-defined controls by calling the generated
 * InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Input;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures;

public partial class BenefitDeductionWorkspaceView : Window
{
    public BenefitDeductionWorkspaceView()
    {
        InitializeComponent();
    }
}
