/*
 * One page of results with the counts a pager needs; both properties default to empty objects
 * rather than null.
 */
namespace Framework.Pagination;

public class MetaData
{
    public int CurrentPage { get; set; }
    public int TotalPages { get; set; }
    public int PageSize { get; set; }
    public int TotalCount { get; set; }
}

public class PagingResponse<T>
{
    public List<T> Items { get; set; } = new();
    public MetaData MetaData { get; set; } = new();
}
