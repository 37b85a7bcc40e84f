/*
 * Avalonia window whose constructor only builds its markup-defined controls.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

public partial class AttendanceBonusSettingPanelView : Window
{
    public AttendanceBonusSettingPanelView()
    {
        // Named controls are unavailable until this call returns.
        InitializeComponent();
    }
}
