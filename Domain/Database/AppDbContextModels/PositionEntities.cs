/*
 * Adds the position table to AppDbContext and defines a position row holding a name and an
 * optional remark.
 */
using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<Position> Positions => Set<Position>();
}

public class Position : AuditEntity
{
    public string PositionName { get; set; } = string.Empty;
    public string? Remark { get; set; }
}
