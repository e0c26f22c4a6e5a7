namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    // See BEM Event Options Help
    public sealed class BemEventSeverityOptions
    {
        /// <summary>
        /// Unknown has minimum severity rating, used
        /// for collected events.
        /// </summary>
        public const string Unknown = "UNKNOWN";

        /// <summary>
        /// Periodic status update for a resource without problem.
        /// </summary>
        public const string Ok = "OK";

        /// <summary>
        /// Information related to operation completion, such
        /// as deployment or backup.
        /// </summary>
        public const string Information = "INFO";

        /// <summary>
        /// Non-critical warning about the resource, such as a
        /// 90% disk utilisation
        /// </summary>
        public const string Warning = "WARNING";

        /// <summary>
        /// Indicates a problem that might eventually become
        /// a critical error, such as unusually high memory utilisation.
        /// </summary>
        public const string Minor = "MINOR";

        /// <summary>
        /// Indicates a problem that requires immediate escalation to
        /// prevent significant service degradation.
        /// </summary>
        public const string Major = "MAJOR";

        /// <summary>
        /// Requires immediate assignment to an operator to prevent
        /// serious business impact.
        /// </summary>
        public const string Critical = "CRITICAL";

        /// <summary>
        /// Private constructor, so the class can't be created; it only holds constants.
        /// </summary>
        private BemEventSeverityOptions()
        {
        }
    }
}
