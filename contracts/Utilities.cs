using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;

namespace Framework.Core.Utilities;

public static class DateConverter
{
    /// <summary>Converts a Persian (Solar Hijri) date to a Gregorian one; DateTime.MinValue when that date does not exist.</summary>
    public static DateTime PersianDateToGregorian(int year, int month, int day)
    {
        try
        {
            return new PersianCalendar().ToDateTime(year, month, day, 0, 0, 0, 0);
        }
        catch (ArgumentOutOfRangeException)
        {
            return DateTime.MinValue;
        }
    }
}

public static class EnumExtensions
{
    public static string GetDisplayName(this Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
}
