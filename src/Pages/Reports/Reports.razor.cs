/*
 * Renders a trip report page with filters, a paged card list and a virtualized list. The filter
 * fields, which appear both in a collapsible panel and in a modal dialog, write into
 * tripQueryParameters and then call GetDataFromServer. GetDataFromServer fetches one page of trips
 * from the trips facade and sets loadingStatus, which picks the reload, loading or result view.
 * OnInitializedAsync loads the trips first and then the offices that fill the office dropdown. The
 * dialog's apply button copies the current filters into a second query, which Provider reads when
 * the Virtualize list asks for items. All markup is built by hand in BuildRenderTree and its
 * helper render fragments.
 */
using Blazored.Typeahead;
using Framework.Pagination;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using RideSharing.ApplicationService.Contracts.Queries.Offices;
using RideSharing.ApplicationService.Contracts.Queries.Trips;
using RideSharing.ApplicationService.Contracts.Queries.Users;
using RideSharing.Contracts.Enums;
using RideSharing_Management.Components;
using RideSharing_Management.Shared.Classes;
using RideSharing.Facade.Contracts.Offices;
using RideSharing.Facade.Contracts.Trips;
using RideSharing.Facade.Contracts.Users;
using RideSharing.Models.Offices;
using RideSharing.Models.Trips;
using RideSharing.Models.Users;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Blazor.PersianDatePicker;
using Framework.Core.Utilities;
using System.Linq.Expressions;

namespace RideSharing_Management.Pages.Reports;

[Authorize]
[Route("/reports")]
[Route("/")]
public class Reports : ComponentBase
{
    /// <summary>
    /// Captured from the SfPager when the result view renders, and null before that; Click reads
    /// its PageSize to work out the skip count.
    /// </summary>
    public SfPager Page { get; set; }
    [Inject]
    private SyncfusionBlazorService syncfusionBlazorService { get; set; }
    [Inject]
    IUsersFacade usersFacade { get; set; }
    [Inject]
    private IOfficesFacade officesFacade { get; set; }
    [Inject]
    ITripsFacade tripsFacade { get; set; }
    /// <summary>
    /// CSS display value for the difference filter field and for each report item. "none" hides
    /// them, and an empty string shows them. Only OnTripStatusChanged changes it.
    /// </summary>
    public string DifferenceDisplay { get; set; } = "none";


    /// <summary>
    /// Filters and paging for the paged report, changed in place by every filter setter and handler
    /// and sent as-is by GetDataFromServer.
    /// </summary>
    public TripsReportQuery tripQueryParameters { get; set; } = new();
    public AllOfficesQuery officeQueryParameters { get; set; } = new();


    /// <summary>
    /// Paging data from the last successful trips response; the pager reads PageSize and
    /// TotalCount, and the summary reads TotalCount and TotalPages.
    /// </summary>
    public MetaData metaData { get; set; } = new();
    private List<TripReportDto> trips { get; set; } = new();
    private List<OfficeDto> offices { get; set; } = new();
    List<UserDto> drivers = new();
    List<UserDto> passengers = new();
    bool collapseFilter = true;
    /// <summary>
    /// Gives "collapse" while the panel is collapsed and null once it is expanded.
    /// </summary>
    private string FilterCssClass => collapseFilter ? "collapse" : null;
    private ItemsProviderDelegate<TripReportDto> tripsProvider { get; set; }
    /// <summary>
    /// Set by the component reference capture when the Virtualize list renders. It stays null until
    /// a load succeeds with at least one trip, so every refresh checks it first.
    /// </summary>
    Virtualize<TripReportDto> _virtualizeRef;

    /// <summary>
    /// Query used only by Provider. DlgButtonClick fills its filters and Provider sets its start
    /// index and count, so until the dialog's apply button runs it carries its default filters.
    /// </summary>
    TripsSmallReportQuery tripsSmallReportQuery = new();
    /// <summary>
    /// Serves the Virtualize list a window of items. It writes the requested range into the shared
    /// tripsSmallReportQuery and returns the matching slice. For example, StartIndex 20 with Count
    /// 12 asks the facade for items 20 through 31.
    /// </summary>
    async ValueTask<ItemsProviderResult<TripReportDto>> Provider(ItemsProviderRequest request)
    {
        tripsSmallReportQuery.startIndex = request.StartIndex;
        tripsSmallReportQuery.count = request.Count;
        var response = await tripsFacade.GetAllTripsForSmallReport(tripsSmallReportQuery);

        // The second argument is the total item count the Virtualize component uses to size its
        // scroll area: the number of matching trips.
        return new ItemsProviderResult<TripReportDto>(response.Items, response.MetaData.TotalCount);
    }

    private void ToggleFilter()
    {
        collapseFilter = !collapseFilter;
    }
    LoadingStatus loadingStatus;
    /// <summary>
    /// Raised by one on every GetDataFromServer call so that each load can tell whether it is still
    /// the newest.
    /// </summary>
    int latestLoad;

