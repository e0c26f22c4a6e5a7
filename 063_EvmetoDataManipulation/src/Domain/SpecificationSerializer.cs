/*
 * Loads a DataManipulationSpecification from an XML file with XmlSerializer. Two unknown-content
 * events are hooked so that markup and text inside a TextTemplate, which the serializer cannot
 * map, are appended to the template's Body as raw text. Any failure surfaces as an
 * ApplicationException.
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
        public DataManipulationSpecification DeserializeSpecification(string path)
        {
            try
            {
                // The file is opened read-only with read sharing, so other readers of the file are
                // not blocked.
                using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var streamReader = new StreamReader(fileStream))
                    {
                        var serializer = new XmlSerializer(typeof (DataManipulationSpecification));

                        // The handlers are attached before Deserialize runs, and the events fire
                        // in document order, so Body is assembled in source order.
                        serializer.UnknownElement += DeserializeUnknownElement;
                        serializer.UnknownNode += DeserializeUnknownNode;
                        return (DataManipulationSpecification) serializer.Deserialize(streamReader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including IO and XML errors, is wrapped here, and only its
                // message text is carried over.
                throw new ApplicationException(string.Format("Failed to load specification file. {0}", ex.Message));
            }
        }

        private static void DeserializeUnknownElement(object sender, XmlElementEventArgs e)
        {
            if (e.ObjectBeingDeserialized is TextTemplate)
            {
                var template = (TextTemplate) e.ObjectBeingDeserialized;

                // OuterXml keeps the element's tags, so an unmapped <b>x</b> is appended as the
                // string "<b>x</b>".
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
            if (e.ObjectBeingDeserialized is TextTemplate && e.NodeType == XmlNodeType.Text)
            {
                ((TextTemplate) e.ObjectBeingDeserialized).Body += e.Text;
            }
        }
    }
}
