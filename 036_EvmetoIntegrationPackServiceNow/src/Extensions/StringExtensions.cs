/*
 * String helpers for ServiceNow text. They cover null-or-empty checks with a fallback, XML entity
 * unescaping, invariant-culture formatting, and parsing of ServiceNow and Orchestrator timestamps.
 * They also parse durations, either as TimeSpan text or as words like "2 days 3 hours". ServiceNow
 * timestamps are read as UTC, and ParseServiceNowDateTime then converts them to local time.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class StringExtensions
   {
      public static bool IsNullOrEmpty(this string source)
      {
         return source == null || String.IsNullOrEmpty(source);
      }

      /// <summary>
      /// Replaces only the five named XML entities; numeric references such as &amp;#39; are left
      /// as they are.
      /// </summary>
      public static string UnescapeXml(this string source)
      {
         if (String.IsNullOrEmpty(source))
         {
            return source;
         }

         // &amp; is replaced last so a sequence like "&amp;lt;" yields "&lt;" instead of being
         // decoded twice into "<".
         return source
            .Replace("&apos;", "'")
            .Replace("&quot;", "\"")
            .Replace("&gt;", ">")
            .Replace("&lt;", "<")
            .Replace("&amp;", "&");
      }

      /// <summary>
      /// Example: null or "" with value "n/a" gives "n/a", while " " stays " " because whitespace
      /// is not empty.
      /// </summary>
      public static string IfNullOrEmpty(this string source, string value)
      {
         return (source.IsNullOrEmpty()) ? value : source;
      }

      private const string ServiceNowDateFormat = "yyyy-MM-dd HH:mm:ss";

      /// <summary>
      /// ParseExact requires this exact layout, so fractional seconds, a T separator or extra
      /// spaces throw FormatException. AssumeUniversal reads the text as UTC, and AdjustToUniversal
      /// keeps the result as a Utc-kind value instead of converting it to local time.
      /// </summary>
      public static DateTime ParseServiceNowDateTimeUtc(this string source)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         //http://msdn.microsoft.com/en-us/library/az4se3k1.aspx
         return DateTime.ParseExact(source,
            ServiceNowDateFormat,
            CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
      }

      /// <summary>
      /// The result is in the machine's local time zone, so the same ServiceNow text gives
      /// different DateTime values on servers in different zones.
      /// </summary>
      public static DateTime ParseServiceNowDateTime(this string source)
      {
         return TimeZoneInfo.ConvertTimeFromUtc(source.ParseServiceNowDateTimeUtc(), TimeZoneInfo.Local);
      }

      /// <summary>
      /// No DateTimeStyles are given, so the result has Kind Unspecified and no zone conversion
      /// happens.
      /// </summary>
      public static DateTime ParseOrchestratorNowDateTime(this string source)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         //http://msdn.microsoft.com/en-us/library/az4se3k1.aspx
         return DateTime.ParseExact(source,
            "yyyy-MM-ddTHH:mm:ss",
            CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Throws for a null template; a null element among the arguments is formatted as empty text.
      /// </summary>
      public static string FormatWith(this string source, params object[] arguments)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         return String.Format(CultureInfo.InvariantCulture, source, arguments);
      }

      /// <summary>
      /// Tries TimeSpan.TryParse first, which accepts text like "1.02:00:00", and falls back to the
      /// unit words only when that fails.
      /// </summary>
      public static bool TryParseTimeSpan(this string value, out TimeSpan result)
      {
         result = TimeSpan.Zero;

         if (String.IsNullOrEmpty((value)))
         {
            return false;
         }

         if (TimeSpan.TryParse(value, out result))
         {
            return true;
         }

         var days = 0;
         var hours = 0;
         var minutes = 0;
         var seconds = 0;

         var success = false;

         // Each unit is matched only at the start of the remaining text and then cut off, so units
         // must come in the order days, hours, minutes, seconds, and any of them may be left out.
         // Example: "2 days 30 minutes" sets days=2, skips hours and sets minutes=30. "2 day"
         // matches nothing, since the singular is accepted only after 1. Any text after the last
         // matched unit is ignored, so "3 hours later" gives three hours.
         var match = Regex.Match(value, @"^(?:(?<days>1)\s+day|(?<days>\d+)\s+days)\s*", RegexOptions.IgnoreCase);
         if (match.Success)
         {
            // A digit run too large for int makes int.Parse throw OverflowException instead of the
            // method returning false.
            days = int.Parse(match.Groups["days"].Value);
            value = value.Substring(match.Length);
            success = true;
         }

         match = Regex.Match(value, @"^(?:(?<hours>1)\s+hour|(?<hours>\d+)\s+hours)\s*", RegexOptions.IgnoreCase);
         if (match.Success)
         {
            hours = int.Parse(match.Groups["hours"].Value);
            value = value.Substring(match.Length);
            success = true;
         }

         match = Regex.Match(value, @"^(?:(?<minutes>1)\s+minute|(?<minutes>\d+)\s+minutes)\s*", RegexOptions.IgnoreCase);
         if (match.Success)
         {
            minutes = int.Parse(match.Groups["minutes"].Value);
            value = value.Substring(match.Length);
            success = true;
         }

         match = Regex.Match(value, @"^(?:(?<value>1)\s+second|(?<value>\d+)\s+seconds)\s*", RegexOptions.IgnoreCase);
         if (match.Success)
         {
            seconds = int.Parse(match.Groups["value"].Value);
            value = value.Substring(match.Length);
            success = true;
         }

         if (success)
         {
            // Units are not range-checked: "90 minutes" becomes 01:30:00 because the TimeSpan
            // constructor carries the overflow into hours.
            result = new TimeSpan(days, hours, minutes, seconds);
            return true;
         }

         return false;
      }
   }
}
