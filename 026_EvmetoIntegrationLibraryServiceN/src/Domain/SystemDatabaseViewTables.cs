/*
 * Reads every record from the client's table and maps view, table, variable_prefix and
 * where_clause onto ViewTableInfo. The explorer matches these to views by the view value.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
	public class SystemDatabaseViewTables
	{
		private readonly IServiceNowTableClient _service;

		public SystemDatabaseViewTables(IServiceNowTableClient service)
		{
			_service = service;
		}

		public IEnumerable<ViewTableInfo> GetAllViews()
		{
			return _service.GetAllRecords(true).Select(record => new ViewTableInfo
			{
				View = record.GetValue<string>("view"),
				Table = record.GetValue<string>("table"),
				VariablePrefix = record.GetValue<string>("variable_prefix"),
				WhereClause = record.GetValue<string>("where_clause")
			});
		}
	}
}
