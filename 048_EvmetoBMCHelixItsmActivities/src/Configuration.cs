/*
 * Holds the connection and behaviour settings that every Helix activity receives through its
 * Configuration property. The property initializers repeat the attribute defaults, so a newly
 * constructed object already holds the same values the designer shows.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
    [ActivityData("BMC Helix ITSM")]
    public class Configuration
    {
        /// <summary>
        /// Read as minutes when the authenticator's token lifetime is built.
        /// </summary>
        public const int DefaultAccessTokenTimeout = 10;

        [ActivityInput("Helix ITSM Server")]
        public string ServerUrl { get; set; }

        [ActivityInput("Username")]
        public string Username { get; set; }

        [ActivityInput("Password", PasswordProtected = true)]
        public string Password { get; set; }

        /// <summary>
        /// Passed unchanged to the authenticator.
        /// </summary>
        [ActivityInput("Authentication")]
        public string Authentication { get; set; }

        /// <summary>
        /// Leaving this empty turns the proxy off. When it is set, both proxy credentials become
        /// required.
        /// </summary>
        [ActivityInput("Proxy Server")]
        public string ProxyServer { get; set; }

        [ActivityInput("Proxy Server Username")]
        public string ProxyServerUsername { get; set; }

        [ActivityInput("Proxy Server Password", PasswordProtected = true)]
        public string ProxyServerPassword { get; set; }

        [ActivityInput("Show Display-Only Fields", Default = false)]
        public bool ShowDisplayOnly { get; set; }

        [ActivityInput("Use Legacy REST API", Default = false)]
        public bool UseLegacyRestApi { get; set; }

        [ActivityInput("Use Field Labels by Default", Default = false)]
        public bool UseFieldLabelsByDefault { get; set; }

        [ActivityInput("Disable Certificate Validation", Default = false)]
        public bool DisableCertificateValidation { get; set; }

        [ActivityInput("Include Stack Trace with Errors", Default = false)]
        public bool IncludeStackTrace { get; set; }

        [ActivityInput("Access Token Lifetime", Default = DefaultAccessTokenTimeout)]
        public int AccessTokenLifetime { get; set; } = DefaultAccessTokenTimeout;

        /// <summary>
        /// Used by Advanced Search when neither of its limit inputs has a value.
        /// </summary>
        [ActivityInput("Default Limit", Default = 500)]
        public int DefaultLimit { get; set; } = 500;
    }
}
