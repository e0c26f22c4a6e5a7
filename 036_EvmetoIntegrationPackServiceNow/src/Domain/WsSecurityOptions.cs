using System;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Enum of WS-Security options.
    /// </summary>
    [Flags]
    public enum WsSecurityOptions
    {
        /// <summary>
        /// WS-Security disabled.
        /// </summary>
        Disabled = 0,
        
        /// <summary>
        /// Username token.
        /// </summary>
        Username = 2,

        /// <summary>
        /// X509 authentication.
        /// </summary>
        X509 = 4
    }
}
