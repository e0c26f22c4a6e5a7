using System;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Configuration items for connecting to an DalnoVik server
    /// </summary>
    public class DalnoVikServiceConfig
    {
        /// <summary>
        /// Default request timeout is 100 seconds
        /// </summary>
        public const int DefaultRequestTimeoutSeconds = 100;

        /// <summary>
        /// Defaults that keep certificate validation on and use explicit proxy credentials.
        /// </summary>
        public const bool SkipCertificateValidationDefault = false;

        public const bool UseDefaultProxyCredentialsDefault = false;

        /// <summary>
        /// UserFormatConfig is created here and has no setter, so date formats are changed only
        /// through UserDateFormat.
        /// </summary>
        public DalnoVikServiceConfig()
        {
            UserFormatConfig = new UserFormatConfig();
        }

        /// <summary>
        /// The server URL
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// The account (also known as tenant)
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// The user name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Request timeout in seconds
        /// </summary>
        public int RequestTimeoutSeconds { get; set; } = DefaultRequestTimeoutSeconds;

        /// <summary>
        /// Proxy server URL, if proxy should be used
        /// </summary>
        public string ProxyServerUrl { get; set; }

        /// <summary>
        /// The user name for proxy server logon
        /// </summary>
        public string ProxyUserName { get; set; }

        /// <summary>
        /// The password for proxy server
        /// </summary>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// The domain for proxy server logon
        /// </summary>
        public string ProxyDomain { get; set; }


        /// <summary>
        /// If true, proxy server logon credentials are obtained from Windows
        /// </summary>
        public bool UseDefaultProxyCredentials { get; set; }

        /// <summary>
        /// List of URL's that should bypass the proxy server, separated by commas or semi-colons
        /// </summary>
        public string ProxyBypassList { get; set; }

        /// <summary>
        /// The read-only reference means all date formats go through this one shared object.
        /// </summary>
        public UserFormatConfig UserFormatConfig { get; }

        /// <summary>
        /// The expected format for date-times in request parameters or responses from the server
        /// </summary>
        public string UserDateTimeFormat => UserFormatConfig.DateTimeFormat;

        /// <summary>
        /// The expected format for dates in request parameters or responses from the server
        /// </summary>
        public string UserDateFormat
        {
            get => UserFormatConfig.DateFormat;
            set => UserFormatConfig.DateFormat = value;
        }


        /// <summary>
        /// Disables certificate validation for HTTPS connections (e.g. self-signed certificates).
        /// WARNING: This is potentially dangerous and should be used with caution.
        /// </summary>
        public bool SkipCertificateValidation { get; set; }

        /// <summary>
        /// Checks only the required connection fields; proxy settings and the timeout are not
        /// checked here.
        /// </summary>
        public static void Validate(DalnoVikServiceConfig config)
        {
            if (config == null)
            {
                // A null config throws NullReferenceException rather than ArgumentNullException,
                // so callers catching the latter will not catch it.
                throw new NullReferenceException("config");
            }

            if (config.ServerUrl.IsNullOrEmpty())
            {
                throw new DalnoVikServiceException("Server URL must be specified.");
            }

            if (config.Account.IsNullOrEmpty())
            {
                throw new DalnoVikServiceException("Account must be specified.");
            }

            if (config.UserName.IsNullOrEmpty())
            {
                throw new DalnoVikServiceException("User name must be specified.");
            }

            if (config.Password.IsNullOrEmpty())
            {
                throw new DalnoVikServiceException("Password must be specified.");
            }
        }
    }
}
