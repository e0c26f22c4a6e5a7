using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationLibrary.ServiceNow.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// Converts the value to its equivalent string representation using the
    /// 'yyyy-MM-dd HH:mm:ss' format that ServiceNow expects. Input is assumed to already be UTC.
    /// </summary>
    public static string ToServiceNowString(this DateTime source)
    {
        return source.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Converts the value to its equivalent string representation using the
    /// 'yyyy-MM-ddTHH:mm:ss' format used by Microsoft
    /// </summary>
    public static string ToMicrosoftString(this DateTime source)
    {
        return source.ToString("yyyy-MM-ddTHH:mm:ss", DateTimeFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// Adds the ServiceNow glide time to the date parameter and returns the result as a new DateTime.
    /// </summary>
    /// <param name="source">Date to which to add the time</param>
    /// <param name="time">Time to be added</param>
    /// <returns>An equivalent to the date parameter to which the glide time was added.</returns>
    public static DateTime Add(this DateTime source, GlideTime time)
    {
        return source.Add((TimeSpan)time);
    }

    /// <summary>
    /// Adds the ServiceNow glide duration to the date parameter and returns the result as a new DateTime.
    /// </summary>
    /// <param name="source">Date to which to add the duration</param>
    /// <param name="duration">Duration to be added</param>
    /// <returns>An equivalent to the date parameter to which the glide duration was added.</returns>
    public static DateTime Add(this DateTime source, GlideDuration duration)
    {
        return source.Add((TimeSpan)duration);
    }
}
