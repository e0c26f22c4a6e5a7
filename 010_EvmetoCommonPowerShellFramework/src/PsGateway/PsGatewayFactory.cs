using System.Collections.Generic;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{

    /// <summary>
    /// Static factory class used to instantiate PowerShell Gateways
    /// </summary>
    public static class PsGatewayFactory
    {
        /// <summary>
        /// Creates an instance of a Local PowerShell Gateway.
        /// </summary>
        /// <returns></returns>
        public static IPsGateway CreateLocalGateway(
            IActivityLogger logger, 
            ICollection<string> snapIns = null, 
            ICollection<string> modules = null)
        {
            // The gateway is returned only after its runspace is open and the requested snap-ins
            // and modules are loaded. Any failure while opening propagates to the caller.
            var gateway = new LocalGateway(logger);
            gateway.OpenRunspace(snapIns, modules);
            return gateway;
        }

        /// <summary>
        /// Creates an instance of a Remote PowerShell Gateway.
        /// </summary>
        public static IPsGateway CreateRemoteGateway(
            PsConnectionInfo connInfo, 
            IActivityLogger logger, 
            ICollection<string> snapIns = null, 
            ICollection<string> modules = null)
        {
            // Null or empty snap-in and module lists skip that loading step.
            var wsManGateway = new RemoteGateway(connInfo, logger);
            wsManGateway.OpenRunspace(snapIns, modules); 
            return wsManGateway;
        }

        /// <summary>
        /// Creates an instance of a Remote PowerShell Gateway.
        /// </summary>
        public static IPsGateway CreateRemoteGateway(
            IPsGateway other,
            ICollection<string> snapIns = null,
            ICollection<string> modules = null)
        {
            // other must be a RemoteGateway, or the cast throws InvalidCastException. The new
            // gateway reuses the connection info and logger but opens its own runspace.
            var wsManGateway = new RemoteGateway((RemoteGateway)other);
            wsManGateway.OpenRunspace(snapIns, modules);
            return wsManGateway;
        }
    }
}
