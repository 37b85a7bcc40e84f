namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

/// <summary>
/// How a fill-attendance cell is drawn (FillAttendanceCellStateTo...Converter).
/// </summary>
public enum FillAttendanceCellVisualState
{
    Future,
    SavedPresent,
    SavedAbsent,
    UnsavedPresent,
    UnsavedAbsent
}
