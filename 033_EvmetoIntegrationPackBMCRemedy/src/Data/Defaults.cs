/*
 * Holds shared constants: the string formats for dates exchanged with Orchestrator, a monitor
 * interval, a Julian date bound, and the list of Remedy keyword tokens.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public static class Defaults
    {
        /// <summary>
        /// The T is not a .NET format specifier, so it is copied literally between the date and the
        /// 24-hour time.
        /// </summary>
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        public const string OrchestratorDateFormat = "yyyy-MM-dd";
        public const int MonitorInterval = 15;
        public const int MinJulianDate = 2415019;

        /// <summary>
        /// Lists the full date-time format before the date-only one, so code that tries them in
        /// order matches the longer form first.
        /// </summary>
        public static readonly string[] JulianDateFormats =
                                            {
                                                OrchestratorDateTimeFormat, 
                                                OrchestratorDateFormat
                                            };

        /// <summary>
        /// An iterator: each enumeration starts a fresh pass over the same 33 tokens, each wrapped
        /// in dollar signs, and nothing is stored between passes.
        /// </summary>
        public static IEnumerable<string> RemedyKeywords
        {
            get
            {
                yield return "$APPLICATION$";
                yield return "$TIMESTAMP$";
                yield return "$BROWSER$";
                yield return "$CLIENT-TYPE$";
                yield return "$DATABASE$";
                yield return "$DATE$";
                yield return "$FIELDHELP$";
                yield return "$FIELDID$";
                yield return "$FIELDLABEL$";
                yield return "$GROUPS$";
                yield return "$GROUPID$";
                yield return "$GUIDE$";
                yield return "$GUIDETEXT$";
                yield return "$HARDWARE$";
                yield return "$LASTCOUNT$";
                yield return "$LASTID$";
                yield return "$LOCALE$";
                yield return "$NULL$";
                yield return "$OPERATION$";
                yield return "$OS$";
                yield return "$ROLES$";
                yield return "$ROWCHANGED$";
                yield return "$ROWSELECTED$";
                yield return "$SCHEMA$";
                yield return "$SCHEMA-ALIAS$";
                yield return "$SERVER$";
                yield return "$SERVERTIMESTAMP$";
                yield return "$TIME$";
                yield return "$USER$";
                yield return "$VERSION$";
                yield return "$VUI$";
                yield return "$VUI-TYPE$";
                yield return "$WEEKDAY$";
            }
        }
    }
}
