/*
 * Key names for a connection's settings: URLs, client credentials, a refresh token, a license key
 * and additional fields.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class ConnectionFields
    {
        public const string DomainUrl = "DomainUrl";
        public const string AccountServerUrl = "AccountServerUrl";
        public const string ClientId = "ClientId";
        public const string ClientSecret = "ClientSecret";
        public const string RefreshToken = "RefreshToken";
        /// <summary>
        /// The member name has a lower-case k, but its value is LicenseKey.
        /// </summary>
        public const string Licensekey = "LicenseKey";
        public const string AdditionalFields = "AdditionalFields";
    }
}
