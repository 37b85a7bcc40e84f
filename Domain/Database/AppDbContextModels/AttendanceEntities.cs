using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<AttendanceBonusSetting> AttendanceBonusSettings => Set<AttendanceBonusSetting>();
    public DbSet<StaffAttendance> StaffAttendances => Set<StaffAttendance>();
}

/// <summary>
/// A monthly attendance bonus: BonusAmount when the absences stay within AllowedAbsentDays. It
/// applies from EffectiveMonth (the 1st) until a later rule; one live rule per month.
/// </summary>
public class AttendanceBonusSetting : AuditEntity
{
    public DateOnly EffectiveMonth { get; set; }
    public int AllowedAbsentDays { get; set; }
    public decimal BonusAmount { get; set; }
    public string? Remark { get; set; }
}

/// <summary>
/// One mark per staff member and date: Status is "PRESENT" or "ABSENT"; no row means nothing marked.
/// </summary>
public class StaffAttendance : AuditEntity
{
    public int StaffId { get; set; }
    public DateOnly AttendanceDate { get; set; }
    public string Status { get; set; } = string.Empty;
}
