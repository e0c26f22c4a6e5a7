namespace Evmeto.Slack.Helpers
{
    /// <summary>
    /// Names of Evmeto connection fields for use in a Evmeto runtime
    /// </summary>
    internal static class ConnectionFields
    {
        /// <summary>
        /// Evmeto license key
        /// </summary>
        public const string Licensekey = "LicenseKey";

        /// <summary>
        /// Token used to connect to Slack
        /// </summary>
        public const string Token = "AuthToken";
    }
}
