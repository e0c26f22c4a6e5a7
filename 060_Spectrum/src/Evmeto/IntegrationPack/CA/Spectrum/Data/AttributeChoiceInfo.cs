/*
 * One label/value choice for an attribute, read from XML label and value elements. Label starts as
 * an empty string rather than null.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    [Serializable]
    public class AttributeChoiceInfo
    {
        public AttributeChoiceInfo()
        {
            Label = string.Empty;
        }
        [XmlElement("label")]
        public string Label { get; set; }
        [XmlElement("value")]
        public string Value { get; set; }
    }
}
