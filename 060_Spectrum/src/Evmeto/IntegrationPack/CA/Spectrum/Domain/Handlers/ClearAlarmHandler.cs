/*
 * Clears one alarm by id. Validate requires the id, Execute calls DeleteAlarm and maps the
 * response's error code to exceptions, and a call that does not throw publishes nothing.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class ClearAlarmHandler : SpectrumHandler<ClearAlarmCommand>
    {
        public ClearAlarmHandler(ISpectrumProvider provider, IActivityLogger logger)
            : base(provider, logger)
        { }

        public override void Validate(ClearAlarmCommand command)
        {
            if (string.IsNullOrEmpty(command.AlarmId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Alarm Id");
            }
        }

        public override IActivityPublisher Execute(ClearAlarmCommand command)
        {
            LogInfo("Clearing alarm {0}.", command.AlarmId);

            var response = Provider.DeleteAlarm(command.AlarmId);

            // Any error value other than NoSuchAlarm and Failure falls through to the
            // NullPublisher.
            if (response.error == AlarmError.NoSuchAlarm)
            {
                throw ExceptionFactory.SpecifiedAlarmNotFound(command.AlarmId);
            }
            else if (response.error == AlarmError.Failure)
            {
                // The server message is compared as exact text, so only this wording maps to the
                // not-clearable exception. Any other Failure message is wrapped in an
                // ApplicationException.
                if (response.errormessage == "This alarm is not user clearable.")
                {
                    throw ExceptionFactory.SpecifiedAlarmNotClearable(command.AlarmId);
                }

                throw new ApplicationException(string.Format("Error occured clearing alarm: {0}", response.errormessage));
            }

            return new NullPublisher();
        }
    }
}
