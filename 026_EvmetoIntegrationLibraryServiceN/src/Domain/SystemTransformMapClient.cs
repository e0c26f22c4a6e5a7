/*
 * Loads the active transform maps whose source table is a given import set and maps each record to
 * a TransformMap. A TransformMap carries its target table, order and mandatory-field setting, plus
 * a list for its entries.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class TransformMap
    {
        public string SysId { get; set; }
        public string Name { get; set; }
        public string SourceTable { get; set; }
        public string TargetTable { get; set; }
        public bool EnforceMandatoryFields { get; set; }
        public int Order { get; set; }

        private List<TransformEntry> _transformEntries;
        public List<TransformEntry> TransformEntries
        {
            // Created on first read, so the getter never returns null, even after null has been
            // assigned.
            get { return _transformEntries ?? (_transformEntries = new List<TransformEntry>()); }
            set { _transformEntries = value; }
        }
    }

    public class SystemTransformMapClient : ISystemTransformMapClient
    {
        private readonly IServiceNowTableClient _service;

        public SystemTransformMapClient(IServiceNowTableClient service)
        {
            _service = service;
        }

        /// <summary>
        /// The encoded query combines active=true with the source table condition. The projection
        /// is deferred until enumeration.
        /// </summary>
        public IEnumerable<TransformMap> GetTransformMapsForSourceTable(string importSet)
        {
            var query = "active=true^source_table={0}".FormatWith(importSet);

            return _service.GetRecords(query, true)
                .Select(ToTransformMap);
        }

        /// <summary>
        /// TransformEntries is left empty here. EnforceMandatoryFields is false only when the field
        /// is exactly "No"; null, "no" or any other text gives true.
        /// </summary>
        private static TransformMap ToTransformMap(IDataTransferObject source)
        {
            return new TransformMap
            {
                SysId = source.GetValue<string>("sys_id"),
                Name = source.GetValue<string>("name"),
                SourceTable = source.GetValue<string>("source_table"),
                TargetTable = source.GetValue<string>("target_table"),
                Order = source.GetValue<int>("order"),
                EnforceMandatoryFields = !string.Equals(source.GetValue<string>("enforce_mandatory_fields"), "No")
            };
        }
    }
}
