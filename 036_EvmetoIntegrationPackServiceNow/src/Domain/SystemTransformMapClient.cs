/*
 * Defines a transform map, and a client that fetches the active transform maps for a given source
 * table and turns each returned record into a TransformMap. The client does not fill
 * TransformEntries, so each map it returns holds an empty entry list until a caller adds entries.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class TransformMap
    {
        private List<TransformEntry> _transformEntries;

        public string SysId { get; set; }

        public string Name { get; set; }

        public string SourceTable { get; set; }

        public string TargetTable { get; set; }

        public bool EnforceMandatoryFields { get; set; }
        
        public int Order { get; set; }

        public List<TransformEntry> TransformEntries
        {
            // The list is created on first read, so a caller gets null only if null was set
            // explicitly.
            get { return _transformEntries ?? (_transformEntries = new List<TransformEntry>()); }
            set { _transformEntries = value; }
        }
    }

    public class SystemTransformMapClient : ISystemTransformMapClient
    {
        private readonly IDirectWebServiceClient _service;

        public SystemTransformMapClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public IEnumerable<TransformMap> GetTransformMapsForSourceTable(string importSet)
        {
            // The encoded query joins two conditions with ^, so only active maps whose source
            // table matches come back.
            var query = "active=true^source_table={0}".FormatWith(importSet);
            return _service.GetRecords(query)
                .Select(ToTransformMap);
        }

        private TransformMap ToTransformMap(DataTransferObject source)
        {
            // Any enforce_mandatory_fields value other than exactly "No" sets
            // EnforceMandatoryFields to true.
            return new TransformMap
                {
                    SysId = source.GetValue<string>("sys_id"),
                    Name = source.GetValue<string>("name"),
                    SourceTable = source.GetValue<string>("source_table"),
                    TargetTable = source.GetValue<string>("target_table"),
                    Order = source.GetValue<int>("order"),
                    EnforceMandatoryFields = source.GetValue<string>("enforce_mandatory_fields") != "No"
                };
        }
    }
}
