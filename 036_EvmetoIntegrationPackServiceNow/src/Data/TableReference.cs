/*
 * XML-serializable reference to a ServiceNow table: system name and parent as attributes, display
 * label as a child element.
 */
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class TableReference
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("parent")]
        public string Parent { get; set; }

        [XmlElement("Label")]
        public string Label { get; set; }
    }
}
