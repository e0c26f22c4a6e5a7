/*
 * Carries an alarm id and the inputs that UpdateAlarmHandler maps to alarm attribute ids.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class UpdateAlarmCommand:ISpectrumCommand
    {
        public string AlarmId { get; set; }

        public IInputCollection Inputs { get; set; }
    }
}
