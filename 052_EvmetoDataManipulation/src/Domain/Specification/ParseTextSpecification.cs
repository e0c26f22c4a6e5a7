/*
 * Root of a ParseText document. Because the lists carry XmlElement, Output and ValueSet elements
 * repeat directly under the root with no wrapper element. Version stays "1.0" unless the attribute
 * overrides it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlRoot("ParseText", Namespace = "http://www.evmeto.com")]
    public class ParseTextSpecification
    {
        public ParseTextSpecification()
        {
            Version = "1.0";
            Outputs = new List<Output>();
            ValueSets = new List<ValueSet>();
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }
        
        [XmlElement("Output")]
        public List<Output> Outputs { get; set; }

        [XmlElement("ValueSet")]
        public List<ValueSet> ValueSets { get; set; }
        
    }
}
