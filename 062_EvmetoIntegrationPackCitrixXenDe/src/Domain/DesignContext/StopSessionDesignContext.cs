/*
 * Lays out the Stop Session activity: a Session UID input, with the same UID published as the only
 * output. Redesign is empty.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class StopSessionDesignContext : DesignContext
    {
        public StopSessionDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)

        {
        }

        public override void Design()
        {
            Designer.AddInput("Session UID");

            Designer.AddOutput("Session UID");
        }

        public override void Redesign(IRedesignRequest request)
        {
        }
    }
}
