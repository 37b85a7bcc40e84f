namespace SmartLedgerAPP.Features.Reusable.DataList;

/// <summary>
/// One page of a list as DataListViewModel shows it: the page's rows and the count of all rows.
/// </summary>
public class PagedResult<T>
{
    public List<T> Items { get; set; } = new();
    public int TotalCount { get; set; }
}
