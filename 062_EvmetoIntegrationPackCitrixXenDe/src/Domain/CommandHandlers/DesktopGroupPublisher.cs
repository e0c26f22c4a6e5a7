/*
 * Publishes desktop group query results to the activity response: the base class publishes the
 * collected PowerShell objects through the output bindings, then this class adds a single "Desktop
 * Group Count" value taken from ItemCount.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class DesktopGroupPublisher: XenDesktopPsObjectPublisher
    {
        public DesktopGroupPublisher(PsObjectCollection psObjects, IEnumerable<OutputBinding> outputBindings) : base(psObjects, outputBindings)
        {
        }

        public override void Publish(IActivityResponse response)
        {
            base.Publish(response);
            response.Publish("Desktop Group Count", ItemCount);
        }
    }
}
