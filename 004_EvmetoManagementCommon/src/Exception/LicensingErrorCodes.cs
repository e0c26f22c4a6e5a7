/*
 * Holds the string codes that LicensingExceptionFactory attaches to each LicensingException, so
 * callers can branch on a fixed code rather than on the message text.
 */
namespace Evmeto.Management.Common.Exception
{
    public static class LicensingErrorCodes
    {
        /// <summary>
        /// Each value equals its field name, and Loader raises the LicenseFileNotFound code when a
        /// license file is missing.
        /// </summary>
        public static string EntitlementInvalidSignature = "EntitlementInvalidSignature";
        public static string LicenseExpired = "LicenseExpired";
        public static string LicenseInvalidSignature = "LicenseInvalidSignature";
        public static string LicenseFileNotFound = "LicenseFileNotFound";
        public static string NoValidModuleLicense = "NoValidModuleLicense";
        public static string NoValidModuleLicenseForSubscriptionOrTenant = "NoValidModuleLicenseForSubscriptionOrTenant";
        public static string NoValidRunbookStudioLicense = "NoValidRunbookStudioLicense";
        public static string InvalidLicenseStringFormat = "InvalidLicenseStringFormat";
        public static string InvalidLicenseFileFormat = "InvalidLicenseFileFormat";
        public static string NoValidPortalLicense = "NoValidPortalLicense";
        public static string InvalidUserCount = "InvalidUserCount";
    }
}
