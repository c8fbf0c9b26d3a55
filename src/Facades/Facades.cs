/*
 * Implements the three data facades over the HttpClient each is given: a method only names a
 * server path and a result type, and ServerCall.Post sends the query as a JSON body and reads the
 * response body back as that type. No facade catches anything, so a failed call reaches the page
 * that made it as an exception.
 */
using System.Net.Http.Json;
using Framework.Pagination;
using RideSharing.ApplicationService.Contracts.Queries.Offices;
using RideSharing.ApplicationService.Contracts.Queries.Trips;
using RideSharing.ApplicationService.Contracts.Queries.Users;
using RideSharing.Facade.Contracts.Offices;
using RideSharing.Facade.Contracts.Trips;
using RideSharing.Facade.Contracts.Users;
using RideSharing.Models.Offices;
using RideSharing.Models.Trips;
using RideSharing.Models.Users;

namespace RideSharing_Management.Facades;

/// <summary>Sends a query to the RideSharing server and reads its JSON answer; a failed request throws.</summary>
internal static class ServerCall
{
    public static async Task<T> Post<T>(this HttpClient http, string path, object query)
    {
        // The paths are relative, so the client needs a BaseAddress: Program.cs takes it from the
        // ServerAddress setting, and the tests point it at FakeServer.
        var response = await http.PostAsJsonAsync(path, query);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }
}

public class TripsFacade(HttpClient http) : ITripsFacade
{
    public Task<PagingResponse<TripReportDto>> GetAllTripsForReport(TripsReportQuery query) =>
        http.Post<PagingResponse<TripReportDto>>("api/trips/report", query);

    public Task<PagingResponse<TripReportDto>> GetAllTripsForSmallReport(TripsSmallReportQuery query) =>
        http.Post<PagingResponse<TripReportDto>>("api/trips/small-report", query);
}

public class OfficesFacade(HttpClient http) : IOfficesFacade
{
    public Task<List<OfficeDto>> GetAllOffices(AllOfficesQuery query) => http.Post<List<OfficeDto>>("api/offices", query);
}

public class UsersFacade(HttpClient http) : IUsersFacade
{
    public Task<List<UserDto>> GetAllUsers(UserQuery query) => http.Post<List<UserDto>>("api/users", query);
}
