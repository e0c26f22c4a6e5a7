/*
 * Describes one table by name, parent and label; name and parent serialize as XML attributes,
 * Label as a child element.
 */
using System.Web;
using System.Xml.Serialization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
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
