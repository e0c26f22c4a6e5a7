/*
 * Adds XmlReader helpers whose element name is used only to label the ExceptionFactory exceptions
 * thrown when the reader runs out of input or an attribute is missing.
 */
using System;
using System.Xml;
using Evmeto.IntegrationPack.NagiosXi.Domain;

namespace Evmeto.IntegrationPack.NagiosXi.Service.Xml
{
    public static class XmlReaderExtensions
    {
        public static void Read(this XmlReader reader, string elementName)
        {
            if (reader.Read() == false)
            {
                throw ExceptionFactory.NagiosXmlParseException(elementName);
            }
        }

        /// <summary>
        /// Expects the reader on the start tag, because the extra Read moves it to the text content
        /// first; on &lt;recordcount&gt;5&lt;/recordcount&gt; it returns 5.
        /// </summary>
        public static int ReadContentAsInt(this XmlReader reader, string elementName)
        {
            reader.Read(elementName);
            return reader.ReadContentAsInt();
        }

        public static string ReadContentAsString(this XmlReader reader, string elementName)
        {
            reader.Read(elementName);
            return reader.ReadContentAsString();
        }

        public static object ReadContentAs(this XmlReader reader, string elementName, Type returnType)
        {
            reader.Read(elementName);

            // Dates use DateTime.TryParse with the current culture, and text that does not parse
            // yields DateTime.MinValue instead of an exception.
            if (returnType == typeof(DateTime))
            {
                DateTime returnDate;
                DateTime.TryParse(reader.ReadContentAsString(), out returnDate);
                return returnDate;
            }

            return reader.ReadContentAs(returnType, null);
        }

        public static string ReadAttributeValue(this XmlReader reader, string elementName, string attributeName)
        {
            // The indexer returns null for a missing attribute, which is turned into an exception
            // naming both the element and the attribute.
            var attributeValue = reader[attributeName];
            if (attributeValue == null)
            {
                throw ExceptionFactory.NagiosXmlParseException(elementName, attributeName);
            }

            return attributeValue;
        }
    }
}
