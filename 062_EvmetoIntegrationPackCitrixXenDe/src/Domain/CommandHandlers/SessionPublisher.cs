/*
 * Publishes session query results: the base class publishes the collection through the output
 * bindings, and the item count is then added as Session Count.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.CommandHandlers
{
    public class SessionPublisher : XenDesktopPsObjectPublisher
    {
        public SessionPublisher(PsObjectCollection psObjects, IEnumerable<OutputBinding> outputBindings)
            : base(psObjects, outputBindings)
        {
        }

        public override void Publish(IActivityResponse response)
        {
            base.Publish(response);

            response.Publish("Session Count", ItemCount);
        }
    }
}
