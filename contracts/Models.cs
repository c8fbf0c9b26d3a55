/*
 * Carry server results to the panel: one report row per trip with names in place of ids, and id
 * and name pairs for the office and user filters.
 */
using RideSharing.Contracts.Enums;

namespace RideSharing.Models.Trips
{
    public class TripReportDto
    {
        public string DriverName { get; set; }
        public string PassengerName { get; set; }
        public string OfficeName { get; set; }
        public TripTypes TripType { get; set; }
        public TripStatuses TripStatus { get; set; }
        public DateTime TripTimeStamp { get; set; }
        /// <summary>
        /// Together with FinishDifference, compared against a query's Difference; the report page
        /// flags trips that reach it.
        /// </summary>
        public double PickupDistance { get; set; }
        public double FinishDifference { get; set; }
    }
}

namespace RideSharing.Models.Offices
{
    public class OfficeDto
    {
        public Guid OfficeId { get; set; }
        public string OfficeName { get; set; }
    }
}

namespace RideSharing.Models.Users
{
    public class UserDto
    {
        public Guid UserId { get; set; }
        public string FullName { get; set; }
    }
}
