/*
 * Collects the fields of one or more table schemas under a source name and looks them up by
 * element or label. Plain tables add their field objects as they are, while database-view tables
 * add prefixed copies so that fields from joined tables stay distinct.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class FieldMap
    {
        private readonly List<FieldInfo> _fields = new List<FieldInfo>();

        public FieldMap(string name)
        {
            SourceName = name;
        }

        public IEnumerable<FieldInfo> Fields { get { return _fields; } }

        public string SourceName { get; private set; }

        /// <summary>
        /// For example, prefix "inc", a field "number" labelled "Number" and a table labelled
        /// "Incident" give element "inc_number" and label "Number (Incident)"; the schema's own
        /// field is left unchanged.
        /// </summary>
        public void AddDatabaseViewTable(TableSchema table, string prefix)
        {
            foreach (FieldInfo field in table.Fields)
            {
                FieldInfo newField = new FieldInfo(field)
                                     {
                                         Element = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", prefix, field.Element),
                                         Label = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", field.Label, table.Label),
                                     };
                _fields.Add(newField);
            }
        }

        public void AddTable(TableSchema table)
        {
            _fields.AddRange(table.Fields);
        }

        /// <summary>
        /// Returns the first field in insertion order whose element or label equals the identifier
        /// (case-sensitive), or null; an earlier field matching by label wins over a later one
        /// matching by element.
        /// </summary>
        public FieldInfo FindField(string identifier)
        {
            return _fields.FirstOrDefault(x => x.Element == identifier || x.Label == identifier);
        }

        public FieldInfo FindFieldByElement(string name)
        {
            return _fields.FirstOrDefault(x => x.Element == name);
        }
    }
}
