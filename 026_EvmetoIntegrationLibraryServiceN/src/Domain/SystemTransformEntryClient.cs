/*
 * Loads the field-level entries of a ServiceNow transform map and turns each record into a
 * TransformEntry. An entry records which source column feeds which target column, its date format
 * and whether it coalesces. The client queries through the table client using the map's sys id.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class TransformEntry
    {
        public string Map { get; set; }
        public string SourceTable { get; set; }
        public string SourceField { get; set; }
        public string TargetTable { get; set; }
        public string TargetField { get; set; }
        public string DateTimeFormat { get; set; }
        public bool Coalesce { get; set; }

        public override string ToString()
        {
            // For example, source table "imp_user", source field "u_name", target table "sys_user"
            // and target field "name" give "imp_user.u_name => sys_user.name".
            return "{0}.{1} => {2}.{3}".FormatWith(SourceTable, SourceField, TargetTable, TargetField);
        }
    }

    public class SystemTransformEntryClient : ISystemTransformEntryClient
    {
        private readonly IServiceNowTableClient _service;

        public SystemTransformEntryClient(IServiceNowTableClient service)
        {
            _service = service;
        }

        /// <summary>
        /// The query filters on the map field using the given sys id. The Select is deferred, so
        /// records are converted only when the result is enumerated, and again on every
        /// enumeration.
        /// </summary>
        public IEnumerable<TransformEntry> GetMapEntries(string sysId)
        {
            var query = "map={0}".FormatWith(sysId);

            return _service.GetRecords(query, true)
                .Select(x => new TransformEntry
                {
                    Map = x.GetValue<string>("map"),
                    SourceTable = x.GetValue<string>("source_table"),
                    SourceField = x.GetValue<string>("source_field"),
                    TargetTable = x.GetValue<string>("target_table"),
                    TargetField = x.GetValue<string>("target_field"),
                    DateTimeFormat = x.GetValue<string>("date_format"),
                    Coalesce = x.GetValue<bool>("coalesce"),
                });
        }
    }
}
