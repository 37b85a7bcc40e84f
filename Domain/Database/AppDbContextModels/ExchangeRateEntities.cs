using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<ExchangeRate> ExchangeRates => Set<ExchangeRate>();
}

/// <summary>
/// One rate from FromCurrency to ToCurrency over [StartDate, EndDate]; no end date means open-ended.
/// </summary>
public class ExchangeRate : AuditEntity
{
    public string FromCurrency { get; set; } = string.Empty;
    public string ToCurrency { get; set; } = string.Empty;
    public decimal Rate { get; set; }
    public DateOnly StartDate { get; set; }
    public DateOnly? EndDate { get; set; }
    public string? Remark { get; set; }
}
