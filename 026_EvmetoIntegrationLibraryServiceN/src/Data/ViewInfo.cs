/*
 * Describes a database view: a name attribute, a Label element, and its ViewTableInfo entries
 * written as repeated unwrapped Tables elements; the constructor starts that list empty.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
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

        [XmlElement("Tables")]
        public List<ViewTableInfo> Tables { get; set; }
    }
}
