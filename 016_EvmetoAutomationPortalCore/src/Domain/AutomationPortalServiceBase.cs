using EnsureThat;

namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// A base class for provides access to the REST API of the Automation Portal.
    /// </summary>
    public class AutomationPortalServiceBase
    {
        public AutomationPortalServiceConfig Config { get; }

        /// <summary>
        /// Used only through AccessToken, which calls Authenticate on every read. Every HTTP call,
        /// including each page of a listing, asks it for a token.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;
        
        /// <summary>
        /// Creates an AutomationPortalServiceBase object.
        /// </summary>
        /// <param name="authenticationService">An authentication service instance used to authenticate API calls.</param>
        /// <param name="config">A configuration instance.</param>
        public AutomationPortalServiceBase(IAuthenticationService authenticationService, AutomationPortalServiceConfig config)
        {
            _authenticationService = authenticationService;
            // Config is validated before it is stored, so a null config or empty PortalUrl or
            // TenantId throws from the constructor.
            Validate(config);
            Config = config;
        }

        /// <summary>
        /// Gets the bearer token used to authorize api calls.
        /// </summary>
        protected string AccessToken => _authenticationService.Authenticate();

        /// <summary>
        /// Local method to check if a configuration is valid.
        /// </summary>
        private static void Validate(AutomationPortalServiceConfig config)
        {
            EnsureArg.IsNotNull(config, nameof(config));
            EnsureArg.IsNotNullOrEmpty(config.PortalUrl, "PortalUrl");
            EnsureArg.IsNotNullOrEmpty(config.TenantId, "TenantId");
        }
    }
}
