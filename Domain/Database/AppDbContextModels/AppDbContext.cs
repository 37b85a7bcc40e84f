using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

/// <summary>
/// The web service's database. Each feature adds its tables in a partial file of its own beside
/// this one.
/// </summary>
public partial class AppDbContext : DbContext
{
    public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
    {
    }

    public DbSet<SerialTracker> SerialTrackers => Set<SerialTracker>();
    public DbSet<PurifiedWaterProduct> PurifiedWaterProducts => Set<PurifiedWaterProduct>();
    public DbSet<RawMaterial> RawMaterials => Set<RawMaterial>();
    public DbSet<ProductUnit> ProductUnits => Set<ProductUnit>();

    /// <summary>
    /// SQLite has no decimal type: amounts are stored as REAL so that sums and comparisons run in
    /// the database.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        configurationBuilder.Properties<decimal>().HaveConversion<double>();
    }
}

/// <summary>
/// Audit fields shared by every table; DelFg marks a soft-deleted row.
/// </summary>
public abstract class AuditEntity
{
    public int Id { get; set; }
    public DateTime CreatedDate { get; set; }
    public int? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public int? ModifiedBy { get; set; }
    public bool DelFg { get; set; }
}

/// <summary>
/// The last number taken for one code prefix.
/// </summary>
public class SerialTracker
{
    public int Id { get; set; }
    public string Prefix { get; set; } = string.Empty;
    public int LastNumber { get; set; }
}

public class PurifiedWaterProduct : AuditEntity
{
    public string ProductCode { get; set; } = string.Empty;
    public string ProductNameEng { get; set; } = string.Empty;
    public string ProductName { get; set; } = string.Empty;
    public string ProductType { get; set; } = string.Empty;
    public string Unit { get; set; } = string.Empty;
    public string? Remark { get; set; }
}

public class RawMaterial : AuditEntity
{
    public string RmCode { get; set; } = string.Empty;
    public string NameEn { get; set; } = string.Empty;
    public string NameMm { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public int? UnitId { get; set; }
    public string? Remark { get; set; }
}

public class ProductUnit : AuditEntity
{
    public string UnitCode { get; set; } = string.Empty;
    public string UnitNameEng { get; set; } = string.Empty;
    public string UnitName { get; set; } = string.Empty;
    public string Symbol { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? Remark { get; set; }
}
