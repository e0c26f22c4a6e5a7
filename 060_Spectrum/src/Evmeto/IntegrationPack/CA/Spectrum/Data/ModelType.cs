/*
 * XML shape of one model type file: an id, a name and repeated attribute elements mapped to
 * AttributeInfo, read and written by ModelTypeSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    [Serializable]
    [XmlRoot(ElementName = "model-type")]
    public class ModelType
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("attribute")]
        public List<AttributeInfo> Attributes { get; set; }
    }
}
