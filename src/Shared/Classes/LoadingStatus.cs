/*
 * States of a data fetch: still running, finished, or failed.
 */
namespace RideSharing_Management.Shared.Classes;

public enum LoadingStatus
{
    Loading,
    Successful,
    Error
}
