/*
 * A named variable with a select attribute and text content. Each field defaults to an empty
 * string, so none is null.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Variable
    {
        public Variable()
        {
            Name = string.Empty;
            Select = string.Empty;
            Content = string.Empty;
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("select")]
        public string Select { get; set; }

        [XmlText]
        public string Content { get; set; }
    }
}
