/*
 * Describes a database view for XML caching: its name, its label and the tables it joins, each
 * with a variable prefix and a where clause.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class ViewInfo
    {
        public ViewInfo()
        {
            Tables = new List<ViewTableInfo>();
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }

        /// <summary>
        /// XmlElement on a list writes each table as its own sibling element named Tables, with no
        /// wrapping element around them.
        /// </summary>
        [XmlElement("Tables")]
        public List<ViewTableInfo> Tables { get; set; }
    }

    public class ViewTableInfo
    {
        /// <summary>
        /// This is not read from XML, so it stays null after loading unless code sets it.
        /// </summary>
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
