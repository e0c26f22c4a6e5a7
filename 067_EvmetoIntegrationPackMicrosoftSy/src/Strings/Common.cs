/*
 * Shared string constants: licensing identifiers, a pack name, labels for connection security and
 * timeout options, and the port choices with their defaults.
 */
namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings
{
    public static class Common {
        public const string LicenseProductKey = "83DED84E-E382-463C-BD73-6945DDE8C78B";
        public const string LicenseFile = "IntegrationPackforMicrosoftSystemCenter.kal";
        public const string EvmetoSystemCenterIp = "Evmeto.SystemCenter.IP";
        public const string UseSsl = "Use SSL";
        public const string SkipCaCheck = "Skip CA Check";
        public const string SkipCnCheck = "Skip CN Check";
        public const string SkipRevocationCheck = "Skip Revocation Check";
        /// <summary>
        /// All ports sit in one comma-separated string, and both defaults below match entries in
        /// it.
        /// </summary>
        public const string PortOptions = "80,443,5985,5986";
        public const string PortDefault1 = "80";
        public const string PortDefault2 = "5985";
        public const string OpenTimeoutSeconds = "Open Timeout (seconds)";
    }
}
