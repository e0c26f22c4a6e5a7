namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// Configuration class for an instance of the <see cref="AutomationPortalService"/> class.
    /// </summary>
    public class AutomationPortalServiceConfig
    {
        /// <summary>
        /// URL of the portal site. Form is https://portal.example/
        /// </summary>
        public string PortalUrl { get; set; }
        /// <summary>
        /// The ID or name of the tenant containing the portal.
        /// </summary>
        public string TenantId { get; set; }
        /// <summary>
        /// The Client ID for the AAD application configured with the portal.
        /// </summary>
        public string ClientId { get; set; }
        /// <summary>
        /// The user name for calling the portal with, if using user name/password authentication.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// The password for the user name, if using user name/password authentication.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// The Client Secret for the AAD application configured with the portal, if using client secret authentication.
        /// </summary>
        public string ClientSecret { get; set; }
    }
}
