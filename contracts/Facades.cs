/*
 * Declares the async data facades the panel's pages depend on: trip reports in two shapes, both
 * returned as a PagingResponse, the office list and a user search. TripsFacade, OfficesFacade and
 * UsersFacade implement them by posting each query to the server.
 */
using Framework.Pagination;
using RideSharing.ApplicationService.Contracts.Queries.Offices;
using RideSharing.ApplicationService.Contracts.Queries.Trips;
using RideSharing.ApplicationService.Contracts.Queries.Users;
using RideSharing.Models.Offices;
using RideSharing.Models.Trips;
using RideSharing.Models.Users;

namespace RideSharing.Facade.Contracts.Trips
{
    public interface ITripsFacade
    {
        Task<PagingResponse<TripReportDto>> GetAllTripsForReport(TripsReportQuery query);
        Task<PagingResponse<TripReportDto>> GetAllTripsForSmallReport(TripsSmallReportQuery query);
    }
}

namespace RideSharing.Facade.Contracts.Offices
{
    public interface IOfficesFacade
    {
        Task<List<OfficeDto>> GetAllOffices(AllOfficesQuery query);
    }
}

namespace RideSharing.Facade.Contracts.Users
{
    public interface IUsersFacade
    {
        Task<List<UserDto>> GetAllUsers(UserQuery query);
    }
}
