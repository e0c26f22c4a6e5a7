/*
 * Fetches every page of an alarm query. GetAlarms returns the first page; while a page carries a
 * link, its href is parsed for id, start and throttlesize and the next page is requested with
 * them. All pages go to the publisher as one list.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class GetAlarmHandler : SpectrumHandler<GetAlarmCommand>
    {
        public GetAlarmHandler(ISpectrumProvider provider, IActivityLogger logger)
            : base(provider, logger)
        { }

        public override void Validate(GetAlarmCommand command)
        {

        }

        public override IActivityPublisher Execute(GetAlarmCommand command)
        {
            // Groups 1 to 3 hold id, start and throttlesize in the argument order of
            // GetAlarmsByLink. For example, an href containing id=abc&start=100&throttlesize=50
            // yields abc, 100 and 50.
            string pattern = @"id=(.*)&start=(.*)&throttlesize=(.*)";

            var alarmResponseList = new List<alarmresponselist>();
            var alarmAttributeProvider = new AlarmAttributeProvider();

            LogInfo("Creating Alarm Request");
            var request = RequestFactory.CreateAlarmRequest(command, alarmAttributeProvider);

            LogInfo("Submiting Alarm Request");
            var result = Provider.GetAlarms(request);
            alarmResponseList.Add(result);

            // Each page, including the last, is added before its link is checked, so the loop
            // stops only after a page with no link has been collected.
            while (result.link != null)
            {
                var matchResults = Regex.Matches(result.link.href, pattern);

                result = Provider.GetAlarmsByLink(matchResults[0].Groups[1].Value, matchResults[0].Groups[2].Value, matchResults[0].Groups[3].Value);
                alarmResponseList.Add(result);
            }
            
            LogInfo("Preparing Alarm Request published data.");
            return new AlarmResponseListPublisher(alarmResponseList, alarmAttributeProvider);
        }
    }
}
