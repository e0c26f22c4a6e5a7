using System.Xml;

namespace Evmeto.IntegrationPack.ServiceNow.ClientUtils
{
    /// <summary>
    /// Wraps the reader a SOAP proxy reads its response with, and keeps the whole response as text (Xml) while the
    /// proxy reads it as usual.
    /// </summary>
    public class XmlReaderSpy : XmlReader
    {
        private readonly XmlReader _reader;

        public XmlReaderSpy(XmlReader reader)
        {
            // Load reads the wrapped reader to its end before the proxy sees anything, so the
            // whole response sits in memory; the proxy then reads the same document through a node
            // reader.
            var document = new XmlDocument();
            document.Load(reader);
            // PreserveWhitespace is left false, so whitespace between elements is not kept in Xml.
            Xml = document.OuterXml;
            _reader = new XmlNodeReader(document);
        }

        /// <summary>The response message as it came.</summary>
        public string Xml { get; }

        /// <summary>
        /// These members forward to the node reader, so position and state are its own and never
        /// the wrapped reader's; other XmlReader members use the base implementations built on
        /// these.
        /// </summary>
        public override int AttributeCount => _reader.AttributeCount;
        public override string BaseURI => _reader.BaseURI;
        public override int Depth => _reader.Depth;
        public override bool EOF => _reader.EOF;
        public override bool IsEmptyElement => _reader.IsEmptyElement;
        public override string LocalName => _reader.LocalName;
        public override string NamespaceURI => _reader.NamespaceURI;
        public override XmlNameTable NameTable => _reader.NameTable;
        public override XmlNodeType NodeType => _reader.NodeType;
        public override string Prefix => _reader.Prefix;
        public override ReadState ReadState => _reader.ReadState;
        public override string Value => _reader.Value;
        public override string GetAttribute(int i) => _reader.GetAttribute(i);
        public override string GetAttribute(string name) => _reader.GetAttribute(name);
        public override string GetAttribute(string name, string namespaceURI) => _reader.GetAttribute(name, namespaceURI);
        public override string LookupNamespace(string prefix) => _reader.LookupNamespace(prefix);
        public override bool MoveToAttribute(string name) => _reader.MoveToAttribute(name);
        public override bool MoveToAttribute(string name, string ns) => _reader.MoveToAttribute(name, ns);
        public override bool MoveToElement() => _reader.MoveToElement();
        public override bool MoveToFirstAttribute() => _reader.MoveToFirstAttribute();
        public override bool MoveToNextAttribute() => _reader.MoveToNextAttribute();
        public override bool Read() => _reader.Read();
        public override bool ReadAttributeValue() => _reader.ReadAttributeValue();
        public override void ResolveEntity() => _reader.ResolveEntity();
    }
}
