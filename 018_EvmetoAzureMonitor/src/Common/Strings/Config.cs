/*
 * Holds configuration key names as constants: one for the license and four for connecting to an
 * Azure subscription.
 */
namespace Evmeto.Azure.Monitor.Common.Strings
{
    public static class Config
    {
        public const string LicenseKey = "LicenseKey";

        public const string SubscriptionId = "SubscriptionId";
        public const string TenantId = "TenantId";
        public const string ClientId = "ClientId";
        public const string ClientSecret = "ClientSecret";
    }
}
