/*
 * Carries a model handle and the maintenance mode state to set on it.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Domain;

namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class SetMaintenanceModeCommand : ISpectrumCommand
    {
        public string ModelHandle { get; set; }

        public MaintenanceModeState MaintenanceModeState { get; set; }
    }
}
