/*
 * Parses XML from a file path or from a string into an XmlDocument. Both paths read through an
 * XmlTextReader with namespace processing off and no resolver, and dispose their readers once Load
 * returns.
 */
using System.IO;
using System.Xml;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class XmlUtils
    {
        public static XmlDocument LoadFile(string filePath)
        {
            var document = new XmlDocument();
            using (var reader = new XmlTextReader(filePath))
            {
                // Disable namespaces, to handle "parent::*[1] node" issues
                reader.Namespaces = false;
                // With no resolver, external DTDs and entities are not fetched from files or the
                // network.
                reader.XmlResolver = null;

                document.Load(reader);
            }

            return document;
        }

        public static XmlDocument Load(string xml)
        {
            var document = new XmlDocument();
            using (StringReader stringReader = new StringReader(xml))
            using (XmlTextReader reader = new XmlTextReader(stringReader))
            {
                // Disable namespaces, to handle "parent::*[1] node" issues
                reader.Namespaces = false;
                reader.XmlResolver = null;

                document.Load(reader);
            }

            return document;
        }
    }
}
