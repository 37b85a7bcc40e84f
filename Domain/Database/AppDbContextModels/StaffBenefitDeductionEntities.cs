using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<StaffBenefitDeduction> StaffBenefitDeductions => Set<StaffBenefitDeduction>();
}

/// <summary>
/// One benefit (IsBenefit) or deduction of a staff member. A daily line (နေ့ရှင်း) has EntryDate; a
/// monthly line (IsMonthly, လရှင်း) has StatementMonth and StatementYear. IsCash marks it settled.
/// </summary>
public class StaffBenefitDeduction : AuditEntity
{
    public int StaffId { get; set; }
    public bool IsBenefit { get; set; }
    public string Name { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public bool IsMonthly { get; set; }
    public DateOnly? EntryDate { get; set; }
    public int? StatementMonth { get; set; }
    public int? StatementYear { get; set; }
    public bool IsCash { get; set; }
    public string? Description { get; set; }
}
