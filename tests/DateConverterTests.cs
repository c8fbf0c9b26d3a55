using Framework.Core.Utilities;
using Xunit;

namespace RideSharing_Management.Tests;

public class DateConverterTests
{
    [Fact]
    public void ADateMissingFromThePersianCalendarGivesMinValue()
    {
        // 1402 is not a leap year, so Esfand has 29 days.
        Assert.Equal(DateTime.MinValue, DateConverter.PersianDateToGregorian(1402, 12, 30));
    }
}
