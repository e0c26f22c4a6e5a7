/*
 * Publishes every entry of a name-to-value dictionary as activity output in one call.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.Common.PowerShellFramework.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    public class MultiValuePublisher : IPsObjectPublisher
    {
        private readonly IDictionary<string, object> _pd;

        public MultiValuePublisher(IDictionary<string, object> pd)
        {
            _pd = pd;
        }

        public void Publish(IActivityResponse response)
        {
            // The cast selects the Publish overload that takes a non-generic IDictionary; the
            // dictionary passed is the caller's own instance.
            response.Publish((IDictionary)_pd);
        }
    }
}
