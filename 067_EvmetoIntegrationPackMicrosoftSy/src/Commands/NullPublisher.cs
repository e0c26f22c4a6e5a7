/*
 * Publishes nothing, for commands whose DoExecute has no results for the activity response.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands
{
    public class NullPublisher : IPsObjectPublisher
    {
        public void Publish(IActivityResponse response)
        {
        }
    }
}
