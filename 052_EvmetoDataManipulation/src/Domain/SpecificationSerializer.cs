/*
 * Turns specification XML from a string or a file into the specification classes using
 * XmlSerializer. Each method builds a new serializer and hooks the same two handlers, so that
 * markup inside a TextTemplate element is kept as raw text in its Body. Any failure is wrapped in
 * an ApplicationException.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain
{
    public class SpecificationSerializer : ISerializer
    {
        /// <summary>
        /// Any reader or serializer error, including malformed XML or an unexpected root element,
        /// ends up in the catch below.
        /// </summary>
        public DataManipulationSpecification DeserializeSpecificationFromString(string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(DataManipulationSpecification));
                    serializer.UnknownElement += DeserializeUnknownElement;
                    serializer.UnknownNode += DeserializeUnknownNode;
                    return (DataManipulationSpecification)serializer.Deserialize(reader);
                }
            }
            catch (Exception exception)
            {
                // Only the caught exception's message is carried over; its type and stack trace
                // are not attached.
                throw new ApplicationException("Failed to load specification. " + exception.Message);
            }
        }

        public DataManipulationSpecification DeserializeSpecificationFromFile(string path)
        {
            try
            {
                // FileMode.Open fails when the file does not exist, and FileShare.Read lets other
                // readers open the file meanwhile. Both the stream and the reader are disposed
                // whether deserialization ends normally or throws.
                using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var reader = new StreamReader(fileStream))
                {
                    var serializer = new XmlSerializer(typeof(DataManipulationSpecification));

                    serializer.UnknownElement += DeserializeUnknownElement;
                    serializer.UnknownNode += DeserializeUnknownNode;
                    return (DataManipulationSpecification)serializer.Deserialize(reader);
                }
            }
            catch (Exception exception)
            {
                throw new ApplicationException("Failed to load specification file. " + exception.Message);
            }
        }

        public ParseTextSpecification DeserializeParseTextSpecification(string configurationXml)
        {
            try
            {
                using (var reader = new StringReader(configurationXml))
                {
                    var serializer = new XmlSerializer(typeof(ParseTextSpecification));
                    serializer.UnknownElement += DeserializeUnknownElement;
                    serializer.UnknownNode += DeserializeUnknownNode;
                    return (ParseTextSpecification)serializer.Deserialize(reader);
                }
            }
            catch (Exception exception)
            {
                throw new ApplicationException("Failed to load specification. " + exception.Message);
            }
        }

        /// <summary>
        /// The root of configurationXml must itself be a ComposeText element in the evmeto
        /// namespace, as set by the XmlRoot on ComposeTextSpecification, not a DataManipulation
        /// wrapper.
        /// </summary>
        public ComposeTextSpecification DeserializeComposeTextSpecification(string configurationXml)
        {
            try
            {
                using (var reader = new StringReader(configurationXml))
                {
                    var serializer = new XmlSerializer(typeof(ComposeTextSpecification));
                    serializer.UnknownElement += DeserializeUnknownElement;
                    serializer.UnknownNode += DeserializeUnknownNode;
                    return (ComposeTextSpecification)serializer.Deserialize(reader);
                }
            }
            catch (Exception exception)
            {
                throw new ApplicationException("Failed to load specification. " + exception.Message);
            }
        }

        /// <summary>
        /// XmlSerializer raises this for child elements it cannot map to a member. Inside a
        /// TextTemplate those are the template's markup, so each one's OuterXml is appended to
        /// Body, keeping its order with the text that DeserializeUnknownNode adds.
        /// </summary>
        private static void DeserializeUnknownElement(object sender, XmlElementEventArgs e)
        {
            if (e.ObjectBeingDeserialized is TextTemplate)
            {
                var template = (TextTemplate)e.ObjectBeingDeserialized;
                if (!string.IsNullOrEmpty(e.Element.OuterXml))
                {
                    template.Body += e.Element.OuterXml;
                }
                else if (string.IsNullOrEmpty(e.Element.InnerText))
                {
                    template.Body += e.Element.InnerText;
                }
            }
        }

        private static void DeserializeUnknownNode(object sender, XmlNodeEventArgs e)
        {
            // UnknownNode is also raised for unknown elements and attributes, so only text nodes
            // are appended here; elements are handled by DeserializeUnknownElement.
            if (e.ObjectBeingDeserialized is TextTemplate && e.NodeType == XmlNodeType.Text)
            {
                ((TextTemplate)e.ObjectBeingDeserialized).Body += e.Text;
            }
        }
    }
}
