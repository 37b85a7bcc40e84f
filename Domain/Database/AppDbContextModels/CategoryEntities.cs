/*
 * Adds the category table to AppDbContext and defines a category row. Each row holds a code,
 * English and Myanmar names, and an optional description and remark.
 */
using Microsoft.EntityFrameworkCore;

namespace Database.AppDbContextModels;

public partial class AppDbContext
{
    public DbSet<Category> Categories => Set<Category>();
}

public class Category : AuditEntity
{
    public string CateCode { get; set; } = string.Empty;
    public string CategoryNameEn { get; set; } = string.Empty;
    public string CategoryNameMm { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? Remark { get; set; }
}
