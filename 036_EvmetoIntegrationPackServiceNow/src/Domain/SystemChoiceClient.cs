/*
 * Sends an encoded query for one table's choices through the injected web service client and maps
 * each returned record to a FieldChoiceInfo, turning missing text values into empty strings.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SystemChoiceClient : ISystemChoiceClient

    {
        readonly IDirectWebServiceClient _service;

        public SystemChoiceClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public IEnumerable<FieldChoiceInfo> GetChoicesForTable(string name)
        {
            // The query asks for rows with this name, language en and a non-empty element, where
            // inactive is false or unset (^OR joins only those last two conditions).
            var query = $"name={name}^language=en^elementISNOTEMPTY^inactive=false^ORinactiveISEMPTY";
            // Distinct relies on FieldChoiceInfo's own equality to drop repeated choices.
            return _service.GetRecords(query)
                .Select(response => CreateChoiceFromResponse(response)).Distinct();
        }

        static FieldChoiceInfo CreateChoiceFromResponse(DataTransferObject response)
        {
            return new FieldChoiceInfo
            {
                Element = response.GetValue<string>("element") ?? string.Empty,
                Label = response.GetValue<string>("label") ?? string.Empty,
                Sequence = int.TryParse(response.GetValue<string>("sequence"), out int value) ? value : 0,
                Value = response.GetValue<string>("value") ?? string.Empty
            };
        }
    }
}
