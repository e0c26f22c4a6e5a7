/*
 * Lays out the Set Maintenance Mode activity: a Machine Name input, a boolean that turns
 * maintenance mode on or off, and Machine UID and Machine Name outputs. Redesign is empty.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.DesignContext
{
    public class SetMaintenanceModeDesignContext : DesignContext
    {
        public SetMaintenanceModeDesignContext(IActivityDesigner designer, string adminAddress, IPsGateway psGateway) :
            base(designer, adminAddress, psGateway)
        {
        }

        public override void Design()
        {
            Designer.AddInput("Machine Name");
            // Defaults to true, so leaving the input untouched turns maintenance mode on. The
            // Force inputs of the other machine activities default to false.
            Designer.AddInput("Maintenance Mode Enabled")
                .WithBooleanBrowser()
                .WithDefaultValue(true);

            Designer.AddOutput("Machine UID");
            Designer.AddOutput("Machine Name");
        }

        public override void Redesign(IRedesignRequest request)
        {
        }
    }
}
