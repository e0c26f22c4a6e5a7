/*
 * Holds the known tables and database views of a target, serialized to XML as Tables and
 * DatabaseViews under a Targets root. Lookups match either the system name or the display label
 * with string ==, so they are case-sensitive. GetSystemName uses them to turn a name or label into
 * the system name, checking tables before views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using Evmeto.IntegrationLibrary.ServiceNow.Exceptions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    [XmlRoot("Targets")]
    public class TargetReference
    {
        public TargetReference(IEnumerable<TableReference> tables, IEnumerable<ViewInfo> views)
        {
            // Copies both sequences into new lists; neither argument may be null, because the List
            // constructor throws on null.
            Tables = new List<TableReference>(tables);
            Views = new List<ViewInfo>(views);
        }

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

        public TableReference FindTableByName(string name)
        {
            return Tables.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Unlike the other finders, this throws ApplicationException instead of returning null
        /// when no table matches the predicate.
        /// </summary>
        public TableReference FindTable(Func<TableReference, bool> predicate)
        {
            var firstOrDefault = Tables.FirstOrDefault(predicate);

            if (firstOrDefault == null)
            {
                throw new ApplicationException(string.Format("The table '{0}' was not found.", firstOrDefault));
            }

            return firstOrDefault;
        }

        /// <summary>
        /// Example: with a table named incident labelled Incident, both "incident" and "Incident"
        /// return "incident"; a name that matches no table or view throws the exception built by
        /// ExceptionFactory.
        /// </summary>
        public string GetSystemName(string name)
        {
            var table = FindTableByNameOrLabel(name);
            if (table != null)
            {
                return table.Name;
            }

            var view = FindView(name);
            if (view != null)
            {
                return view.Name;
            }

            throw ExceptionFactory.ServiceNowTargetNotFound(name);
        }
    }
}
