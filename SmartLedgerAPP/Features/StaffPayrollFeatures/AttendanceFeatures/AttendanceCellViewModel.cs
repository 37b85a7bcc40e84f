namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

/// <summary>
/// One day of a staff member's attendance as shown (read-only): Status is "PRESENT", "ABSENT" or
/// null when nothing is marked; IsInMonth is false for the days of a neighbouring month.
/// </summary>
public class AttendanceCellViewModel(DateOnly date, string? status, bool isInMonth)
{
    public DateOnly Date { get; } = date;
    public string? Status { get; } = status;
    public bool IsInMonth { get; } = isInMonth;
}
