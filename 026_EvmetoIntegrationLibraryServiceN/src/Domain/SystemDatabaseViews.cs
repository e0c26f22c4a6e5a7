/*
 * Reads database view definitions from the client's table, keeping only name and label.
 * GetAllViews returns every record, while GetView fetches a single record by sys_id.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
	public class SystemDatabaseViews
	{
		private readonly IServiceNowTableClient _service;

		public SystemDatabaseViews(IServiceNowTableClient service)
		{
			_service = service;
		}

		public IEnumerable<ViewInfo> GetAllViews()
		{
			return _service.GetAllRecords(true).Select(record => new ViewInfo
			{
				Name = record.GetValue<string>("name"),
				Label = record.GetValue<string>("label"),
			});
		}

		public ViewInfo GetView(string sysId)
		{
			var record = _service.GetRecord(sysId, true);

			return new ViewInfo
			{
				Name = record.GetValue<string>("name"),
				Label = record.GetValue<string>("label")
			};
		}
	}
}
