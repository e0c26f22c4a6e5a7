/*
 * Fetches alarms in one request. An alarm request is built from the command and the alarm
 * attribute list and submitted once, and its single response page goes to the same list publisher
 * that the paged alarm query uses. Validate accepts every command.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class GetAlarmByIdHandler : SpectrumHandler<GetAlarmByIdCommand>
    {
        public GetAlarmByIdHandler(ISpectrumProvider provider, IActivityLogger logger)
            : base(provider, logger)
        { }

        public override void Validate(GetAlarmByIdCommand command)
        {

        }

        public override IActivityPublisher Execute(GetAlarmByIdCommand command)
        {
            // The same provider instance goes to both the request factory and the publisher, so
            // one attribute list serves both.
            var alarmAttributeProvider = new AlarmAttributeProvider();
            var alarmResponseList = new List<alarmresponselist>();

            LogInfo("Creating Alarm Request");
            var request = RequestFactory.CreateAlarmRequest(command, alarmAttributeProvider);

            LogInfo("Submiting Alarm Request");
            var results = Provider.GetAlarms(request);
            alarmResponseList.Add(results);
            
            LogInfo("Preparing Alarm Request published data.");
            return new AlarmResponseListPublisher(alarmResponseList, alarmAttributeProvider);
        }
    }
}
