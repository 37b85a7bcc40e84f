using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<Staff> Staffs => Set<Staff>();
    public DbSet<StaffJobHistory> StaffJobHistories => Set<StaffJobHistory>();
}

/// <summary>
/// A staff member; Position holds the position's name.
/// </summary>
public class Staff : AuditEntity
{
    public string StaffCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public string Nrc { get; set; } = string.Empty;
    public DateOnly Dob { get; set; }
    public string Gender { get; set; } = string.Empty;
    public DateOnly JoinDate { get; set; }
    public string? Phone { get; set; }
    public string? Address { get; set; }
    public string? EmergencyContactName { get; set; }
    public string? EmergencyContactPhone { get; set; }
    public string? EmergencyContactRelation { get; set; }
    public string? EmergencyContactAddress { get; set; }
    public string? Remark { get; set; }
}

/// <summary>
/// One position and base salary of a staff member over [EffectiveStartDate, EffectiveEndDate]; no
/// end date means the record is current.
/// </summary>
public class StaffJobHistory : AuditEntity
{
    public int StaffId { get; set; }
    public string Position { get; set; } = string.Empty;
    public decimal BaseSalary { get; set; }
    public DateOnly EffectiveStartDate { get; set; }
    public DateOnly? EffectiveEndDate { get; set; }
    public string? ChangeReason { get; set; }
    public string? Remark { get; set; }
}
