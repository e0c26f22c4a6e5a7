/*
 * Loads documentation records through the injected web service client into SysDocumentationRecord
 * objects and indexes them. GetTableLabelMap keys the English rows with no element by table name,
 * and GetFieldLabelMap keys one table's English rows by element.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SysDocumentationRecord
    {
        public string Element { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Hint { get; set; }
    }

    public class SystemDocumentationClient : ISystemDocumentationClient
    {
        readonly IDirectWebServiceClient _service;

        public SystemDocumentationClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public IDictionary<string, SysDocumentationRecord> GetTableLabelMap()
        {
            // Rows with no name are skipped. When several rows share a name, GroupBy keeps them in
            // returned order, so the first one wins.
            return GetRecords("language=en^elementISEMPTY")
                .Where(x => !x.Name.IsNullOrEmpty())
                .GroupBy(x => x.Name)
                .ToDictionary(x => x.Key, x => x.First());
        }

        public IDictionary<string, SysDocumentationRecord> GetFieldLabelMap(string name)
        {
            var query = $"name={name}^language=en^elementISNOTEMPTY";
            // Keyed by element, and for duplicate elements the first record returned is kept.
            return GetRecords(query).GroupBy(x => x.Element).ToDictionary(x => x.Key, x => x.First()); 
        }

        public ICollection<SysDocumentationRecord> GetRecords(string query)
        {
            // ToList runs the query and the mapping once, so each map groups a fixed list rather
            // than re-reading the service.
            return _service.GetRecords(query).Select(ToRecord).ToList();
        }

        SysDocumentationRecord ToRecord(DataTransferObject x)
        {
            return new SysDocumentationRecord
            {
                Name = x.GetValue<string>("name"),
                Element = x.GetValue<string>("element"),
                Label = x.GetValue<string>("label"),
                Hint = x.GetValue<string>("hint") ?? string.Empty
            };
        }
    }
}
