/*
 * Queries a table client for the choice entries of one table and turns each record into a
 * FieldChoiceInfo.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
	public class SystemChoiceClient : ISystemChoiceClient
	{
		private readonly IServiceNowTableClient _service;

		public SystemChoiceClient(IServiceNowTableClient service)
		{
			_service = service;
		}

		public IEnumerable<FieldChoiceInfo> GetChoicesForTable(string name)
		{
			// The encoded query selects rows for this table name, in English, with a non-empty
			// element, that are either not inactive or have no inactive value.
			var query = string.Format(CultureInfo.InvariantCulture,
				"name={0}^language=en^elementISNOTEMPTY^inactive=false^ORinactiveISEMPTY", name);

			return _service.GetRecords(query, true)
				.Select(response => CreateChoiceFromResponse(response))
				.Distinct();
		}

		private static FieldChoiceInfo CreateChoiceFromResponse(IDataTransferObject response)
		{
			// A missing or non-numeric sequence becomes 0, and missing strings become empty.
			int.TryParse(response.GetValue<string>("sequence"), out var sequenceNumber);

			return new FieldChoiceInfo
			{
				Element = response.GetValue<string>("element") ?? string.Empty,
				Label = response.GetValue<string>("label") ?? string.Empty,
				Sequence = sequenceNumber,
				Value = response.GetValue<string>("value") ?? string.Empty
			};
		}
	}
}
