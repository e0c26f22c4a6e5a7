/*
 * Holds one attribute of an attribute set. Its name and optional namespace come from XML
 * attributes and its value from the element's text; all three default to empty.
 */
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    public class AttributeSetItem
    {
        public AttributeSetItem()
        {
            Name = string.Empty;
            Namespace = string.Empty;
            Content = string.Empty;
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("namespace")]
        public string Namespace { get; set; }

        [XmlText]
        public string Content { get; set; }
    }
}
