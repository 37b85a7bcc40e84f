/*
 * Adds the salary payout table to AppDbContext and defines one stored payout row. The row records
 * the month's base salary with its proration, absence and bonus figures, the other additions and
 * subtractions, and the resulting net pay with the time it was generated.
 */
using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<SalaryPayout> SalaryPayouts => Set<SalaryPayout>();
}

/// <summary>
/// The calculated payout of one staff member for one payroll month; Remarks is its status
/// (calculated, paid).
/// </summary>
public class SalaryPayout : AuditEntity
{
    public int StaffId { get; set; }
    public int PayrollYear { get; set; }
    public int PayrollMonth { get; set; }
    public decimal BaseSalary { get; set; }
    public bool IsProrated { get; set; }
    public int ProratedDays { get; set; }
    public decimal DailyRate { get; set; }
    public int TotalAbsentDays { get; set; }
    public decimal AbsentDeduction { get; set; }
    /// <summary>
    /// Nullable, unlike the other day counts, so a payout can be stored with this left unset.
    /// </summary>
    public int? AllowedAbsentDays { get; set; }
    public bool IsBonus { get; set; }
    public decimal BonusAmount { get; set; }
    public decimal Allowances { get; set; }
    public decimal Deductions { get; set; }
    public decimal AdvanceRepayment { get; set; }
    public decimal CarryOverDebt { get; set; }
    public decimal NetPay { get; set; }
    public string Remarks { get; set; } = string.Empty;
    public DateTime GeneratedAt { get; set; }
}
