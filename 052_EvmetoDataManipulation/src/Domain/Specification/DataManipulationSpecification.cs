/*
 * Maps a DataManipulation root element to its lists of ComposeText and ParseText specifications.
 * Each list collects its child elements in document order and is empty, not null, when none
 * appear.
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
        public DataManipulationSpecification()
        {
            // Version stays 1.0 when the version attribute is absent.
            Version = "1.0";
            ComposeTextSpecification = new List<ComposeTextSpecification>();
            ParseTextSpecification = new List<ParseTextSpecification>();
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("ComposeText")]
        public List<ComposeTextSpecification> ComposeTextSpecification { get; set; }

        [XmlElement("ParseText")]
        public List<ParseTextSpecification> ParseTextSpecification { get; set; }
    }
}
