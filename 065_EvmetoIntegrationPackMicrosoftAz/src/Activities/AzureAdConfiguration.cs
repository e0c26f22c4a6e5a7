using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    /// <summary>
    /// This ActivityDataAttribute makes the runbook designer display a configuration dialog when
    /// arriving on the class: http://msdn.microsoft.com/en-us/library/microsoft.systemcenter.orchestrator.integration.activitydataattribute.aspx
    /// </summary>
    [ActivityData("Azure AD Configuration")]
    public class AzureAdConfiguration
    {
        /// <summary>
        /// The single backing store for all the properties below. ServiceConfiguration exposes this
        /// same instance, so whatever the designer sets reaches AdService without being copied.
        /// </summary>
        private readonly AdServiceConfiguration _configuration = new AdServiceConfiguration();

        /// <summary>
        /// Azure Tenant Id.
        /// </summary>
        [ActivityInput(@"Azure AD Tenant ID")]
        public string TenantId { get { return _configuration.TenantId; } set { _configuration.TenantId = value; } }

        /// <summary>
        /// User Credentials - user provides the username and password.
        /// This flow only works with delegation token which AAD calls Work or school account, or Microsoft Account.
        ///  
        ///  https://docs.microsoft.com/en-us/azure/active-directory/develop/v2-oauth-ropc
        ///  
        ///  You can not use client credentials flow AND provide a username and password at the same time.
        ///  When a client secret is provided the client credentials flow is used.
        /// </summary>
        [ActivityInput(@"Azure AD UserName"), ActivityOutput(@"Azure AD UserName")]
        public string Username { get { return _configuration.Username; } set { _configuration.Username = value; } }

        /// <summary>
        /// Password - user credential password
        /// </summary>
        [ActivityInput(@"Azure AD Password", PasswordProtected = true)]
        public string Password { get { return _configuration.Password; } set { _configuration.Password = value; } }

        /// <summary>
        /// Client Id - application identifier used in client credentials flow (https://docs.microsoft.com/en-us/graph/auth-v2-service)
        /// </summary>

        [ActivityInput(@"Azure AD Client ID")]
        public string ClientId { get { return _configuration.ClientId; } set { _configuration.ClientId = value; } }
        /// <summary>
        /// Client Secret - application credential password provided in client credentials flow (https://docs.microsoft.com/en-us/graph/auth-v2-service)
        /// </summary>
        [ActivityInput(@"Azure AD Client Secret", PasswordProtected = true)]
        public string ClientSecret { get { return _configuration.ClientSecret; } set { _configuration.ClientSecret = value; } }

        /// <summary>
        /// Returns the live backing object rather than a snapshot, so later changes to the
        /// properties above are visible through it.
        /// </summary>
        public AdServiceConfiguration ServiceConfiguration => _configuration;
    }
}
