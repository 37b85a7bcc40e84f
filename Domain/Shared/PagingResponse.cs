/*
 * A page of rows in DataList plus a TotalCount.
 */
namespace Shared;

public class PagingResponse<T>
{
    public List<T> DataList { get; set; } = new();
    public int TotalCount { get; set; }
}
