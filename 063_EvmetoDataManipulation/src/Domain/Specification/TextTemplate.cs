/*
 * Holds template settings read from XML attributes, plus a Body that the serializer ignores and
 * that must therefore be set in code. Boolean settings are stored as LogicOptions attributes and
 * exposed through bool wrappers. The constructor sets defaults through those wrappers, leaving
 * IndentXml and OmitXmlDeclarationXml at No.
 */
using System;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    [Serializable]
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class TextTemplate
    {
        [XmlIgnore]
        public string Body { get; set; }

        /// <summary>
        /// Serialized under the attribute name format, not method.
        /// </summary>
        [XmlAttribute("format")]
        public OutputMethod Method { get; set; }

        [XmlAttribute("cdataElements")]
        public string CDataElements { get; set; }

        [XmlAttribute("indent")]
        public LogicOptions IndentXml { get; set; }

        /// <summary>
        /// True only when IndentXml is Yes, and setting false writes No. XmlIgnore stops the
        /// serializer from writing it as a second indent setting.
        /// </summary>
        [XmlIgnore]
        public bool Indent
        {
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
    }
}
