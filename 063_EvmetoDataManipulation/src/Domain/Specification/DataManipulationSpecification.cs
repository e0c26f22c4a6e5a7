/*
 * Top-level document shape read by XmlSerializer: a DataManipulation root whose ComposeText and
 * ParseText children, in any number, fill the two lists. The constructor defaults the version to
 * 1.0 and both lists to empty, so a document with neither child still yields usable empty lists.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlRoot("DataManipulation", Namespace = "http://www.evmeto.com")]
    public class DataManipulationSpecification
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("ComposeText")]
        public List<ComposeTextSpecification> ComposeTextSpecification { get; set; }

        [XmlElement("ParseText")]
        public List<ParseTextSpecification> ParseTextSpecification { get; set; }

        public DataManipulationSpecification()
        {
            Version = "1.0";
            ComposeTextSpecification = new List<ComposeTextSpecification>();
            ParseTextSpecification = new List<ParseTextSpecification>();
        }
    }
}
