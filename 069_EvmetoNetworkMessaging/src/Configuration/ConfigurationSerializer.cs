using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.NetworkMessaging.Configuration
{
   /// <summary>
   /// Reads a CustomRequests configuration from a file, a string or a TextReader.
   /// </summary>
   public class ConfigurationSerializer : ISerializer
   {
      /// <summary>
      /// Deserializes the configuration file.
      /// </summary>
      /// <param name="file">The file.</param>
      /// <returns></returns>
      public CustomRequests DeserializeFromFile(FileInfo file)
      {
         // Only the full path is used, so a FileInfo for a missing file fails in the same way as a
         // bad path.
         return DeserializeFromFile(file.FullName);
      }

      /// <summary>
      /// Deserializes the configuration file.
      /// </summary>
      /// <param name="path">The path.</param>
      /// <returns></returns>
      public CustomRequests DeserializeFromFile(string path)
      {
         try
         {
            // FileShare.Read lets other readers open the file at the same time, but the open fails
            // if someone else holds it for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = new StreamReader(stream))
            {
               return DeserializeFromString(reader.ReadToEnd());
            }
         }
         catch (Exception ex)
         {
            // Any failure, whether I/O or XML, comes out as an ApplicationException. Only the
            // inner message text is kept, not the original exception.
            throw new ApplicationException(string.Format("Failed to read XML configuration file. {0}", ex.Message));
         }
      }

      /// <summary>
      /// Deserializes the configuration.
      /// </summary>
      /// <param name="xml">The XML.</param>
      /// <returns></returns>
      public CustomRequests DeserializeFromString(string xml)
      {
         // A null xml throws from the StringReader constructor.
         using (var stringReader = new StringReader(xml))
         {
            return DeserializeText(stringReader);
         }
      }

      /// <summary>
      /// Deserializes the configuration.
      /// </summary>
      /// <param name="reader">the reader.</param>
      /// <returns>The deserialized object.</returns>
      public static CustomRequests DeserializeText(TextReader reader)
      {
         // A new serializer and new handlers are created on each call, so no state carries over
         // between reads.
         var serializer = new XmlSerializer(typeof(CustomRequests));

         // These handlers collect unknown markup into template bodies. Without them the template
         // content would be dropped silently.
         serializer.UnknownElement += DeserializeUnknownElement;
         serializer.UnknownNode += DeserializeUnknownNode;

         return (CustomRequests)serializer.Deserialize(reader);
      }

      /// <summary>
      /// Handles the UnknownElement event of the serializer control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="XmlElementEventArgs"/> instance containing the event data.</param>
      private static void DeserializeUnknownElement(object sender, XmlElementEventArgs e)
      {
         // Each unknown child element of MessageTemplate is appended to Body as raw XML, in
         // document order.
         if (e.ObjectBeingDeserialized is CustomMessage)
         {
            var message = (CustomMessage)e.ObjectBeingDeserialized;

            if (false == string.IsNullOrEmpty(e.Element.OuterXml))
            {
               message.Body += e.Element.OuterXml;
            }
            else if (string.IsNullOrEmpty(e.Element.InnerText))
            {
               message.Body += e.Element.InnerText;
            }
         }

         // PathTemplate is handled the same way, so elements inside it also end up in its Body.
         if (e.ObjectBeingDeserialized is CustomPath)
         {
            var message = (CustomPath)e.ObjectBeingDeserialized;

            if (false == string.IsNullOrEmpty(e.Element.OuterXml))
            {
               message.Body += e.Element.OuterXml;
            }
            else if (string.IsNullOrEmpty(e.Element.InnerText))
            {
               message.Body += e.Element.InnerText;
            }
         }
      }

      /// <summary>
      /// Handles the UnknownNode event of the serializer control.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="XmlNodeEventArgs"/> instance containing the event data.</param>
      private static void DeserializeUnknownNode(object sender, XmlNodeEventArgs e)
      {
         // Loose text directly inside MessageTemplate also goes into Body. Text inside
         // PathTemplate does not pass through this handler.
         if (e.ObjectBeingDeserialized is CustomMessage)
         {
            var message = (CustomMessage)e.ObjectBeingDeserialized;

            if (XmlNodeType.Text == e.NodeType)
            {
               message.Body += e.Text;
            }
         }
      }
   }
}
