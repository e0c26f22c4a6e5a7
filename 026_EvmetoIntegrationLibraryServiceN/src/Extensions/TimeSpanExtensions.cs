/*
 * Writes TimeSpans as quoted ServiceNow duration or time literals.
 */
using System;

namespace Evmeto.IntegrationLibrary.ServiceNow.Extensions;

public static class TimeSpanExtensions
{
    public static string FormatGlideDurationForInput(this TimeSpan timeSpan)
    {
        // Days appear only when non-zero: 1 day 2:03:04 gives '1 02:03:04', and five minutes gives
        // '00:05:00'.
        return @"'" + timeSpan.ToString(timeSpan.Days == 0 ? @"hh\:mm\:ss" : @"d\ hh\:mm\:ss") + @"'";
    }

    public static string FormatGlideDurationForFilter(this TimeSpan timeSpan)
    {
        return @"""javascript:gs.getDurationDate('" + timeSpan.ToString(timeSpan.Days == 0 ? @"hh\:mm\:ss" : @"d\ hh\:mm\:ss") + @"')""";
    }

    public static string FormatGlideTime(this TimeSpan temp)
    {
        return $"'1970-01-01 {temp:hh\\:mm\\:ss}'";
    }
}
