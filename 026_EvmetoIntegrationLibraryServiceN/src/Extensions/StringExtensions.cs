/*
 * Parses ServiceNow date-time and duration text and formats strings with the invariant culture.
 * TryParseDuration and TryParseTimeSpan try a fixed series of layouts in order and stop at the
 * first one that parses. The last step is a reader for free text such as "N days N hours N minutes
 * N seconds".
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// A full "yyyy-MM-dd HH:mm:ss" value is read as UTC and only its time of day is kept, so
    /// "1970-01-01 03:15:00" gives 03:15:00; any other text goes on to TryParseTimeSpan.
    /// </summary>
    public static bool TryParseDuration(this string source, out TimeSpan result)
    {
        if (DateTime.TryParseExact(source, "yyyy-MM-dd HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var tempDate))
        {
            result = tempDate.TimeOfDay;
            return true;
        }

        if (source.TryParseTimeSpan(out result))
        {
            return true;
        }

        return false;
    }
    public static bool IsNullOrEmpty(this string source)
    {
        return string.IsNullOrEmpty(source);
    }

    /// <summary>
    /// &amp;amp; is decoded last so that an escaped entity is decoded only once: "&amp;amp;lt;"
    /// becomes "&amp;lt;", not "&lt;".
    /// </summary>
    public static string UnescapeXml(this string source)
    {
        if (string.IsNullOrEmpty(source))
        {
            return source;
        }

        // Don't double decode &
        return source.Replace("&apos;", "'")
            .Replace("&quot;", "\"")
            .Replace("&gt;", ">")
            .Replace("&lt;", "<")
            .Replace("&amp;", "&");
    }

    /// <summary>
    /// Throws FormatException for any other layout; the result has Unspecified kind because no
    /// style flags are passed.
    /// </summary>
    public static DateTime ParseServiceNowDateTime(this string source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        return DateTime.ParseExact(source, "yyyy-MM-dd HH:mm:ss",
            System.Globalization.CultureInfo.InvariantCulture);
    }

    public static DateTime ParseMicrosoftDateTime(this string source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        return DateTime.ParseExact(source, "yyyy-MM-ddTHH:mm:ss",
            System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Formats with the invariant culture, so "{0:N1}" with 1234.5 gives "1,234.5" on any machine.
    /// </summary>
    public static string FormatWith(this string source, params object[] arguments)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        return string.Format(CultureInfo.InvariantCulture, source, arguments);
    }

    public static bool TryParseTimeSpan(this string value, out TimeSpan result)
    {
        result = TimeSpan.Zero;

        if (string.IsNullOrEmpty(value))
        {
            return false;
        }

        // The second try turns spaces into dots, so "1 02:03:04", the layout
        // FormatGlideDurationForInput writes for one day or more, parses as 1.02:03:04.
        if (TimeSpan.TryParse(value, out result) || TimeSpan.TryParse(value.Replace(' ', '.'), out result))
        {
            // Regular TimeSpan expression, e.g. "d.hh:mm:ss"
            return true;
        }

        // Twelve-hour clock text, e.g. "02:30:00 PM" gives 14:30:00.
        if (DateTime.TryParseExact(value, "hh:mm:ss tt",
                System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out var tempDate1))
        {
            result = tempDate1.TimeOfDay;
            return true;
        }

        if (DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out var tempDate2))
        {
            result = tempDate2.TimeOfDay;
            return true;
        }

        int days = 0;
        int hours = 0;
        int minutes = 0;
        int seconds = 0;
        var foundTime = false;

        // Each unit is looked for in turn, and its text is cut off before the next search; e.g. "2
        // days 3 hours" sets days to 2, leaves "3 hours", then sets hours to 3, giving 2.03:00:00.
        Match match = Regex.Match(value, "^(?:(?<days>1)\\s+day)|(?:(?<days>\\d+)\\s+days)\\s*", RegexOptions.IgnoreCase);
        if (match.Success)
        {
            days = int.Parse(match.Groups["days"].Value);
            value = value.Substring(match.Length).TrimStart();
            foundTime = true;
        }

        match = Regex.Match(value, "^(?:(?<hours>1)\\s+hour)|(?:(?<hours>\\d+)\\s+hours)\\s*", RegexOptions.IgnoreCase);
        if (match.Success)
        {
            hours = int.Parse(match.Groups["hours"].Value);
            value = value.Substring(match.Length).TrimStart();
            foundTime = true;
        }

        match = Regex.Match(value, "^(?:(?<minutes>1)\\s+minute)|(?:(?<minutes>\\d+)\\s+minutes)\\s*",
            RegexOptions.IgnoreCase);
        if (match.Success)
        {
            minutes = int.Parse(match.Groups["minutes"].Value);
            value = value.Substring(match.Length).TrimStart();
            foundTime = true;
        }

        match = Regex.Match(value, "^(?:(?<value>1)\\s+second)|(?:(?<value>\\d+)\\s+seconds)\\s*",
            RegexOptions.IgnoreCase);
        if (match.Success)
        {
            seconds = int.Parse(match.Groups["value"].Value);
            foundTime = true;
        }

        // Any one unit found is enough and the others stay zero; when nothing matched, result is
        // left at TimeSpan.Zero.
        if (foundTime)
        {
            result = new TimeSpan(days, hours, minutes, seconds);
            return true;
        }

        return false;
    }
}
