/*
 * Maps a ComposeText XML element onto lists of child elements plus one text template, for
 * XmlSerializer. Each list stands for repeated sibling elements without a wrapper. The constructor
 * pre-fills every property, so a missing element or attribute leaves an empty list, a default
 * TextTemplate or version 1.0 rather than null.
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

        public ComposeTextSpecification()
        {
            Version = "1.0";
            Inputs = new List<Input>();
            AttributeSets = new List<AttributeSet>();
            Variables = new List<Variable>();
            ValueSets = new List<ValueSet>();
            TextTemplate = new TextTemplate();
        }
    }
}