    /// <summary>
    /// Right-to-left mode is switched off before anything loads. Trips are awaited before offices,
    /// so GetOffices finds the trips' final status to restore.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        syncfusionBlazorService.EnableRtl(false);
        await GetDataFromServer();
        await GetOffices();

    }
    /// <summary>
    /// Takes a number for this load and shows the loading view. It fetches the page, and only if no
    /// newer load has started does it store the items, the metadata and the status. It then
    /// re-renders and asks the Virtualize list, if present, to fetch again.
    /// </summary>
    private async Task GetDataFromServer()
    {
        // Reloads can overlap (the filter setters do not await them): only the latest one's result shows.
        var load = ++latestLoad;
        loadingStatus = LoadingStatus.Loading;
        // Re-renders before the await so the loading component appears while the request runs.
        StateHasChanged();
        try
        {

            var response = await tripsFacade.GetAllTripsForReport(tripQueryParameters);
            // For example, two quick filter changes start loads 3 and 4. If load 3 returns
            // afterwards, load is 3 but latestLoad is 4, so its result is dropped.
            if (load != latestLoad)
                return;
            trips = response.Items;
            metaData = response.MetaData;
            loadingStatus = LoadingStatus.Successful;
        }
        catch (Exception)
        {
            // A failure from an outdated load is ignored as well, so it cannot hide a newer load's
            // success with the error view.
            if (load != latestLoad)
                return;
            loadingStatus = LoadingStatus.Error;
        }
        StateHasChanged();
        // The Virtualize list fetches on its own through Provider, so it must be told to refresh,
        // or it would keep showing its old items.
        if (_virtualizeRef != null)
        {
            await _virtualizeRef.RefreshDataAsync();
        }
    }
    /// <summary>
    /// Shows the loading view while the office list loads, then restores the trips status it saw
    /// before starting.
    /// </summary>
    private async Task GetOffices()
    {
        var tripsStatus = loadingStatus;
        var tripsLoad = latestLoad;
        loadingStatus = LoadingStatus.Loading;
        StateHasChanged();
        try
        {
            offices = await officesFacade.GetAllOffices(officeQueryParameters);
            // The trips load first: keep their status, so a failed trip load keeps its reload button,
            // unless a newer reload has set its own meanwhile.
            if (tripsLoad == latestLoad)
                loadingStatus = tripsStatus;
        }
        catch (Exception)
        {
            // An office failure shows the error view. Its reload button is wired to
            // GetDataFromServer, so pressing it reloads the trips and not the offices.
            loadingStatus = LoadingStatus.Error;
        }
        StateHasChanged();
    }

    public int SkipValue;
    async Task Click(PagerItemClickEventArgs args)
    {
        // Items before the chosen page: with CurrentPage 3 and PageSize 10 this gives 30 - 10 =
        // 20.
        SkipValue = (args.CurrentPage * Page.PageSize) - Page.PageSize;
        // The page number goes into the query so the next load fetches that page and the pager
        // highlights it on the next render.
        tripQueryParameters.PageNumber = args.CurrentPage;
        await GetDataFromServer();
    }

    /// <summary>
    /// Bound two-way to the page-size dropdown in the pager summary; any change starts a reload.
    /// </summary>
    private int SelectedPageSize
    {
        get
        {
            return tripQueryParameters.PageSize;
        }
        set
        {
            tripQueryParameters.PageSize = value;
            // Returns to page 1 so the old page number cannot point past the new end. For example,
            // page 5 at 10 per page covers items 41–50, but page 5 at 100 per page would start at
            // item 401.
            tripQueryParameters.PageNumber = 1;
            // A property setter cannot await, so the load is only started here and the setter
            // returns before it finishes.
            GetDataFromServer();
        }
    }
    /// <summary>
    /// The value "null", in any letter case, becomes Guid.Empty. Any other value is parsed as a
    /// Guid, so the "all" option, whose value is Guid.Empty, also gives Guid.Empty.
    /// </summary>
    private async Task OnOfficeChanged(ChangeEventArgs e)
    {
        if (e.Value.ToString().ToLower() == "null")
        {
            tripQueryParameters.OfficeId = Guid.Empty;
        }
        else
        {
            tripQueryParameters.OfficeId = Guid.Parse(e.Value.ToString());
        }
        await GetDataFromServer();

    }
    private async Task OnTripTypeChanged(ChangeEventArgs e)
    {
        // The "all" option has an empty value, which maps to 0 in the query.
        if (e.Value.ToString().ToLower() == "")
        {
            tripQueryParameters.TripType = 0;
        }
        else
        {
            // TripTypeSelect uses the enum member names as option values, so Enum.Parse turns the
            // name back into the member, and the cast stores its number.
            tripQueryParameters.TripType = (int)Enum.Parse(typeof(TripTypes), e.Value.ToString());
        }
        await GetDataFromServer();

    }
    /// <summary>
    /// Sets the status filter the same way as the trip type. It also shows the difference field and
    /// the per-item difference flags only when the finished-trip status is chosen, and hides them
    /// otherwise, including for "all".
    /// </summary>
    private async Task OnTripStatusChanged(ChangeEventArgs e)
    {
        if (e.Value.ToString().ToLower() == "")
        {
            tripQueryParameters.TripStatus = 0;
            DifferenceDisplay = "none";
        }
        else
        {
            // The comparison uses the member name, which is the same text that TripStatusSelect
            // renders as the option value.
            if (e.Value.ToString() == TripStatuses.FinishTrip.ToString())
            {
                DifferenceDisplay = "";
            }
            else
            {
                DifferenceDisplay = "none";
            }
            tripQueryParameters.TripStatus = (int)Enum.Parse(typeof(TripStatuses), e.Value.ToString());
        }
        await GetDataFromServer();

    }
    UserDto _SelectedDriver { get; set; }



    double _difference;
    /// <summary>
    /// Bound to the number input. Each change stores the value, copies it into the query and starts
    /// a reload. ReportItem also compares every trip's distances against it.
    /// </summary>
    private double difference
    {
        get
        { return _difference; }
        set
        {
            _difference = value;
            tripQueryParameters.Difference = value;
            GetDataFromServer();
        }
    }
    /// <summary>
    /// Bound to the driver typeahead. Choosing a driver filters by that UserId, and clearing the
    /// box sets Guid.Empty. Either way a reload starts.
    /// </summary>
    UserDto SelectedDriver
    {
        get
        {
            return _SelectedDriver;
        }
        set
        {
            _SelectedDriver = value;
            // Re-renders first so the typeahead shows the new choice at once, without waiting for
            // the trips.
            StateHasChanged();
            if (_SelectedDriver != null)
            {
                tripQueryParameters.DriverId = _SelectedDriver.UserId;
            }
            else
            {
                tripQueryParameters.DriverId = Guid.Empty;
            }
            GetDataFromServer();

        }
    }
    BlazoredTypeahead<UserDto, UserDto> DriverSearchBoxRef;
    /// <summary>
    /// Search method for the driver typeahead. It queries users by the typed text and keeps only
    /// FullName and UserId. A null response becomes an empty list, which shows the not-found
    /// template.
    /// </summary>
    private async Task<IEnumerable<UserDto>> SearchDriver(string searchText)
    {


        var data = await usersFacade.GetAllUsers(new UserQuery { SearchWord = searchText });
        return data?.Select(c => new UserDto
        {
            FullName = c.FullName,
            UserId = c.UserId

        }).ToList() ?? new List<UserDto>();

    }

    UserDto _SelectedPassenger { get; set; }


    /// <summary>
    /// Works like SelectedDriver but sets PassengerId from the passenger typeahead.
    /// </summary>
    UserDto SelectedPassenger
    {
        get
        {
            return _SelectedPassenger;
        }
        set
        {
            _SelectedPassenger = value;
            StateHasChanged();
            if (_SelectedPassenger != null)
            {
                tripQueryParameters.PassengerId = _SelectedPassenger.UserId;
            }
            else
            {
                tripQueryParameters.PassengerId = Guid.Empty;
            }
            GetDataFromServer();
        }
    }
    BlazoredTypeahead<UserDto, UserDto> PassengerSearchBoxRef;
    /// <summary>
    /// Works like SearchDriver but feeds the passenger typeahead.
    /// </summary>
    private async Task<IEnumerable<UserDto>> SearchPassenger(string searchText)
    {

        var data = await usersFacade.GetAllUsers(new UserQuery { SearchWord = searchText });
        return data?.Select(c => new UserDto
        {
            FullName = c.FullName,
            UserId = c.UserId,

        }).ToList() ?? new List<UserDto>();

    }

    string _TripTimeStampFrom;
    /// <summary>
    /// Bound to the first Persian date picker. The picked yyyy/MM/dd text is converted to a
    /// Gregorian DateTime for the query. Null, and through ConvertDate also blank text, becomes
    /// DateTime.MinValue.
    /// </summary>
    string TripTimeStampFrom
    {
        get
        {
            return _TripTimeStampFrom;
        }
        set
        {
            _TripTimeStampFrom = value;
            StateHasChanged();
            if (_TripTimeStampFrom != null)
            {
                tripQueryParameters.TripTimeStampFrom = ConvertDate(_TripTimeStampFrom);
            }
            else
            {
                tripQueryParameters.TripTimeStampFrom = DateTime.MinValue;
            }
            GetDataFromServer();
        }
    }
    string _TripTimeStampTo;
    /// <summary>
    /// Works like TripTimeStampFrom but sets the upper bound from the second date picker.
    /// </summary>
    string TripTimeStampTo
    {
        get
        {
            return _TripTimeStampTo;
        }
        set
        {
            _TripTimeStampTo = value;
            StateHasChanged();
            if (_TripTimeStampTo != null)
            {
                tripQueryParameters.TripTimeStampTo = ConvertDate(_TripTimeStampTo);
            }
            else
            {
                tripQueryParameters.TripTimeStampTo = DateTime.MinValue;
            }
            GetDataFromServer();
        }
    }
    /// <summary>
    /// Reads fixed positions in text of the form yyyy/MM/dd: characters 0–3 give the year, 5–6 the
    /// month and 8–9 the day. These three numbers are passed as a Persian date to the converter,
    /// and blank text gives DateTime.MinValue.
    /// </summary>
    private DateTime ConvertDate(string persianDate)
    {
        if (!string.IsNullOrWhiteSpace(persianDate))
        {
            return DateConverter.PersianDateToGregorian(Int32.Parse(persianDate.Substring(0, 4)),
            Int32.Parse(persianDate.Substring(5, 2)), Int32.Parse(persianDate.Substring(8, 2)));
        }
        else
            return DateTime.MinValue;
    }
    /// <summary>
    /// Bound to the dialog's Visible parameter. OnBtnClick sets it true, and the apply button and
    /// overlay clicks set it false. VisibleChanged copies the dialog's own closes back into it.
    /// </summary>
    private bool Visibility { get; set; }
    private bool ShowButton { get; set; }
    private void OnBtnClick()
    {
        Visibility = true;

    }
    /// <summary>
    /// Runs on the dialog's OnOpen event and clears ShowButton.
    /// </summary>
    private void DialogOpen(object args)
    {
        ShowButton = false;
    }
    /// <summary>
    /// Hides the dialog and copies every filter in tripQueryParameters into the query that Provider
    /// reads, so the virtualized list matches the paged list. It does not reload anything itself;
    /// DialogClose, bound to the dialog's Closed event, does that.
    /// </summary>
    private void DlgButtonClick()
    {
        Visibility = false;
        tripsSmallReportQuery.driverId = tripQueryParameters.DriverId;
        tripsSmallReportQuery.passengerId = tripQueryParameters.PassengerId;
        tripsSmallReportQuery.tripTimeStampFrom = tripQueryParameters.TripTimeStampFrom;
        tripsSmallReportQuery.tripTimeStampTo = tripQueryParameters.TripTimeStampTo;
        tripsSmallReportQuery.TripStatus = tripQueryParameters.TripStatus;
        tripsSmallReportQuery.TripType = tripQueryParameters.TripType;
        tripsSmallReportQuery.OfficeId = tripQueryParameters.OfficeId;
        tripsSmallReportQuery.Difference = tripQueryParameters.Difference;

    }
    /// <summary>
    /// Reloads the paged trips from page 1 and then refreshes the Virtualize list so Provider runs
    /// again with the filters the apply button copied.
    /// </summary>
    private async Task DialogClose(object args)
    {
        // Closing the dialog goes back to the first page and keeps the filters its fields show.
        tripQueryParameters.PageNumber = 1;
        await GetDataFromServer();

        if (_virtualizeRef != null)
        {
            await _virtualizeRef.RefreshDataAsync();
        }
        StateHasChanged();
    }
    private void OverlayClick(OverlayModalClickEventArgs args)
    {
        Visibility = false;
    }

    /// <summary>
    /// CSS written into a style element at the top of every render; it sets the page font and
    /// restyles the card, the dialog header, the dialog's filter icon and the centered dialog
    /// position.
    /// </summary>
    private const string PageStyle = @"
    body {
        margin: 0;
        font-family: 'vazir-medium-fd', Arial, sans-serif;
        font-weight: var(--bs-body-font-weight);
        line-height: var(--bs-body-line-height);
        color: var(--bs-body-color);
        text-align: var(--bs-body-text-align);
        background-color: var(--bs-body-bg);
        -webkit-text-size-adjust: 100%;
        -webkit-tap-highlight-color: transparent;
        height: inherit;
    }

    .card {
        position: relative;
        display: inline-block;
        flex-direction: column;
        min-width: 0;
        word-wrap: break-word;
        background-color: #fff;
        background-clip: border-box;
        border: 1px solid rgba(0,0,0,.125);
        border-radius: 0.25rem;
        text-align: left;
        box-shadow: 0px 0px 0px 0px rgba(0, 0, 0, 0);
    }

    .e-dialog .e-dlg-header-content {
        border-bottom: 0px solid #dee2e6;
        padding: 12px 14px 12px 12px;
        align-self: flex-end;
        padding-left: 24px;
    }

    #dialogId .filter {
        background-image: url(images/filter5.svg);
        height: 24px;
        width: 24px;
        margin-left: 5px;
        background-repeat: no-repeat;
        color: black;
    }

    .e-dlg-center-center {
        -webkit-align-items: center;
        -webkit-justify-content: center;
        -ms-flex-align: center;
        align-items: center;
        -ms-flex-pack: center;
        position: fixed !important;
        justify-content: flex-start;
        z-index: 1 !important;
    }
