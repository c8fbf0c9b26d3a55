// Stand-in for the Syncfusion.Blazor pager's click arguments (the package is not served here).
namespace Syncfusion.Blazor.Navigations;

public class PagerItemClickEventArgs
{
    public int CurrentPage { get; set; }
}
