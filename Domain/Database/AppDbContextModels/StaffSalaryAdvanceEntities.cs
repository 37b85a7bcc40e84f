using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<StaffSalaryAdvance> StaffSalaryAdvances => Set<StaffSalaryAdvance>();
}

/// <summary>
/// An advance a staff member took in the month of AdvanceDate (the 1st), repaid by
/// MonthlyRepaymentAmount from salary until RemainingAmount reaches zero.
/// </summary>
public class StaffSalaryAdvance : AuditEntity
{
    public int StaffId { get; set; }
    public decimal AdvanceAmount { get; set; }
    public DateOnly AdvanceDate { get; set; }
    public decimal MonthlyRepaymentAmount { get; set; }
    public decimal RemainingAmount { get; set; }
    public bool IsSettled { get; set; }
    public string? Remark { get; set; }
}
