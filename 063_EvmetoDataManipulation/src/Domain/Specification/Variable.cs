/*
 * XML mapping for a named variable with a select attribute and text content. All three default to
 * empty strings, so absent parts read as "".
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Variable
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("select")]
        public string Select { get; set; }

        [XmlText]
        public string Content { get; set; }

        public Variable()
        {
            Name = string.Empty;
            Select = string.Empty;
            Content = string.Empty;
        }
    }
}
