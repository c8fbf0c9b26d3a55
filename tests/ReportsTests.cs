/*
 * Drives the Reports page with bUnit against FakeServer, registered through the same facades and
 * HttpClient setup as Program.cs but with the fake as the message handler. Each test acts on the
 * filter bar, the pager, the reload button or the filter dialog, then reads the latest JSON body
 * sent to a path; since loads run asynchronously, most checks wait with WaitForAssertion.
 */
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using RideSharing.Facade.Contracts.Offices;
using RideSharing.Facade.Contracts.Trips;
using RideSharing.Facade.Contracts.Users;
using RideSharing_Management.Components;
using RideSharing_Management.Facades;
using RideSharing_Management.Pages.Reports;
using Syncfusion.Blazor;
using Xunit;

namespace RideSharing_Management.Tests;

public class ReportsTests : BunitContext
{
    private readonly FakeServer server = new();

    public ReportsTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // Waits may take up to ten seconds, leaving time for the chained asynchronous loads.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        Services.AddSyncfusionBlazor();
        Services.AddScoped(_ => new HttpClient(server) { BaseAddress = new Uri("http://localhost:5001/") });
        Services.AddScoped<ITripsFacade, TripsFacade>();
        Services.AddScoped<IOfficesFacade, OfficesFacade>();
        Services.AddScoped<IUsersFacade, UsersFacade>();
    }

    private JsonElement Report => server.Query("/api/trips/report");

    private IRenderedComponent<Reports> RenderReport()
    {
        var page = Render<Reports>();
        // Waiting for the card page lets the first report load before a test acts on it.
        page.WaitForElement(".fullScreenCardPage");
        return page;
    }

    [Fact]
    public void ShowsEachTripTheTotalAndThePageCount()
    {
        var page = RenderReport();

        Assert.Equal(3, page.FindAll(".cardPage .card").Count);
        // 25 results at ten a page give (25 + 9) / 10 = 3 pages.
        Assert.Contains("تعداد نتایج یافت شده : 25", page.Markup);
        Assert.Contains("(صفحه 1 از 3)", page.Markup);
    }

    [Fact]
    public void EachFilterReloadsTheReportWithIt()
    {
        var page = RenderReport();

        // The first select of the filter bar holds offices by id, which the report sends as
        // officeId.
        page.FindAll(".collapse select")[0].Input(FakeServer.Office.OfficeId.ToString());
        page.WaitForAssertion(() => Assert.Equal(FakeServer.Office.OfficeId, Report.GetProperty("officeId").GetGuid()));
        page.Find(".collapse #myInputDatePicker1").Change("1402/05/17");
        // Persian 1402/05/17 is 8 August 2023, sent as midnight of that day.
        page.WaitForAssertion(() => Assert.Equal("2023-08-08T00:00:00", Report.GetProperty("tripTimeStampFrom").GetString()));
        page.FindAll(".collapse .blazored-typeahead__input")[0].Input("علی");
        // Picking the suggestion sends the driver's id; the typed word went out before as the user
        // search.
        page.WaitForElement(".blazored-typeahead__result").Click();
        page.WaitForAssertion(() => Assert.Equal(FakeServer.Driver.UserId, Report.GetProperty("driverId").GetGuid()));
        Assert.Equal("علی", server.Query("/api/users").GetProperty("searchWord").GetString());
        // The threshold field stays hidden until the status filter is FinishTrip, which the query
        // carries as 3.
        Assert.Contains("display:none", page.Find(".collapse input[type=number]").ParentElement.ParentElement.OuterHtml);
        page.FindAll(".collapse select")[2].Input("FinishTrip");
        page.WaitForAssertion(() => Assert.Equal(3, Report.GetProperty("tripStatus").GetInt32()));
        Assert.DoesNotContain("display:none", page.Find(".collapse input[type=number]").ParentElement.ParentElement.OuterHtml);
    }

    [Fact]
    public void GapThresholdIsSentAndFlagsTheTripsAtOrAboveIt()
    {
        var page = RenderReport();
        page.FindAll(".collapse select")[2].Input("FinishTrip");

        page.Find(".collapse input[type=number]").Change("300");

        page.WaitForAssertion(() => Assert.Equal(300, Report.GetProperty("difference").GetDouble()));
        // With the threshold at 300, of the trips at 100, 300 and 500 only the last two show red.
        page.WaitForAssertion(() => Assert.Equal(new[] { false, true, true },
            page.FindAll(".cardPage .card").Select(card => card.QuerySelector("[style='color:red']") != null)));
    }

    [Fact]
    public void PagerAsksForItsPageAndANewPageSizeStartsAtPageOne()
    {
        var page = RenderReport();

        page.FindAll(".e-numericitem")[1].Click();
        page.WaitForAssertion(() => Assert.Equal(2, Report.GetProperty("pageNumber").GetInt32()));
        // A new page size asks again from page 1, although page 2 was showing.
        page.Find("#PageSizeSelect").Change("20");

        page.WaitForAssertion(() => Assert.Equal(20, Report.GetProperty("pageSize").GetInt32()));
        Assert.Equal(1, Report.GetProperty("pageNumber").GetInt32());
    }

    [Fact]
    public void FailingServerShowsReloadAndItsButtonAsksAgain()
    {
        server.Fails = true;
        var page = Render<Reports>();
        page.WaitForAssertion(() => page.FindComponent<ReloadComponent>());
        server.Fails = false;

        // The failing first load and this reload make two report requests.
        page.Find("button.btn-danger").Click();

        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(".cardPage .card").Count));
        Assert.Equal(2, server.Requests.Count(r => r.Path == "/api/trips/report"));
    }

    [Fact]
    public void DialogFiltersReachTheScrollingListOfAllMatchingTrips()
    {
        var page = RenderReport();
        page.Find("button.navbar-toggler").Click();
        page.Find(".e-dialog #myInputDatePicker1").Change("1402/05/10");
        page.Find(".e-dialog #myInputDatePicker2").Change("1402/05/17");

        page.Find("#dialogId").Click();

        // The dialog's Persian dates 1402/05/10 and 1402/05/17 reach the small report as
        // 2023-08-01 and 2023-08-08, and its 25 rows match FakeServer's TotalCount.
        page.WaitForAssertion(() => Assert.Equal("2023-08-08T00:00:00", server.Query("/api/trips/small-report").GetProperty("tripTimeStampTo").GetString()));
        Assert.Equal("2023-08-01T00:00:00", server.Query("/api/trips/small-report").GetProperty("tripTimeStampFrom").GetString());
        page.WaitForAssertion(() => Assert.Equal(25, page.FindAll(".SmallCardPage .card").Count));
        Assert.Empty(page.FindAll(".e-dialog"));
        // Closing the dialog reloads the page with the filters its fields still show.
        page.WaitForAssertion(() => Assert.Equal(4, server.Requests.Count(r => r.Path == "/api/trips/report")));
        Assert.Equal("2023-08-08T00:00:00", Report.GetProperty("tripTimeStampTo").GetString());
    }
}
