/*
 * Parses XML from a file path or a string into an XmlDocument with namespace processing turned off
 * and no XmlResolver, so external resources referenced by the document are not resolved.
 */
using System.Xml;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using System.IO;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
	public class XmlUtils
	{
        public static XmlDocument LoadFile(string filePath)
        {
            var xmlDoc = new XmlDocument();

            using (var reader = new XmlTextReader(filePath))
            {
                // With namespaces off, elements have no namespace URI, so unprefixed XPaths such
                // as the factory's constant match even when the document declares a default
                // namespace.
                reader.Namespaces = false;
                reader.XmlResolver = null;
                xmlDoc.Load(reader);
            }

            return xmlDoc;
        }

		public static XmlDocument Load(string xml)
		{
			var xmlDoc = new XmlDocument();

            // Both readers are disposed when loading ends, even if parsing throws.
            using (var textReader = new StringReader(xml))
            using (var reader = new XmlTextReader(textReader))
            {
                reader.Namespaces = false;
                reader.XmlResolver = null;
                xmlDoc.Load(reader);
            }

			return xmlDoc;
		}
	}
}
