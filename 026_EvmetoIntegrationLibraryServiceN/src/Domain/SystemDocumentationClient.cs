/*
 * Reads English label and hint records through a table client and indexes them. Table-level
 * records are those with an empty element, and they are keyed by table name. Field-level records
 * of one table are keyed by element. GetRecords performs the query, and ToRecord maps each row.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Service;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public class SystemDocumentationClient : ISystemDocumentationClient
    {
        private readonly IServiceNowTableClient _service;

        public SystemDocumentationClient(IServiceNowTableClient service)
        {
            _service = service;
        }

        /// <summary>
        /// In the encoded query, ^ joins conditions, so this selects English records without an
        /// element. When several records share a table name, only the first returned is kept, so no
        /// duplicate key can reach ToDictionary.
        /// </summary>
        public IDictionary<string, SysDocumentationRecord> GetTableLabelMap()
        {
            return GetRecords("language=en^elementISEMPTY")
                .GroupBy(x => x.Name)
                .ToDictionary(x => x.Key, x => x.First());
        }

        /// <summary>
        /// Selects English, element-level records for one table. Duplicate elements keep the first
        /// record returned.
        /// </summary>
        public IDictionary<string, SysDocumentationRecord> GetFieldLabelMap(string name)
        {
            string query = string.Format(CultureInfo.InvariantCulture, "name={0}^language=en^elementISNOTEMPTY", name);

            return GetRecords(query)
                .GroupBy(x => x.Element)
                .ToDictionary(x => x.Key, x => x.First());
        }

        /// <summary>
        /// Converts the rows into a list at once, so the result can be enumerated repeatedly
        /// without converting them again.
        /// </summary>
        public ICollection<SysDocumentationRecord> GetRecords(string query)
        {
            return _service
                .GetRecords(query, true)
                .Select(ToRecord)
                .ToList();
        }

        /// <summary>
        /// A missing hint becomes an empty string; the other fields may stay null.
        /// </summary>
        private SysDocumentationRecord ToRecord(IDataTransferObject x)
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
