/*
 * Holds a table name and its field definitions, and serializes to XML under a ServiceNowTable root
 * with Label left out. AddField keeps Element unique by skipping repeats, so FindFieldByElement
 * returns at most one match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    [Serializable]
    [XmlRoot("ServiceNowTable")]
    public class TableSchema
    {
        public TableSchema(string tableName)
        {
            TableName = tableName;
            Fields = new List<FieldInfo>();
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it gives an empty table name and an
        /// empty field list.
        /// </summary>
        public TableSchema()
            : this(string.Empty)
        {
        }

        [XmlElement("Table")]
        public string TableName { get; set; }

        [XmlIgnore]
        public string Label { get; set; }

        [XmlArray("Fields")]
        [XmlArrayItem("Field", typeof(FieldInfo))]
        public List<FieldInfo> Fields { get; set; }

        public void AddFields(IEnumerable<FieldInfo> fields)
        {
            foreach (var item in fields)
            {
                AddField(item);
            }
        }

        public void AddField(FieldInfo field)
        {
            if (Fields.Exists(x => x.Element == field.Element))
            {
                return;
            }

            if (Fields.Exists(x => x.Label == field.Label))
            {
                // A repeated label gets its element appended: adding label Name with element
                // u_name when a field labelled Name already exists stores "Name (u_name)".
                field.Label = "{0} ({1})".FormatWith(field.Label, field.Element);
            }

            Fields.Add(field);
        }

        public FieldInfo FindFieldByElement(string value)
        {
            return Fields.FirstOrDefault(x => x.Element == value);
        }
    }
}
