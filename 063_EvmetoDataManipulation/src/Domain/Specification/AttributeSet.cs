/*
 * XML-serializable named group of attributes, where each item holds a name, a namespace and text
 * content. The constructors default the strings and the list to empty, so absent XML attributes
 * read as "" rather than null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    public class AttributeSetItem
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        
        [XmlAttribute("namespace")]
        public string Namespace { get; set; }

        [XmlText]
        public string Content { get; set; }

        public AttributeSetItem()
        {
            Name = string.Empty;
            Namespace = string.Empty;
            Content = string.Empty;
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class AttributeSet
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Repeated Attribute child elements map directly into this list, with no wrapping element.
        /// </summary>
        [XmlElement("Attribute")]
        public List<AttributeSetItem> Attributes { get; set; }

        public AttributeSet()
        {
            Name = string.Empty;
            Attributes = new List<AttributeSetItem>();
        }
    }
}
