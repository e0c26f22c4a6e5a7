/*
 * Publisher whose Publish leaves the activity response untouched, so a handler can return it when
 * there is nothing to publish.
 */
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class NullPublisher : IPsObjectPublisher
    {
        public void Publish(IActivityResponse response)
        {
            // do nothing
        }
    }
}
