/*
 * XML mapping for a ParseText specification: a name, a version defaulting to 1.0, and repeated
 * Output and ValueSet children. Each Output describes one value to parse from the text.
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
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("Output")]
        public List<Output> Outputs { get; set; }

        [XmlElement("ValueSet")]
        public List<ValueSet> ValueSets { get; set; }

        public ParseTextSpecification()
        {
            Version = "1.0";
            Outputs = new List<Output>();
            ValueSets = new List<ValueSet>();
        }
    }
}
