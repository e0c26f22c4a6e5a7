/*
 * Lays out the Restart Machine activity: a Machine Name input, a boolean Force input, and Machine
 * Name and Machine UID outputs. Redesign is empty, so the layout from Design stays unchanged.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class RestartMachineDesignContext : DesignContext
    {
        public RestartMachineDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
        }

        public override void Design()
        {
            Designer.AddInput("Machine Name");
            // Force defaults to false, so a restart is not forced unless the user chooses it.
            Designer.AddInput("Force")
                .WithBooleanBrowser()
                .WithDefaultValue(false);

            Designer.AddOutput("Machine Name");
            Designer.AddOutput("Machine UID");
        }

        public override void Redesign(IRedesignRequest request)
        {
        }
    }
}
