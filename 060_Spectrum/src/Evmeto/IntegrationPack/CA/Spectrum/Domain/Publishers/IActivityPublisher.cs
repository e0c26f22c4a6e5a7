using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers
{
    /// <summary>
    /// Writes results into the Orchestrator activity response passed to Publish.
    /// </summary>
    public interface IActivityPublisher
    {
        void Publish(IActivityResponse response);
    }
}
