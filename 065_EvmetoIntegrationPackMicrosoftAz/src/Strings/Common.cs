namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Strings
{
    /// <summary>
    /// Strings shared across the integration pack rather than tied to one activity.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Pack identifier; changing it makes the server treat this as a different integration
        /// pack.
        /// </summary>
        public const string EvmetoAzureAdIp = "Evmeto.Azure.AD.IP";
        
        public const string UseSsl = "Use SSL";
        public const string SkipCaCheck = "Skip CA Check";
        public const string SkipCnCheck = "Skip CN Check";
        public const string SkipRevocationCheck = "Skip Revocation Check";
        /// <summary>
        /// Comma-separated choices split into the port picker; each default must appear in this
        /// list.
        /// </summary>
        public const string PortOptions = "80,443,5985,5986";
        /// <summary>
        /// 80 and 5985 are the plain-text defaults; 443 and 5986 are their SSL counterparts in the
        /// option list.
        /// </summary>
        public const string PortDefault1 = "80";
        public const string PortDefault2 = "5985";
        public const string OpenTimeoutSeconds = "Open Timeout (seconds)";
        public const string IdleTimeoutSeconds = "Idle Timeout (seconds)";
    }
}
