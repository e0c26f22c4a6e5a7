/*
 * Carries filters plus the selected model type, which GetModelActivity takes from its Model Type
 * ID input.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class GetModelCommand : ISpectrumCommand
    {
        public IFilterCollection Filters { get; set; }

        public string ModelTypeFileName { get; set; }
    }
}
