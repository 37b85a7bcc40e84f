using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<PricingTerm> PricingTerms => Set<PricingTerm>();
}

/// <summary>
/// The prices of one product (PurifiedWaterProduct) in one unit (ProductUnit) from EffectiveDate on.
/// </summary>
public class PricingTerm : AuditEntity
{
    public int ProductId { get; set; }
    public int UnitId { get; set; }
    public decimal BasePrice { get; set; }
    public decimal RetailPrice { get; set; }
    public decimal WholesalePrice { get; set; }
    public decimal DistributorPrice { get; set; }
    public DateOnly EffectiveDate { get; set; }
    public string? Remark { get; set; }
}
