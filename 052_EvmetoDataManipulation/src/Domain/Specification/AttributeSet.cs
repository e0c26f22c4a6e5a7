/*
 * Holds one named attribute set from a ComposeText specification. XmlSerializer fills it from
 * repeated Attribute child elements, and StyleSheetBuilder turns it into an xsl:attribute-set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class AttributeSet
    {
        public AttributeSet()
        {
            Name = string.Empty;
            Attributes = new List<AttributeSetItem>();
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("Attribute")]
        public List<AttributeSetItem> Attributes { get; set; }
    }
}
