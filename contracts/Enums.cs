using System.ComponentModel.DataAnnotations;

namespace RideSharing.Contracts.Enums;

// 0 stands for "no filter" in the queries, so the members start at 1.
public enum TripTypes
{
    [Display(Name = "درون شهری")] InCity = 1,
    [Display(Name = "برون شهری")] OutCity = 2
}

public enum TripStatuses
{
    [Display(Name = "در انتظار راننده")] WaitingForDriver = 1,
    [Display(Name = "در حال سفر")] StartTrip = 2,
    [Display(Name = "پایان سفر")] FinishTrip = 3,
    [Display(Name = "لغو شده")] CancelTrip = 4
}
