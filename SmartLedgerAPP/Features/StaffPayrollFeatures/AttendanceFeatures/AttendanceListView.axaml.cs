/*
 * Builds the attendance list control from its markup, then adds five value converters to its
 * resources under string keys.
 */
using Avalonia.Controls;
using SmartLedgerAPP.Helpers;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class AttendanceListView : UserControl
{
    public AttendanceListView()
    {
        InitializeComponent();

        // Resource lookups find each converter by this key, so a renamed key must match wherever
        // it is looked up.
        Resources["AttendanceStatusToIconConverter"] = new AttendanceStatusToIconConverter();
        Resources["AttendanceStatusToColorConverter"] = new AttendanceStatusToColorConverter();
        Resources["BoolToBonusBrushConverter"] = new BoolToBonusBrushConverter();
        Resources["BoolToBonusIconConverter"] = new BoolToBonusIconConverter();
        Resources["BoolToDimOpacityConverter"] = new BoolToDimOpacityConverter();
    }
}
