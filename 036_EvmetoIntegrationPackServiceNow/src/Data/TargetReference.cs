/*
 * Lists the tables and database views available as targets and resolves a name that may be either
 * a system name or a display label. Tables are searched before views, and all comparisons are
 * exact and case-sensitive. Both list properties are serialized as XML arrays, and each
 * constructor leaves both lists non-null.
 */
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    [XmlRoot("Targets")]
    public class TargetReference
    {
        /// <summary>
        /// The inputs are copied into new lists, so later changes to the source sequences do not
        /// affect this object.
        /// </summary>
        public TargetReference(IEnumerable<TableReference> tables, IEnumerable<ViewInfo> views)
        {
            Tables = new List<TableReference>(tables);
            Views = new List<ViewInfo>(views);
        }

        /// <summary>
        /// Parameterless form for XmlSerializer; both lists start empty.
        /// </summary>
        public TargetReference()
        {
            Tables = new List<TableReference>();
            Views = new List<ViewInfo>();
        }

        [XmlArray("Tables")]
        [XmlArrayItem("Table", typeof(TableReference))]
        public List<TableReference> Tables { get; set; }

        [XmlArray("DatabaseViews")]
        [XmlArrayItem("DatabaseView", typeof(ViewInfo))]
        public List<ViewInfo> Views { get; set; }

        /// <summary>
        /// True if any table's system name or label equals the given text exactly.
        /// </summary>
        public bool IsTable(string name)
        {
            return Tables.Any(x => x.Name == name || x.Label == name);
        }

        public bool IsDatabaseView(string name)
        {
            return Views.Any(x => x.Name == name || x.Label == name);
        }

        public ViewInfo FindView(string name)
        {
            return Views.FirstOrDefault(x => x.Name == name || x.Label == name);
        }

        public TableReference FindTableByNameOrLabel(string name)
        {
            return Tables.FirstOrDefault(x => x.Name == name || x.Label == name);
        }

        /// <summary>
        /// Matches only the system name, so a display label returns null here.
        /// </summary>
        public TableReference FindTableByName(string name)
        {
            return Tables.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Unlike the other finders this throws instead of returning null when nothing matches.
        /// </summary>
        public TableReference FindTable(Func<TableReference, bool> predicate)
        {
            var table = Tables.FirstOrDefault(predicate);
            if (table == null)
                throw new ApplicationException($"The table '{table}' was not found.");

            return table;
        }

        /// <summary>
        /// Tables take priority over views when a name matches both. For a table named incident
        /// with label Incident, either string returns incident; a name matching neither throws the
        /// target-not-found exception.
        /// </summary>
        public string GetSystemName(string name)
        {
            var table = FindTableByNameOrLabel(name);
            if (table != null)
                return table.Name;

            var view = FindView(name);
            if (view != null)
                return view.Name;

            throw ExceptionFactory.ServiceNowTargetNotFound(name);
        }

    }
}
