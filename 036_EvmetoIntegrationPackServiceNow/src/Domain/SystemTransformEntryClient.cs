/*
 * Reads the field mappings of one transform map through a direct web service client and turns each
 * returned record into a TransformEntry.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SystemTransformEntryClient : ISystemTransformEntryClient
    {
        private readonly IDirectWebServiceClient _service;

        public SystemTransformEntryClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public IEnumerable<TransformEntry> GetMapEntries(string sysId)
        {
            // Get the field mappings
            var query = "map={0}".FormatWith(sysId);

            // Each entry is built as the caller enumerates the result. Its fields are read by
            // ServiceNow column name, with coalesce read as a boolean and the rest as strings.
            return _service.GetRecords(query).Select(x => new TransformEntry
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
