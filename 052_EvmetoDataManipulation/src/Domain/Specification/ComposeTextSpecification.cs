/*
 * Maps a ComposeText element to the inputs, variables, attribute sets, value sets and text
 * template that TextWriter turns into an XSLT stylesheet and runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlRoot("ComposeText", Namespace = "http://www.evmeto.com")]
    public class ComposeTextSpecification
    {
        /// <summary>
        /// XmlSerializer calls this constructor first, so any list whose elements are absent stays
        /// empty rather than null. Name has no default and stays null when its attribute is
        /// missing.
        /// </summary>
        public ComposeTextSpecification()
        {
            Version = "1.0";
            Inputs = new List<Input>();
            AttributeSets = new List<AttributeSet>();
            Variables = new List<Variable>();
            ValueSets = new List<ValueSet>();
            TextTemplate = new TextTemplate();
        }

        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("Input")]
        public List<Input> Inputs { get; set; }

        [XmlElement("AttributeSet")]
        public List<AttributeSet> AttributeSets { get; set; }

        [XmlElement("ValueSet")]
        public List<ValueSet> ValueSets { get; set; }

        [XmlElement("Variable")]
        public List<Variable> Variables { get; set; }

        [XmlElement("TextTemplate")]
        public TextTemplate TextTemplate { get; set; }
    }
}
