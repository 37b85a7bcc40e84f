using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<TownshipList> TownshipLists => Set<TownshipList>();
}

/// <summary>
/// A village of the delivery list, with its township and delivery fee.
/// </summary>
public class TownshipList : AuditEntity
{
    public string VillageCode { get; set; } = string.Empty;
    public string TownshipListNameEng { get; set; } = string.Empty;
    public string TownshipListName { get; set; } = string.Empty;
    public string TownshipName { get; set; } = string.Empty;
    public decimal DeliveryFee { get; set; }
    public string? Remark { get; set; }
}
