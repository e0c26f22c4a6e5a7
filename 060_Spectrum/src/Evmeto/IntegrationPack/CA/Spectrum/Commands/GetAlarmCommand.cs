/*
 * Carries the user's filter collection for an alarm query.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class GetAlarmCommand: ISpectrumCommand
    {
        public IFilterCollection Filters { get; set; }
    }
}
