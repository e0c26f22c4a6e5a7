/*
 * Publishes machine query results: the base class publishes the collection through the output
 * bindings, then the item count is added as Machine Count.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class MachinePublisher : XenDesktopPsObjectPublisher
    {
        public MachinePublisher(PsObjectCollection psObjects, IEnumerable<OutputBinding> outputBindings)
            : base(psObjects, outputBindings)
        {
        }

        public override void Publish(IActivityResponse response)
        {
            base.Publish(response);

            response.Publish("Machine Count", ItemCount);
        }
    }
}
