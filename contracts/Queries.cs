/*
 * Query objects the facades post as JSON bodies: a trip report by page number and size, a trip
 * list by start index and count, an empty office query and a user name search. TripType and
 * TripStatus carry the enum values as plain ints. PostAsJsonAsync camel-cases property names, so
 * both casings below reach the server camel-cased.
 */
namespace RideSharing.ApplicationService.Contracts.Queries.Trips
{
    public class TripsReportQuery
    {
        /// <summary>
        /// Page numbers start at 1, the default, with ten rows a page.
        /// </summary>
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; } = 10;
        public Guid OfficeId { get; set; }
        public int TripType { get; set; }
        public int TripStatus { get; set; }
        public Guid DriverId { get; set; }
        public Guid PassengerId { get; set; }
        public DateTime TripTimeStampFrom { get; set; }
        public DateTime TripTimeStampTo { get; set; }
        public double Difference { get; set; }
    }

    public class TripsSmallReportQuery
    {
        public int startIndex { get; set; }
        public int count { get; set; }
        public Guid OfficeId { get; set; }
        public int TripType { get; set; }
        public int TripStatus { get; set; }
        public Guid driverId { get; set; }
        public Guid passengerId { get; set; }
        public DateTime tripTimeStampFrom { get; set; }
        public DateTime tripTimeStampTo { get; set; }
        public double Difference { get; set; }
    }
}

namespace RideSharing.ApplicationService.Contracts.Queries.Offices
{
    public class AllOfficesQuery
    {
    }
}

namespace RideSharing.ApplicationService.Contracts.Queries.Users
{
    public class UserQuery
    {
        public string SearchWord { get; set; }
    }
}
