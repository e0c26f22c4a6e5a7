/*
 * One table in a view: table and variable prefix as XML attributes, WhereClause as an element;
 * View is excluded from XML.
 */
using System.Xml.Serialization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    public class ViewTableInfo
    {
        [XmlIgnore]
        public string View { get; set; }

        [XmlAttribute("table")]
        public string Table { get; set; }

        [XmlAttribute("variable_prefix")]
        public string VariablePrefix { get; set; }

        [XmlElement]
        public string WhereClause { get; set; }
    }
}
