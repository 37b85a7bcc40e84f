namespace Shared;

/// <summary>
/// Paging, search and sort of a list. SortField names a property of the listed model; SortDirection
/// is "asc" or "desc".
/// </summary>
public class PageSettingModel
{
    public int PageNo { get; set; } = 1;
    public int PageSize { get; set; } = 10;
    public string? SearchValue { get; set; }
    public string? SortField { get; set; }
    public string? SortDirection { get; set; }
}
