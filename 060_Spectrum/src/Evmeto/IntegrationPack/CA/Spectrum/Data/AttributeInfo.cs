/*
 * XML-mapped description of a model attribute: its label, id, type, read-only and output-only
 * flags, and an optional list of choices.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    [Serializable]
    [XmlRoot(ElementName = "attribute")]
    public class AttributeInfo
    {
        /// <summary>
        /// Defaults give a writable text-string attribute with an empty choice list, so HasChoices
        /// returns false instead of dereferencing a null list.
        /// </summary>
        public AttributeInfo(string label)
        {
            OutputOnly = false;
            Label = label;
            AttributeType = AttributeType.Parse("CSC_TEXT_STRING");
            ReadOnly = false;
            Choices = new List<AttributeChoiceInfo>();
        }

        public AttributeInfo()
        :this(string.Empty)
        {
        }

        /// <summary>
        /// Copies the label, id and type from info, but starts with OutputOnly false and an empty
        /// choice list. A null info throws NullReferenceException.
        /// </summary>
        public AttributeInfo(AttributeInfo info)
        {
            OutputOnly = false;
            Label = info.Label;
            Id = info.Id;
            AttributeType = info.AttributeType;
            Choices = new List<AttributeChoiceInfo>();
        }

        [XmlElement("outputonly")]
        public bool OutputOnly { get; set; }

        [XmlElement("label")]
        public string Label { get; set; }

        [XmlElement("id")]
        public string Id { get; set; }

        /// <summary>
        /// The serializer reads and writes the type by name through this property. An unrecognised
        /// name parses to AttributeType.Unknown instead of failing.
        /// </summary>
        [XmlElement("type")]
        public string AttributeTypeXml
        {
            get { return AttributeType.Name; }
            set { AttributeType = AttributeType.Parse(value); }
        }

        [XmlIgnore]
        public AttributeType AttributeType { get; set; }

        [XmlElement("readonly")]
        public bool ReadOnly { get; set; }

        [XmlArray("choices")]
        [XmlArrayItem("choice", typeof(AttributeChoiceInfo))]
        public List<AttributeChoiceInfo> Choices { get; set; }

        public bool HasChoices
        {
            get { return Choices.Count > 0; }
        }
    }
}
