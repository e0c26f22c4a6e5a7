using System.Management.Automation.Runspaces;
using System.Net;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway
{
    /// <summary>
    /// Settings for one WinRM connection. The port is kept as text and parsed only when a remote
    /// runspace is opened.
    /// </summary>
    public class PsConnectionInfo
    {
        /// <summary>
        /// Connection credentials
        /// </summary>
        public NetworkCredential Credentials { get; set; }

        /// <summary>
        /// Authentication mechanism
        /// </summary>
        public AuthenticationMechanism AuthenticationMechanism { get; set; }

        /// <summary>
        /// WinRM server name
        /// </summary>
        public string WinRmServerName { get; set; }

        /// <summary>
        /// WinRM server port
        /// </summary>
        public string WinRmServerPort { get; set; }

        /// <summary>
        /// WinRM application
        /// </summary>
        public string Application { get; set; }

        /// <summary>
        /// Use SSL secure sockets layer (SSL) to establish a connection to the remote computer
        /// </summary>
        public bool UseSsl { get; set; }

        /// <summary>
        /// Skip CA check
        /// </summary>
        public bool SkipCaCheck { get; set; }

        /// <summary>
        /// Skip common name check
        /// </summary>
        public bool SkipCnCheck { get; set; }

        /// <summary>
        /// Skip revocation check
        /// </summary>
        public bool SkipRevocationCheck { get; set; }
    }
}
