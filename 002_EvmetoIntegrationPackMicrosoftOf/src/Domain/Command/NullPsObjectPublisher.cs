/*
 * Publishes nothing: a do-nothing IPsObjectPublisher for PowerShell commands that have no output
 * for the activity response.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public class NullPsObjectPublisher : IPsObjectPublisher
    {
        public void Publish(IActivityResponse response)
        {
        }
    }
}
