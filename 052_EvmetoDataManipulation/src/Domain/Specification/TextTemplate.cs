/*
 * Settings for text output. Method, CDataElements, PreserveSpace, StripSpace, Version and the two
 * flags are serialized as attributes. The Indent and OmitXmlDeclaration flags are stored as
 * LogicOptions attributes, and bool properties marked XmlIgnore read and write them. Body is
 * excluded from serialization, so it must be set in code.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class TextTemplate
    {
        public TextTemplate()
        {
            CDataElements = string.Empty;
            Body = string.Empty;
            Indent = false;
            Method = OutputMethod.Xml;
            OmitXmlDeclaration = false;
            PreserveSpace = string.Empty;
            StripSpace = string.Empty;
            Version = "1.0";
        }

        [XmlIgnore]
        public string Body { get; set; }

        [XmlAttribute("format")]
        public OutputMethod Method { get; set; }

        [XmlAttribute("cdataElements")]
        public string CDataElements { get; set; }

        [XmlAttribute("indent")]
        public LogicOptions IndentXml { get; set; }

        [XmlIgnore]
        public bool Indent
        {
            // Only Yes reads as true; any other LogicOptions value reads false. The setter writes
            // only Yes or No.
            get { return LogicOptions.Yes == IndentXml; }
            set { IndentXml = value ? LogicOptions.Yes : LogicOptions.No; }
        }

        [XmlAttribute("omitXmlDeclaration")]
        public LogicOptions OmitXmlDeclarationXml { get; set; }

        [XmlIgnore]
        public bool OmitXmlDeclaration
        {
            get { return LogicOptions.Yes == OmitXmlDeclarationXml; }
            set { OmitXmlDeclarationXml = value ? LogicOptions.Yes : LogicOptions.No; }
        }

        [XmlAttribute("preserveSpace")]
        public string PreserveSpace { get; set; }

        [XmlAttribute("stripSpace")]
        public string StripSpace { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }
    }
}