";

    /// <summary>
    /// Markup for the label inside the filter button.
    /// </summary>
    private const string FilterButtonContent = "<div class=\"col-12 col-lg-12 \"><div class=\"col-5\" style=\"display:inline-block;"
        + " text-align: start;border-width: 1px; border-color: #d9d9d9; font-family:vazir-medium-fd; font-size:14px;"
        + " font-weight:500; line-height:24px; padding-right: 10px;\">فیلتر</div></div>";

    private const string NotFoundText = "نتیجه ای یافت نشد";

    /// <summary>
    /// Builds the page in order: the style block, the dialog-opening button, the two-row filter
    /// panel, a rule, the view chosen by loadingStatus, and the filter dialog. The sequence numbers
    /// are fixed constants, which Blazor uses to match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "style");
        builder.AddMarkupContent(1, PageStyle);
        builder.CloseElement();

        // Opens the filter dialog through OnBtnClick.
        builder.OpenElement(2, "Button");
        builder.AddAttribute(3, "title", "Navigation menu");
        builder.AddAttribute(4, "class", "navbar-toggler ");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnBtnClick));
        builder.AddAttribute(6, "style", "box-shadow: 0px 2px 4px 0px rgba(0, 0, 0, 0.12) !important;border-width:2px;border-color: #d9d9d9; width: 100%;height: 40px; padding: 0px;  text-align: right;");
        builder.AddMarkupContent(7, FilterButtonContent);
        builder.CloseElement();

        // Builds the eight filter fields once per render. The first four go in the first row and
        // the other four in the second.
        var fields = FilterFields("col-md-3", null);
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", FilterCssClass);
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row pt-3");
        for (var i = 0; i < 4; i++)
        {
            builder.AddContent(12, fields[i]);
        }
        builder.CloseElement();
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "row pt-3");
        for (var i = 4; i < fields.Length; i++)
        {
            builder.AddContent(15, fields[i]);
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(16, "<hr>");

        // Error shows a reload button, Loading shows a message, and Successful shows the results.
        // Any other status adds nothing here.
        switch (loadingStatus)
        {
            case LoadingStatus.Error:
                builder.OpenComponent<ReloadComponent>(17);
                builder.AddAttribute(18, "OnReloadClickFunction", EventCallback.Factory.Create(this, GetDataFromServer));
                builder.CloseComponent();
                break;
            case LoadingStatus.Loading:
                builder.OpenComponent<LoadingComponent>(19);
                builder.AddAttribute(20, "Message", "درحال دریافت پرونده ها");
                builder.CloseComponent();
                break;
            case LoadingStatus.Successful:
                // When a successful load returns no trips, nothing is rendered below the rule.
                if (trips.Count > 0)
                {
                    builder.OpenElement(21, "div");
                    builder.AddAttribute(22, "class", "mt-2 pt-2 px-1 SmallCardPage");
                    // Virtualized list fed by Provider through the small-report query. It fetches
                    // its own items instead of using the trips field.
                    builder.OpenComponent<Virtualize<TripReportDto>>(23);
                    // Renders two items beyond each edge of the visible area.
                    builder.AddAttribute(24, "OverscanCount", 2);
                    builder.AddAttribute(25, "ItemsProvider", new ItemsProviderDelegate<TripReportDto>(Provider));
                    // Estimated height of one item in pixels, which the list uses to size its
                    // scroll area and pick which items to request.
                    builder.AddAttribute(26, "ItemSize", 270f);
                    builder.AddAttribute(27, "ChildContent", new RenderFragment<TripReportDto>(ReportItem));
                    builder.AddComponentReferenceCapture(28, reference => _virtualizeRef = (Virtualize<TripReportDto>)reference);
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(29, "div");
                    builder.AddAttribute(30, "class", "fullScreenCardPage");
                    builder.OpenElement(31, "div");
                    builder.AddAttribute(32, "class", "mt-2 pt-2 px-1 cardPage");
                    // Card list of the current page, drawn from the trips field loaded by
                    // GetDataFromServer.
                    foreach (var trip in trips)
                    {
                        builder.AddContent(33, ReportItem(trip));
                    }
                    builder.CloseElement();
                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "sf-pager e-rtl e-control e-pager e-lib mt-2 mb-2 card footer");
                    builder.AddAttribute(36, "style", "box-shadow:0px 1px 8px 0px rgba(0, 0, 0, 0.12)");
                    // Pager built from the last metadata and the query's page number, showing four
                    // numbered links. Clicks go to Click.
                    builder.OpenComponent<SfPager>(37);
                    builder.AddAttribute(38, "CssClass", "mt-2 mb-2 card footer");
                    builder.AddAttribute(39, "PageSize", metaData.PageSize);
                    builder.AddAttribute(40, "CurrentPage", tripQueryParameters.PageNumber);
                    builder.AddAttribute(41, "NumericItemsCount", 4);
                    builder.AddAttribute(42, "TotalItemsCount", metaData.TotalCount);
                    builder.AddAttribute(43, "ItemClick", EventCallback.Factory.Create<PagerItemClickEventArgs>(this, Click));
                    builder.AddAttribute(44, "ChildContent", (RenderFragment)RenderPagerSummary);
                    builder.AddComponentReferenceCapture(45, reference => Page = (SfPager)reference);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                break;
        }

        builder.OpenComponent<SfDialog>(46);
        builder.AddAttribute(47, "ShowCloseIcon", true);
        builder.AddAttribute(48, "style", "height:100%; z-index: 1!important;");
        builder.AddAttribute(49, "Width", "100%");
        builder.AddAttribute(50, "IsModal", true);
        builder.AddAttribute(51, "Visible", Visibility);
        // Copies the dialog's own visibility changes, such as the close icon, back into
        // Visibility.
        builder.AddAttribute(52, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => Visibility = value));
        builder.AddAttribute(53, "ChildContent", (RenderFragment)RenderDialog);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders one trip card. The two flags compare the trip's pickup distance and finish
    /// difference with the difference filter. With the default of 0, any distance of 0 or more sets
    /// the flag.
    /// </summary>
    private RenderFragment ReportItem(TripReportDto trip) => builder =>
    {
        builder.OpenComponent<ReportItemComponent>(0);
        builder.AddAttribute(1, "Trip", trip);
        builder.AddAttribute(2, "DifferenceDisplay", DifferenceDisplay);
        builder.AddAttribute(3, "BiggerThanDifference", trip.PickupDistance >= difference);
        builder.AddAttribute(4, "FinishIsBiggerThanDifference", trip.FinishDifference >= difference);
        builder.CloseComponent();
    };

    /// <summary>
    /// Pager content: the total result count, the page-size dropdown, and a "page N of M" line read
    /// from the query and metadata.
    /// </summary>
    private void RenderPagerSummary(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-lg-12 col-sm-12 pagebox");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-lg-2 col-12");
        builder.AddAttribute(4, "style", "font-family:'vazir-medium-fd'; font-weight:500; font-size:16px;text-align:right!important;  padding-left:20px;line-height: 35px; float:right; color:#0067FF");
        builder.AddContent(5, "تعداد نتایج یافت شده : ");
        builder.AddContent(6, metaData.TotalCount);
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-lg-2 col-12 ms-5 input-icons border-2 ");
        builder.AddMarkupContent(9, "<span style=\"font-family:'vazir-medium-fd'; font-weight:500; font-size:14px;text-align:center!important;  padding-left:20px;line-height: 35px; color:#ccc;margin-top: 1px;\">تعداد در صفحه :</span>");
        builder.OpenElement(10, "select");
        builder.AddAttribute(11, "id", "PageSizeSelect");
        builder.AddAttribute(12, "style", "border:solid 1px #ccc!important; border-radius:5px; height:30px;text-align:center!important; font-family:'vazir-medium-fd'; width:100px");
        // Manual two-way binding: the value is formatted from SelectedPageSize, and onchange
        // parses the chosen option as an int and assigns it, which runs the setter's reload.
        builder.AddAttribute(13, "value", BindConverter.FormatValue(SelectedPageSize));
        builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => SelectedPageSize = value, SelectedPageSize));
        builder.SetUpdatesAttributeName("value");
        // Only these four sizes are offered, so the bound value is always one of them once the
        // user changes it.
        foreach (var size in new[] { "10", "20", "50", "100" })
        {
            builder.OpenElement(15, "option");
            builder.AddAttribute(16, "value", size);
            builder.AddContent(17, size);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "col-lg-1 col-12");
        builder.AddAttribute(20, "style", "text-align-last: center;display:inline-block; font-family:'vazir-medium-fd'; font-weight:500; font-size:14px; text-align:left!important; padding-left:20px;line-height: 35px;");
        builder.AddContent(21, "(صفحه ");
        builder.AddContent(22, tripQueryParameters.PageNumber);
        builder.AddContent(23, " از ");
        builder.AddContent(24, metaData.TotalPages);
        builder.AddContent(25, ")");
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Wires the dialog's events, its content, the apply button and an animation setting with no
    /// effect.
    /// </summary>
    private void RenderDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DialogEvents>(0);
        builder.AddAttribute(1, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, DialogClose));
        builder.CloseComponent();

        builder.OpenComponent<DialogTemplates>(2);
        builder.AddAttribute(3, "Content", (RenderFragment)RenderDialogContent);
        builder.CloseComponent();

        builder.OpenComponent<DialogButtons>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderDialogButton);
        builder.CloseComponent();

        builder.OpenComponent<DialogEvents>(6);
        builder.AddAttribute(7, "OnOpen", EventCallback.Factory.Create<BeforeOpenEventArgs>(this, DialogOpen));
        builder.AddAttribute(8, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, DialogClose));
        builder.AddAttribute(9, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, OverlayClick));
        builder.CloseComponent();

        builder.OpenComponent<DialogAnimationSettings>(10);
        builder.AddAttribute(11, "Effect", DialogEffect.None);
        builder.CloseComponent();
    }

    /// <summary>
    /// Fills the dialog with a fresh set of the same filter fields, using extra padding and a label
    /// style. They bind to the same properties as the panel, so both show one shared filter state.
    /// </summary>
    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class");
        foreach (var field in FilterFields("col-md-3 py-2", "padding-bottom:4px"))
        {
            builder.AddContent(2, field);
        }
        builder.CloseElement();
    }

    private void RenderDialogButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DialogButton>(0);
        builder.AddAttribute(1, "id", "dialogId");
        builder.AddAttribute(2, "style", "width: 100%; background-color:#FFC727;border-width: 0px; color: black;font-size: 14px; font-weight: 500; line-height: 35px;");
        builder.AddAttribute(3, "Content", "اعمال فیلتر");
        builder.AddAttribute(4, "IsPrimary", true);
        builder.AddAttribute(5, "IconCss", "filter");
        builder.AddAttribute(6, "IconPosition", Syncfusion.Blazor.Buttons.IconPosition.Left);
        builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DlgButtonClick));
        builder.CloseComponent();
    }

    /// <summary>
    /// The eight filter fields in display order, each wrapped by FilterField with a label and an
    /// icon. The difference field carries "display:" plus DifferenceDisplay, so it is hidden unless
    /// the finished status is selected.
    /// </summary>
    private RenderFragment[] FilterFields(string columnCss, string labelStyle) => new[]
    {
        FilterField(columnCss, labelStyle, "مرکز", "images\\svg\\home.svg", OfficeSelect),
        FilterField(columnCss, labelStyle, "از تاریخ ", "images\\svg\\calendar.svg",
            DatePickerInput("myInputDatePicker1", TripTimeStampFrom, value => TripTimeStampFrom = value, () => TripTimeStampFrom)),
        FilterField(columnCss, labelStyle, "تا تاریخ ", "images\\svg\\calendar.svg",
            DatePickerInput("myInputDatePicker2", TripTimeStampTo, value => TripTimeStampTo = value, () => TripTimeStampTo)),
        FilterField(columnCss, labelStyle, "نام راننده ", "images/svg/user.svg",
            UserSearchBox(SearchDriver, SelectedDriver, value => SelectedDriver = value, () => SelectedDriver, box => DriverSearchBoxRef = box)),
        FilterField(columnCss, labelStyle, "نام مسافر", "images\\svg\\user.svg",
            UserSearchBox(SearchPassenger, SelectedPassenger, value => SelectedPassenger = value, () => SelectedPassenger, box => PassengerSearchBoxRef = box)),
        FilterField(columnCss, labelStyle, " نوع سفر ", "images\\svg\\arrow-swap-horizontal.svg", TripTypeSelect),
        FilterField(columnCss, labelStyle, " وضعیت ", "images\\svg\\notification-status.svg", TripStatusSelect),
        FilterField(columnCss, labelStyle, "فاصله مغایرت بیشتر از (متر)", "images\\svg\\pharagraphspacing.svg", DifferenceInput, "display:" + DifferenceDisplay)
    };

    /// <summary>
    /// Wraps an input in a column div with a label and an icon. The optional style goes on the
    /// column, and labelStyle goes on the label; each attribute is added only when its value is not
    /// null.
    /// </summary>
    private RenderFragment FilterField(string columnCss, string labelStyle, string label, string icon, RenderFragment input, string style = null) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnCss);
        if (style != null)
        {
            builder.AddAttribute(2, "style", style);
        }
        builder.OpenElement(3, "label");
        if (labelStyle != null)
        {
            builder.AddAttribute(4, "style", labelStyle);
        }
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "input-icons");
        // The icon path is placed as raw markup, so it must be a plain path without quotes.
        builder.AddMarkupContent(8, $"<i class=\" icon\"><img src=\"{icon}\"></i>");
        builder.AddContent(9, input);
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Office dropdown: an "all" option with the value Guid.Empty, then one option for each loaded
    /// office, keyed by OfficeId. Each input event calls OnOfficeChanged.
    /// </summary>
    private void OfficeSelect(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "class", "form-control pe-5");
        builder.AddAttribute(2, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnOfficeChanged));
        builder.OpenElement(3, "option");
        builder.AddAttribute(4, "value", Guid.Empty);
        builder.AddContent(5, " همه ");
        builder.CloseElement();
        foreach (var office in offices)
        {
            builder.OpenElement(6, "option");
            builder.AddAttribute(7, "value", office.OfficeId);
            builder.AddContent(8, office.OfficeName);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Persian date picker whose value comes from the given getter and goes through setValue into
    /// the matching property setter. The yyyy/MM/dd format with English digits is the shape
    /// ConvertDate reads by position.
    /// </summary>
    private RenderFragment DatePickerInput(string id, string value, Action<string> setValue, Expression<Func<string>> valueExpression) => builder =>
    {
        builder.OpenComponent<InputPersianDatePicker>(0);
        builder.AddAttribute(1, "Id", id);
        builder.AddAttribute(2, "Name", "myInputName");
        builder.AddAttribute(3, "Visible", true);
        builder.AddAttribute(4, "Disabled", false);
        builder.AddAttribute(5, "PickerAlign", Align.Right);
        builder.AddAttribute(6, "PickerOffsetTopPositionInPixels", 0d);
        builder.AddAttribute(7, "InitialValue", false);
        builder.AddAttribute(8, "CalendarType", Calendar.DualModePersian);
        builder.AddAttribute(9, "DigitType", DigitType.English);
        builder.AddAttribute(10, "DateFormat", DateFormat.yyyy_slash_MM_slash_dd);
        builder.AddAttribute(11, "MinDateSetOnToday", false);
        builder.AddAttribute(12, "CssClass", "blazored-typeahead pe-5 ps-5 ");
        builder.AddAttribute(13, "Style", "text-align: right; ");
        builder.AddAttribute(14, "Theme", PickerTheme.DarkBlue);
        builder.AddAttribute(15, "Value", value);
        builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.AddAttribute(17, "ValueExpression", valueExpression);
        builder.CloseComponent();
    };

    /// <summary>
    /// Typeahead for picking a user. It searches through searchMethod, writes the pick through
    /// setValue, and hands the component reference to captureReference. Each render passes in the
    /// current selection.
    /// </summary>
    private RenderFragment UserSearchBox(Func<string, Task<IEnumerable<UserDto>>> searchMethod, UserDto value, Action<UserDto> setValue,
        Expression<Func<UserDto>> valueExpression, Action<BlazoredTypeahead<UserDto, UserDto>> captureReference) => builder =>
    {
        builder.OpenComponent<BlazoredTypeahead<UserDto, UserDto>>(0);
        builder.AddAttribute(1, "SearchMethod", searchMethod);
        builder.AddAttribute(2, "DisableClear", false);
        // Waits 300 milliseconds after typing stops before calling the search method.
        builder.AddAttribute(3, "Debounce", 300);
        builder.AddAttribute(4, "ShowDropDownOnFocus", false);
        builder.AddAttribute(5, "EnableDropDown", true);
        builder.AddAttribute(6, "Value", value);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<UserDto>(this, setValue));
        builder.AddAttribute(8, "ValueExpression", valueExpression);
        builder.AddAttribute(9, "SelectedTemplate", (RenderFragment<UserDto>)(user => content => content.AddContent(0, user.FullName ?? "")));
        builder.AddAttribute(10, "ResultTemplate", (RenderFragment<UserDto>)(user => content => content.AddContent(0, user.FullName + " ")));
        builder.AddAttribute(11, "NotFoundTemplate", (RenderFragment<string>)(text => content => content.AddMarkupContent(0, NotFoundText)));
        builder.AddComponentReferenceCapture(12, reference => captureReference((BlazoredTypeahead<UserDto, UserDto>)reference));
        builder.CloseComponent();
    };

    /// <summary>
    /// Trip type dropdown: an "all" option with an empty value, then one option per TripTypes
    /// member, valued by its name and labelled with its display name.
    /// </summary>
    private void TripTypeSelect(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "class", "form-control pe-5");
        builder.AddAttribute(2, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnTripTypeChanged));
        builder.OpenElement(3, "option");
        builder.AddAttribute(4, "value");
        builder.AddContent(5, "همه");
        builder.CloseElement();
        foreach (var tripType in Enum.GetValues<TripTypes>())
        {
            builder.OpenElement(6, "option");
            builder.AddAttribute(7, "value", tripType);
            builder.AddContent(8, EnumExtensions.GetDisplayName(tripType));
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Trip status dropdown, built like TripTypeSelect but for TripStatuses members.
    /// </summary>
    private void TripStatusSelect(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "class", "form-control pe-5");
        builder.AddAttribute(2, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnTripStatusChanged));
        builder.OpenElement(3, "option");
        builder.AddAttribute(4, "style", "width:10px;");
        builder.AddAttribute(5, "value");
        builder.AddContent(6, "همه");
        builder.CloseElement();
        foreach (var tripStatus in Enum.GetValues<TripStatuses>())
        {
            builder.OpenElement(7, "option");
            builder.AddAttribute(8, "class", "option-style");
            builder.AddAttribute(9, "value", tripStatus);
            builder.AddContent(10, EnumExtensions.GetDisplayName(tripStatus));
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Number input bound to difference with the invariant culture, so the text is always read and
    /// written with a dot as the decimal separator, for example 12.5, whatever the user's culture.
    /// </summary>
    private void DifferenceInput(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "number");
        builder.AddAttribute(2, "class", "form-control pe-5");
        builder.AddAttribute(3, "value", BindConverter.FormatValue(difference, System.Globalization.CultureInfo.InvariantCulture));
        builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, (double value) => difference = value, difference, System.Globalization.CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
    }

}
