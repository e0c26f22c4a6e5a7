namespace Evmeto.NetworkMessaging
{
    /// <summary>
    /// Defines field names that identify specific inputs, outputs or options that can be set on the send/receive activities.
    /// </summary>
    public static class ConfigurationFields
    {
        #region SendHttpActivity fields

        /// <summary>
        /// Defines the destination URI to use when sending the request
        /// </summary>
        public const string URI = "URI";

        /// <summary>
        /// Defines the realm to authenticate against
        /// </summary>
        public const string Realm = "Realm";

        /// <summary>
        /// Defines the time to wait before timing out the Send operation
        /// </summary>
        public const string Timeout = "Timeout";

        /// <summary>
        /// Defines the user agent string to send with the request
        /// </summary>
        public const string UserAgent = "User Agent";

        /// <summary>
        /// Defines the path to the configuration file
        /// </summary>
        public const string ConfigurationFile = "Configuration File";

        /// <summary>
        /// Defines the authentication level to use when connecting to the receive service
        /// </summary>
        public const string AuthenticationLevel = "Authentication Level";

        /// <summary>
        /// Defines the level of impersonation to use when connecting to the receive service
        /// </summary>
        public const string ImpersonationLevel = "Impersonation Level";

        /// <summary>
        /// Defines the username to use when authenticating against the URI
        /// </summary>
        public const string Username = "User";

        /// <summary>
        /// Defines the password to use when authenticating against the URI
        /// </summary>
        public const string Password = "Password";

        /// <summary>
        /// Defines the domain to use when authenticating against the URI
        /// </summary>
        public const string Domain = "Domain";

        /// <summary>
        /// Defines the path to the client certificate to use when sending secure messages
        /// </summary>
        public const string ClientCertificate = "Client Certificate";

        /// <summary>
        /// Defines whether to ignore certificate errors
        /// </summary>
        public const string IgnoreCertificateErrors = "Ignore Certificate Errors";

        /// <summary>
        /// Defines the local address of the source computer
        /// </summary>
        public const string LocalAddress = "Local Address";

        /// <summary>
        /// Defines the protocols to use when communicating over secure HTTP connections
        /// </summary>
        public const string SecurityProtocols = "Security Protocols";

        #endregion
    }
}
