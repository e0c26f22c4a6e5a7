/*
 * Saves and loads objects as XML files through an XmlSerializer. Writing creates or overwrites the
 * file with indented output and locks it for the duration; reading opens the file read-only while
 * still allowing other readers.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class XmlSerializerExtensions
   {
      public static void SerializeToFile(this XmlSerializer serializer, object o, string path)
      {
         using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
         {
            var settings = new XmlWriterSettings
            {
               Indent = true
            };

            using (var writer = XmlWriter.Create(stream, settings))
            {
               // Disposing the writer before the stream flushes the buffered XML into the file.
               serializer.Serialize(writer, o);
            }
         }
      }

      public static T DeserializeFromFile<T>(this XmlSerializer serializer, string path)
      {
         using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
         {
            using (var reader = XmlReader.Create(stream))
            {
               // The cast throws InvalidCastException if the serializer produces an object that is
               // not a T.
               return (T)serializer.Deserialize(reader);
            }
         }
      }
   }
}
