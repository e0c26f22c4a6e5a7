/*
 * Lays out the Start Machine activity: one Machine Name input and Machine Name and Machine UID
 * outputs. Redesign is empty.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class StartMachineDesignContext : DesignContext
    {
        public StartMachineDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
        }

        public override void Design()
        {
            // There is no Force option here, unlike the restart and shutdown layouts.
            Designer.AddInput("Machine Name");

            Designer.AddOutput("Machine Name");
            Designer.AddOutput("Machine UID");
        }

        public override void Redesign(IRedesignRequest request)
        {
        }
    }
}
