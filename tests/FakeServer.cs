/*
 * Answers the facades' HTTP calls inside the test by path: a fixed office and driver for the
 * lists, and trip pages sized by TotalCount. Each request is parsed and queued before anything
 * else, failed ones too, so tests can read back what a page sent; Fails turns every answer into a
 * 500, which EnsureSuccessStatusCode raises.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Framework.Pagination;
using RideSharing.Contracts.Enums;
using RideSharing.Models.Offices;
using RideSharing.Models.Trips;
using RideSharing.Models.Users;

namespace RideSharing_Management.Tests;

/// <summary>Stands for the RideSharing server behind the facades' HttpClient: records each query and answers it.</summary>
public class FakeServer : HttpMessageHandler
{
    public static readonly OfficeDto Office = new() { OfficeId = Guid.NewGuid(), OfficeName = "تهران" };
    public static readonly UserDto Driver = new() { UserId = Guid.NewGuid(), FullName = "علی رضایی" };

    public ConcurrentQueue<(string Path, JsonElement Query)> Requests { get; } = new();
    public bool Fails { get; set; }
    public int TotalCount { get; set; } = 25;
    /// <summary>
    /// PickupDistance of 100, 300 and 500 sits below, at and above a threshold of 300;
    /// FinishDifference is 0, so only the pickup decides.
    /// </summary>
    public List<TripReportDto> Trips { get; } = new[] { 100, 300, 500 }
        .Select(gap => new TripReportDto { DriverName = Driver.FullName, TripStatus = TripStatuses.FinishTrip, PickupDistance = gap, FinishDifference = 0 })
        .ToList();

    /// <summary>
    /// Last takes the latest request to the path and throws if there is none, so call it once the
    /// page has sent one.
    /// </summary>
    public JsonElement Query(string path) => Requests.Last(r => r.Path == path).Query;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var path = request.RequestUri.AbsolutePath;
        var query = JsonDocument.Parse(await request.Content.ReadAsStringAsync(cancellationToken)).RootElement;
        Requests.Enqueue((path, query));
        if (Fails)
            return new HttpResponseMessage(HttpStatusCode.InternalServerError);
        object answer = path switch
        {
            "/api/offices" => new[] { Office },
            "/api/users" => new[] { Driver },
            "/api/trips/small-report" => new PagingResponse<TripReportDto>
            {
                Items = Enumerable.Repeat(Trips[0], TotalCount).Skip(query.GetProperty("startIndex").GetInt32())
                    .Take(query.GetProperty("count").GetInt32()).ToList(),
                MetaData = new MetaData { PageSize = 10, TotalCount = TotalCount }
            },
            _ => new PagingResponse<TripReportDto>
            {
                Items = Trips,
                MetaData = new MetaData { CurrentPage = 1, PageSize = 10, TotalCount = TotalCount, TotalPages = (TotalCount + 9) / 10 }
            }
        };
        return new HttpResponseMessage { Content = JsonContent.Create(answer) };
    }
}
