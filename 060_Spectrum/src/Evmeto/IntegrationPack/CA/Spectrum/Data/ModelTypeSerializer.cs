/*
 * Writes a single ModelType to a file, creating or overwriting it, and reads one back with
 * XmlSerializer. Reading opens the file read-only and throws if it is missing or does not hold
 * valid model type XML.
 */
using System.IO;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    public class ModelTypeSerializer
    {
        public static void SerializeModelTypes(string filename, ModelType modelType)
        {
            var xmlSerializer = new XmlSerializer(typeof(ModelType));

            using (var writer = new StreamWriter(filename))
            {
                xmlSerializer.Serialize(writer, modelType);
            }
        }

        public static ModelType DeserializeModelTypes(string filename)
        {
            var xmlSerializer = new XmlSerializer(typeof(ModelType));
            using (var reader = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return (ModelType)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
