/*
 * Holds a table's name and its field list in a form XmlSerializer can read and write. Fields are
 * added through AddField, which rejects a second field with the same element and renames a field
 * whose label clashes, so lookups by element or by label stay unambiguous. The label is excluded
 * from serialization.
 */
using System;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    [Serializable]
    [XmlRoot("ServiceNowTable")]
    public class TableSchema
    {
        [XmlElement("Table")]
        public string TableName { get; set; }

        [XmlIgnore]
        public string Label { get; set; }

        [XmlArray("Fields")]
        [XmlArrayItem("Field", typeof(FieldInfo))]
        public List<FieldInfo> Fields { get; set; }

        public TableSchema(string tableName)
        {
            TableName = tableName;
            Fields = new List<FieldInfo>();
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it starts with an empty name and an
        /// empty field list.
        /// </summary>
        public TableSchema() : this(String.Empty)
        {
   
        }

        public void AddFields(IEnumerable<FieldInfo> fields)
        {
            foreach (var field in fields)
            {
                AddField(field);
            }
        }

        public void AddField(FieldInfo field)
        {
            // A field whose element is already present is silently dropped, so the first one added
            // wins.
            if (Fields.Exists(x => x.Element == field.Element))
                return;

            // A clashing label gets its element appended, e.g. a second "Number" with element
            // u_number becomes "Number (u_number)". The passed field object itself is changed.
            if (Fields.Exists(x => x.Label == field.Label))
                field.Label = "{0} ({1})".FormatWith(field.Label, field.Element);

            Fields.Add(field);
        }

        public FieldInfo FindFieldByElement(string value)
        {
            return Fields.FirstOrDefault(x => x.Element == value);
        }
    }
}
