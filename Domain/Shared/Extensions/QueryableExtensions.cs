using System.Linq.Expressions;

namespace Shared.Extensions;

public static class QueryableExtensions
{
    /// <summary>
    /// Keeps the rows where any of the named string columns contains SearchValue, ignoring case and
    /// outer spaces. No SearchValue keeps every row.
    /// </summary>
    public static IQueryable<T> Search<T>(this IQueryable<T> query, PageSettingModel pageSetting, List<string> columns)
    {
        var value = pageSetting.SearchValue?.Trim().ToLower();
        if (string.IsNullOrEmpty(value))
            return query;

        var row = Expression.Parameter(typeof(T), "x");
        var contains = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) })!;
        var toLower = typeof(string).GetMethod(nameof(string.ToLower), Type.EmptyTypes)!;
        Expression? match = null;
        foreach (var column in columns)
        {
            var property = typeof(T).GetProperty(column);
            if (property?.PropertyType != typeof(string))
                continue;
            var member = Expression.Property(row, property);
            var test = Expression.AndAlso(
                Expression.NotEqual(member, Expression.Constant(null, typeof(string))),
                Expression.Call(Expression.Call(member, toLower), contains, Expression.Constant(value)));
            match = match == null ? test : Expression.OrElse(match, test);
        }

        return match == null ? query : query.Where(Expression.Lambda<Func<T, bool>>(match, row));
    }

    /// <summary>
    /// Orders by the SortField property, descending when SortDirection is "desc"; no or an unknown
    /// SortField leaves the order as it is.
    /// </summary>
    public static IQueryable<T> Sort<T>(this IQueryable<T> query, PageSettingModel pageSetting)
    {
        var property = string.IsNullOrWhiteSpace(pageSetting.SortField) ? null : typeof(T).GetProperty(pageSetting.SortField);
        if (property == null)
            return query;

        var row = Expression.Parameter(typeof(T), "x");
        var key = Expression.Lambda(Expression.Property(row, property), row);
        var method = string.Equals(pageSetting.SortDirection, "desc", StringComparison.OrdinalIgnoreCase)
            ? nameof(Queryable.OrderByDescending)
            : nameof(Queryable.OrderBy);
        var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), property.PropertyType }, query.Expression, Expression.Quote(key));
        return query.Provider.CreateQuery<T>(call);
    }

    /// <summary>
    /// Runs the query for page PageNo (from 1) of PageSize rows, with the count of all rows.
    /// </summary>
    public static Result<PagingResponse<T>> ToPageResponse<T>(this IQueryable<T> query, PageSettingModel pageSetting)
    {
        var pageNo = pageSetting.PageNo <= 0 ? 1 : pageSetting.PageNo;
        var pageSize = pageSetting.PageSize <= 0 ? 10 : pageSetting.PageSize;
        var response = new PagingResponse<T>
        {
            TotalCount = query.Count(),
            DataList = query.Skip((pageNo - 1) * pageSize).Take(pageSize).ToList()
        };
        return Result<PagingResponse<T>>.Success(response, "Success");
    }
}
