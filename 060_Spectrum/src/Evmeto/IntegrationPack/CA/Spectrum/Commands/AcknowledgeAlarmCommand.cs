/*
 * Data carrier naming an alarm and whether to acknowledge or unacknowledge it.
 */
namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class AcknowledgeAlarmCommand: ISpectrumCommand
    {
        public string AlarmId { get; set; }
        public bool Acknowledge { get; set; }
    }
}
