/*
 * Resolves one hypervisor connection by UID or name via the XenDesktop core and exposes its stored
 * name and UID afterwards. A lookup that returns nothing raises
 * HypervisorConnectionNotFoundException carrying both inputs.
 */
using System.Management.Automation;

using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers.Resolvers
{
    public class HypervisorConnectionResolver : Resolver
    {
        public string HypervisorConnectionName { get; private set; }
        public int HypervisorConnectionUid { get; private set; }

        public HypervisorConnectionResolver(Core.XenDesktop xenDesktop) : base(xenDesktop)
        {
        }

        public void ResolveHypervisorConnection(string hypervisorConnUid, string hypervisorConnName )
        {
            PSObject hypervisorConn = null;

            // UID has priority: a name passed together with a non-empty UID is ignored. When both
            // are empty, no query runs and the not-found path is taken.
            if (!string.IsNullOrEmpty(hypervisorConnUid))
                hypervisorConn = XenDesktop.GetHypervisorConnectionByUid(hypervisorConnUid);
            else if (!string.IsNullOrEmpty(hypervisorConnName))
                hypervisorConn = XenDesktop.GetHypervisorConnectionByName(hypervisorConnName);

            if (hypervisorConn == null)
                throw ExceptionFactory.HypervisorConnectionNotFoundException(hypervisorConnUid, hypervisorConnName);

            // The name is read back from the object's Name property, so callers see the stored
            // value rather than the argument. A failed call leaves earlier values in place.
            HypervisorConnectionName = hypervisorConn.GetProperty<string>("Name");
            HypervisorConnectionUid = hypervisorConn.GetProperty<int>("Uid");
        }

    }
}
