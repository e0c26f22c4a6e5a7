/*
 * Acknowledges one alarm through the Spectrum provider. Validate rejects a command with no alarm
 * id. Execute then sends the id and the acknowledge value, turns an empty response into a
 * not-found error, and publishes nothing on success.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class AcknowledgeAlarmHandler : SpectrumHandler<AcknowledgeAlarmCommand>
    {
        public AcknowledgeAlarmHandler(ISpectrumProvider provider, IActivityLogger logger)
            : base(provider, logger)
        { }

        public override void Validate(AcknowledgeAlarmCommand command)
        {
            if (string.IsNullOrEmpty(command.AlarmId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Alarm Id");
            }
        }

        public override IActivityPublisher Execute(AcknowledgeAlarmCommand command)
        {
            LogInfo("Acknowledge Alarm {0} with value: {1}.", command.AlarmId, command.Acknowledge);

            var response = Provider.AcknowledgeAlarm(command.AlarmId, command.Acknowledge);
            // An empty alarmresponses array is treated as "no alarm with this id"; a non-empty one
            // counts as success, whatever it holds.
            if (response.alarmresponses.Length == 0)
            {
                throw ExceptionFactory.SpecifiedAlarmNotFound(command.AlarmId);
            }

            return new NullPublisher();
        }
    }
}
