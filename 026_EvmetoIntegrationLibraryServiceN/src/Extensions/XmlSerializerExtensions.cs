/*
 * Saves an object to an indented XML file and reads it back with the same XmlSerializer, which
 * must be built for that object's type.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.IntegrationLibrary.ServiceNow.Extensions;

public static class XmlSerializerExtensions
{
    public static void SerializeToFile(this XmlSerializer serializer, object o, string path)
    {
        // Create overwrites any existing file, and FileShare.None keeps other opens out until
        // writing ends.
        using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(stream, settings))
            {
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
                // The cast throws InvalidCastException if T does not match the deserialized type.
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
