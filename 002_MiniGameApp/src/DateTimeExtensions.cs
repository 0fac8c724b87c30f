using System;

/// <summary>
/// Weeks start on Sunday, as Notification.DAYS_OF_WEEK does.
/// </summary>
public static class DateTimeExtensions
{
    /// <summary>
    /// Sunday is 0 through Saturday 6.
    /// </summary>
    public static int DayOfWeekAsInt(this DateTime time)
    {
        return (int)time.DayOfWeek;
    }

    /// <summary>
    /// Midnight at the start of the Sunday on or before the given time.
    /// </summary>
    public static DateTime StartOfWeek(this DateTime time)
    {
        return time.Date.AddDays(-DayOfWeekAsInt(time));
    }

    /// <summary>
    /// True when the two times fall on different calendar dates.
    /// </summary>
    public static bool IsDifferentDay(this DateTime time, DateTime other)
    {
        return time.Date != other.Date;
    }
}
