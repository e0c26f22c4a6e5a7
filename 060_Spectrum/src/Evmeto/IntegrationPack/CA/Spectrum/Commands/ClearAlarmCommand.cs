/*
 * Carries the id of the alarm to clear to its handler.
 */
namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class ClearAlarmCommand : ISpectrumCommand
    {
        public string AlarmId { get; set; }
    }
}
