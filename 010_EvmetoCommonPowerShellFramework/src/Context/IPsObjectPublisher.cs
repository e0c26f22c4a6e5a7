using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    /// <summary>
    /// Writes results held by the publisher into the activity response.
    /// </summary>
    public interface IPsObjectPublisher
    {
        void Publish(IActivityResponse response);
    }
}
