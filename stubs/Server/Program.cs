// Stand-in for the RideSharing server, which is not part of this repository: it answers the panel's
// facade calls from an in-memory data set built at start, and hosts the sign-in stand-in (SignIn.cs).
using Framework.Pagination;
using RideSharing.ApplicationService.Contracts.Queries.Trips;
using RideSharing.ApplicationService.Contracts.Queries.Users;
using RideSharing.Contracts.Enums;
using RideSharing.Models.Offices;
using RideSharing.Models.Trips;
using RideSharing.Models.Users;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls("http://localhost:5001");
builder.Services.AddCors(options => options.AddDefaultPolicy(policy =>
    policy.WithOrigins("http://localhost:5000").AllowAnyHeader().AllowAnyMethod()));
var app = builder.Build();
app.UseCors();

var offices = new[] { "تهران", "اصفهان", "مشهد" }
    .Select(name => new OfficeDto { OfficeId = Guid.NewGuid(), OfficeName = name }).ToList();
var users = new[] { "علی رضایی", "مریم احمدی", "حسین محمدی", "زهرا کریمی", "رضا حسینی", "سارا موسوی" }
    .Select(name => new UserDto { UserId = Guid.NewGuid(), FullName = name }).ToList();
var trips = Enumerable.Range(0, 45).Select(i =>
{
    var office = offices[i % offices.Count];
    var driver = users[i % 3];
    var passenger = users[3 + i / 3 % 3];
    var dto = new TripReportDto
    {
        DriverName = driver.FullName,
        PassengerName = passenger.FullName,
        OfficeName = office.OfficeName,
        TripType = (TripTypes)(i % 2 + 1),
        TripStatus = (TripStatuses)(i / 2 % 4 + 1),
        TripTimeStamp = new DateTime(2023, 8, 1, 8, 0, 0).AddDays(i).AddHours(i % 10),
        PickupDistance = i * 37 % 500,
        FinishDifference = i * 53 % 700
    };
    return (Dto: dto, office.OfficeId, DriverId: driver.UserId, PassengerId: passenger.UserId);
}).ToList();

// Guid.Empty, 0 and DateTime.MinValue mean "no filter"; the date bounds take whole days.
List<TripReportDto> Filter(Guid officeId, int tripType, int tripStatus, Guid driverId, Guid passengerId,
    DateTime from, DateTime to, double difference) => trips
    .Where(t => officeId == Guid.Empty || t.OfficeId == officeId)
    .Where(t => tripType == 0 || (int)t.Dto.TripType == tripType)
    .Where(t => tripStatus == 0 || (int)t.Dto.TripStatus == tripStatus)
    .Where(t => driverId == Guid.Empty || t.DriverId == driverId)
    .Where(t => passengerId == Guid.Empty || t.PassengerId == passengerId)
    .Where(t => from == DateTime.MinValue || t.Dto.TripTimeStamp.Date >= from.Date)
    .Where(t => to == DateTime.MinValue || t.Dto.TripTimeStamp.Date <= to.Date)
    .Where(t => difference <= 0 || t.Dto.PickupDistance >= difference || t.Dto.FinishDifference >= difference)
    .Select(t => t.Dto).OrderBy(d => d.TripTimeStamp).ToList();

app.MapPost("/api/trips/report", (TripsReportQuery q) =>
{
    var found = Filter(q.OfficeId, q.TripType, q.TripStatus, q.DriverId, q.PassengerId, q.TripTimeStampFrom, q.TripTimeStampTo, q.Difference);
    return new PagingResponse<TripReportDto>
    {
        Items = found.Skip((q.PageNumber - 1) * q.PageSize).Take(q.PageSize).ToList(),
        MetaData = new MetaData
        {
            CurrentPage = q.PageNumber,
            PageSize = q.PageSize,
            TotalCount = found.Count,
            TotalPages = (found.Count + q.PageSize - 1) / q.PageSize
        }
    };
});
app.MapPost("/api/trips/small-report", (TripsSmallReportQuery q) =>
{
    var found = Filter(q.OfficeId, q.TripType, q.TripStatus, q.driverId, q.passengerId, q.tripTimeStampFrom, q.tripTimeStampTo, q.Difference);
    return new PagingResponse<TripReportDto>
    {
        Items = found.Skip(q.startIndex).Take(q.count).ToList(),
        MetaData = new MetaData { PageSize = q.count, TotalCount = found.Count }
    };
});
app.MapPost("/api/offices", () => offices);
app.MapPost("/api/users", (UserQuery q) =>
    users.Where(u => u.FullName.Contains(q.SearchWord ?? "", StringComparison.OrdinalIgnoreCase)).ToList());

app.MapSignIn();
app.Run();
