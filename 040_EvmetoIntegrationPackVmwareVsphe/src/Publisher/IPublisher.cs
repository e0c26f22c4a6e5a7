using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    /// <summary>
    /// Represents something which can publish data through an activity response.
    /// </summary>
    public interface IPublisher
    {
        /// <summary>
        /// Publish the data to the OI activity response
        /// </summary>
        void Publish(IActivityResponse response);
    }
}
