namespace Evmeto.NetworkMessaging
{
    /// <summary>
    /// Defines the attribute names of a request element in an XML configuration
    /// </summary>
    public static class SendRequestAttributes
    {
        /// <summary>
        /// Defines the authentication level attribute
        /// </summary>
        public const string AuthenticationLevel = "authentication";

        /// <summary>
        /// Defines the certificate attribute
        /// </summary>
        public const string Certificate = "certificate";

        /// <summary>
        /// Defines the content type attribute
        /// </summary>
        public const string ContentType = "contentType";

        /// <summary>
        /// Defines the enable cookies attribute
        /// </summary>
        public const string EnableCookies = "enableCookies";

        /// <summary>
        /// Defines the ignore certificate errors attribute
        /// </summary>
        public const string IgnoreCertificateErrors = "ignoreCertificateErrors";

        /// <summary>
        /// Defines the impersonation level attribute
        /// </summary>
        public const string ImpersonationLevel = "impersonation";

        /// <summary>
        /// Defines the HTTP method attribute
        /// </summary>
        public const string Method = "method";

        /// <summary>
        /// Defines the name attribute
        /// </summary>
        public const string Name = "name";

        /// <summary>
        /// Defines the timeout attribute
        /// </summary>
        public const string Timeout = "timeout";

        /// <summary>
        /// Defines the user agent attribute
        /// </summary>
        public const string UserAgent = "userAgent";
    }
}
