using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    /// <summary>
    /// Defines default values and constants.
    /// </summary>
    public static class Defaults
    {
        /// <summary>
        /// Defines the default format used for Orchestrator date and time filters.
        /// </summary>
        public static readonly string[] DateFormats = new[] { Defaults.OrchestratorDateTimeFormat, Defaults.OrchestratorDateFormat };

        /// <summary>
        /// Defines the orchestrator date time format.
        /// </summary>
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Defines the orchestrator date format.
        /// </summary>
        public const string OrchestratorDateFormat = "yyyy-MM-dd";
        
        /// <summary>
        /// Defines default monitor interval in seconds.
        /// </summary>
        public const int MonitorInterval = 15;

        /// <summary>
        /// Defines the known X-Remedy keywords.
        /// </summary>
        public static IEnumerable<string> RemedyKeywords
        {
            // Built lazily on each enumeration; callers that search it often should copy it to a
            // set.
            get
            {
                // A list of known keywords, not an ordered one; adding or removing entries changes
                // which keywords are recognised.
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
