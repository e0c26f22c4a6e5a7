/*
 * Lists database view table entries by reading every record from the injected client. Each record
 * is projected into a ViewTableInfo holding its view, table, variable_prefix and where_clause
 * columns as strings.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SystemDatabaseViewTables
    {
        private readonly IDirectWebServiceClient _service;

        public SystemDatabaseViewTables(IDirectWebServiceClient service)
        {
            _service = service;
        }
        
        public IEnumerable<ViewTableInfo> GetAllViews()
        {
            // The client is queried when GetAllViews is called, but the projection runs lazily as
            // the result is enumerated.
            return _service.GetAllRecords().Select(record => new ViewTableInfo
            {
                View = record.GetValue<string>("view"),
                Table = record.GetValue<string>("table"),
                VariablePrefix = record.GetValue<string>("variable_prefix"),
                WhereClause = record.GetValue<string>("where_clause"),
            });
        }
    }
}
