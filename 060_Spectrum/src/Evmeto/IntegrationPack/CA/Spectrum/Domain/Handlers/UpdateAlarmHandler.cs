/*
 * Handler for UpdateAlarmCommand. Validate requires an alarm id. Execute maps known input names to
 * alarm attribute ids, sends them through the provider, and treats a response with no alarm
 * results as the alarm not being found.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class UpdateAlarmHandler: SpectrumHandler<UpdateAlarmCommand>
    {
        public UpdateAlarmHandler(ISpectrumProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(UpdateAlarmCommand command)
        {
            if (string.IsNullOrEmpty(command.AlarmId))
                throw ExceptionFactory.MissingRequiredPropertyException("Alarm Id");
        }

        public override IActivityPublisher Execute(UpdateAlarmCommand command)
        {
            var attributes = GetAttributes(command);

            LogInfo("Updating attributes on alarm {0}", command.AlarmId);
            var response = Provider.UpdateAlarm(command.AlarmId, attributes);

            // An empty alarmresponses array means nothing matched the id, and that is raised as an
            // exception. On success nothing is published.
            if (response.alarmresponses.Length == 0)
                throw ExceptionFactory.SpecifiedAlarmNotFound(command.AlarmId);

            return new NullPublisher();
        }

        /// <summary>
        /// Only the four listed input names are mapped, each to a fixed attribute id. Any other
        /// input is ignored, so an update with none of them sends an empty dictionary.
        /// </summary>
        private static Dictionary<string, string> GetAttributes(UpdateAlarmCommand command)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each mapped input name
            // may appear only once.
            var attributes = new Dictionary<string, string>();
            foreach (var pair in command.Inputs)
            {
                switch (pair.Key)
                {
                    case "Acknowledged":
                        attributes.Add("0x11f4d", pair.Value.AsString());
                        break;
                    case "Status":
                        attributes.Add("0x11f4f", pair.Value.AsString());
                        break;
                    case "Troubleshooter Model Handle":
                        // Only the troubleshooter value is passed through
                        // ParserUtils.GetModelHandle. The other values are sent as their plain
                        // strings.
                        attributes.Add("0x11fc6", ParserUtils.GetModelHandle(pair.Value.AsString()));
                        break;
                    case "Trouble Ticket Id":
                        attributes.Add("0x12022", pair.Value.AsString());
                        break;
                }
            }
            
            return attributes;
        }
    }
}
