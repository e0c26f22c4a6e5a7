/*
 * Date and time format strings for .NET parsing and formatting: an ISO-style form with a literal
 * T, a space-separated date-time form, date-only and time-only forms, and comma-joined lists of
 * date and time patterns.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public static class Formats
    {
        public const string MicrosoftDateTime = "yyyy-MM-ddTHH:mm:ss";
#pragma warning disable SA1310 // Field names must not contain underscore
        public const string SystemDateTime = "yyyy-MM-dd HH:mm:ss";
#pragma warning restore SA1310 // Field names must not contain underscore

#pragma warning disable SA1310 // Field names must not contain underscore
        public const string SystemDate = "yyyy-MM-dd";
#pragma warning restore SA1310 // Field names must not contain underscore

        public const string SystemTime = "HH:mm:ss";

#pragma warning disable SA1310 // Field names must not contain underscore
        /// <summary>
        /// Custom TimeSpan format with an escaped space and escaped colons, so 1 day 2 hours 3
        /// minutes 4 seconds formats as "1 02:03:04".
        /// </summary>
        public const string SystemTimeSpan = @"d\ hh\:mm\:ss";
#pragma warning restore SA1310 // Field names must not contain underscore

        public const string DateFormats = "yyyy-MM-dd,MM-dd-yyyy,dd/MM/yyyy,dd-MM-yyyy,dd.MM.yyyy";

        public const string TimeFormats = "HH:mm:ss,hh:mm:ss tt";
    }
}
