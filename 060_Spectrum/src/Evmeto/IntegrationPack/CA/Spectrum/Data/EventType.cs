/*
 * XML shapes for the event type list: an event-types root holding event-type elements, each with a
 * code and repeated attribute names. Static helpers write and read that list to and from a file
 * with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    [Serializable]
    [XmlRoot(ElementName = "event-type")]
    public class EventType
    {
        [XmlElement("code")]
        public string Code { get; set; }

        /// <summary>
        /// Each repeated attribute element becomes one name, and CreateEventActivity emits one
        /// variable per name.
        /// </summary>
        [XmlElement("attribute")]
        public List<string> Attributes { get; set; }
    }

    [Serializable]
    [XmlRoot(ElementName = "event-types")]
    public class EventTypes
    {
        [XmlElement("event-type")]
        public List<EventType> Types { get; set; }
    }

    public class EventTypeSerializer
    {
        public static void SerializeEventTypes(string filename, EventTypes eventTypes)
        {
            var xmlSerializer = new XmlSerializer(typeof(EventTypes));

            // StreamWriter creates the file or overwrites an existing one.
            using (var writer = new StreamWriter(filename))
            {
                xmlSerializer.Serialize(writer, eventTypes);
            }
        }

        public static EventTypes DeserializeEventTypes(string filename)
        {
            var xmlSerializer = new XmlSerializer(typeof(EventTypes));

            // Opens the file read-only. A missing file throws FileNotFoundException, and malformed
            // XML makes the serializer throw InvalidOperationException.
            using (var reader = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                return (EventTypes)xmlSerializer.Deserialize(reader);
            }
        }
    }
}
